/*
 * Turns the current touches into camera input: a pinch amount from the change in distance between
 * two fingers, a drag from the first finger, and a drag averaged over all fingers when two or more
 * are down. Each result is multiplied by a frame-time ratio, a screen-density factor and a fixed
 * gain. NaN is reset to zero and the result is clamped.
 */
using UnityEngine;

namespace PropertyViewer
{
    public static class TouchInput
    {
        #region Private Members

        /// <summary>
        /// This is the reference density; screens at this dpi get a density factor of 1.
        /// </summary>
        private const float BaseDpi = 264f;
        private const float MaxPinchValue = 1;
        private const float TouchScaler = .05f;
        private const float PinchScaler = 0.002f;
        private const float Limit = 10f;

        #endregion

        #region Public Methods

        public static float Pinch()
        {
            if (Input.touchCount < 2)
            {
                return 0;
            }
            var touch = Input.GetTouch(0);
            var touch2 = Input.GetTouch(1);

            var touch1PreviousPos = touch.position - touch.deltaPosition;
            var touch2PreviousPos = touch2.position - touch2.deltaPosition;

            var prevTouchDistance = (touch1PreviousPos - touch2PreviousPos).magnitude;
            var currTouchDistance = (touch.position - touch2.position).magnitude;
            // The difference is positive when the fingers spread apart and negative when they
            // close.
            var distanceDifference = currTouchDistance - prevTouchDistance;

            if (Mathf.Abs(distanceDifference) > 0)
            {
                // This is the ratio of frame time to the touch's own deltaTime. A zero touch
                // deltaTime gives infinity, which the clamps cap, or NaN, which is reset below.
                var augmenter = Time.deltaTime/touch.deltaTime;
                // The factor falls back to 1 when Screen.dpi reports 0. For example, at 528 dpi
                // the factor is 0.5, so a 100-pixel spread with equal times gives 100*0.5*0.002 =
                // 0.1.
                var dpiMultiplier = BaseDpi/(Screen.dpi > 0 ? Screen.dpi : BaseDpi);

                var scaler = augmenter*dpiMultiplier*PinchScaler;

                var value = distanceDifference*scaler;
                // This limits a single pinch step to between -1 and 1.
                value = Mathf.Clamp(value, -MaxPinchValue, MaxPinchValue);

                if (float.IsNaN(value))
                {
                    value = 0;
                }

                value = Mathf.Clamp(value, -Limit, Limit);
                return value;
            }
            return 0;
        }

        public static Vector2 OneFingerTouch()
        {
            if (Input.touchCount == 0)
            {
                return new Vector2();
            }
            var touch = Input.GetTouch(0);
            var augmenter = Time.deltaTime/touch.deltaTime;
            var dpiMultiplier = BaseDpi/(Screen.dpi > 0 ? Screen.dpi : BaseDpi);
            var scaler = augmenter*dpiMultiplier*TouchScaler;
            // For example, a 20-pixel drag at 264 dpi with equal times gives 20*0.05 = 1.
            var input = touch.deltaPosition * scaler;

            if (float.IsNaN(input.x))
            {
                input.x = 0;
            }

            if (float.IsNaN(input.y))
            {
                input.y = 0;
            }

            input.x = Mathf.Clamp(input.x, -Limit, Limit);
            input.y = Mathf.Clamp(input.y, -Limit, Limit);
            return input;
        }

        public static Vector2 MultiFingerTouch()
        {
            if (Input.touchCount < 2)
            {
                return new Vector2();
            }
            float x = 0;
            float y = 0;
            // Averages the movement of every touch, not just the first two.
            for (var i=0; i<Input.touchCount; i++)
            {
	            x += Input.GetTouch(i).deltaPosition.x;
	            y += Input.GetTouch(i).deltaPosition.y;
            }
            x /= Input.touchCount;
            y /= Input.touchCount;
            
            var deltaPos = new Vector2(x,y);
            var augmenter = Time.deltaTime / Input.GetTouch(0).deltaTime;
            var dpiMultiplier = BaseDpi / (Screen.dpi > 0 ? Screen.dpi : BaseDpi);
            var scaler = augmenter * dpiMultiplier * TouchScaler;
            var input = deltaPos * scaler;

            if (float.IsNaN(input.x))
            {
                input.x = 0;
            }

            if (float.IsNaN(input.y))
            {
                input.y = 0;
            }

            input.x = Mathf.Clamp(input.x, -Limit, Limit);
            input.y = Mathf.Clamp(input.y, -Limit, Limit);
            return input;
        }

        #endregion
    }
}
