namespace PropertyViewer.Tween
{
    using UnityEngine;

    /// <summary>
    /// Fades a panel in and out through its CanvasGroup
    /// </summary>
    [RequireComponent(typeof(CanvasGroup))]
    public class TweenObject : MonoBehaviour
    {
        /// <summary>
        /// Duration in seconds of a fade
        /// </summary>
        public float Length = 0.5f;

        /// <summary>
        /// Activates the panel and fades it in
        /// </summary>
        public void In()
        {
            this.gameObject.SetActive(true);
            this.Fade(1f);
        }

        /// <summary>
        /// Fades the panel out, then deactivates it
        /// </summary>
        public void Out()
        {
            this.Fade(0f).setOnComplete((object val) => this.gameObject.SetActive(false));
        }

        /// <summary>
        /// Fades the group's alpha from where it is; a fade still running is dropped first
        /// </summary>
        /// <param name="alpha">The alpha to reach</param>
        private LTDescr Fade(float alpha)
        {
            var group = this.GetComponent<CanvasGroup>();
            LeanTween.cancel(this.gameObject);
            return LeanTween.value(this.gameObject, group.alpha, alpha, this.Length).setOnUpdate((float val) =>
            {
                group.alpha = val;
            });
        }
    }
}
