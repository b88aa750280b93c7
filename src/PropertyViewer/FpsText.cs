/*
 * Shows a running frame rate on the sibling Text: each Update adds an instantaneous rate to a sum,
 * and once UpdateInterval seconds pass, the average is written and coloured and the counters
 * restart.
 */
using UnityEngine.UI;

namespace PropertyViewer
{
    using UnityEngine;

    [RequireComponent(typeof(Text))]
    public class FpsText : MonoBehaviour
    {
        public float UpdateInterval = 0.5f;

        private float accumulatedFps;
        private int framesDrawn;
        private float timeLeft;

        private Text text;

        // Use this for initialization
        private void Start()
        {
            timeLeft = UpdateInterval;
            text = GetComponent<Text>();
        }

        // Update is called once per frame
        private void Update()
        {
            timeLeft -= Time.deltaTime;
            // This is the frame rate scaled by timeScale; for example, a deltaTime of 0.02 at
            // timeScale 1 adds 50.
            accumulatedFps += Time.timeScale / Time.deltaTime;
            ++framesDrawn;

            // Interval ended - update GUI text and start new interval
            if (timeLeft <= 0.0)
            {
                // display two fractional digits (f2 format)
                var fps = accumulatedFps / framesDrawn;
                text.text = string.Format("{0:F2} FPS", fps);
                // Colour bands are red below 10, yellow from 10 up to 30, and green at 30 and
                // above.
                if (fps < 10)
                {
                    text.color = Color.red;
                }
                else if (fps < 30)
                {
                    text.color = Color.yellow;
                }
                else
                {
                    text.color = Color.green;
                }

                // Restarting at the full interval drops any time that overshot the interval just
                // ended.
                timeLeft = UpdateInterval;
                accumulatedFps = 0.0f;
                framesDrawn = 0;
            }
        }
    }
}
