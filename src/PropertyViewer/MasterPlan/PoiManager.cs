namespace PropertyViewer.MasterPlan
{
    using PropertyViewer.Tween;
    using System.Collections;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// Shows and hides POI markers, shows the label of the selected POI and flies the orbital
    /// camera to a POI close-up and back. Relies on CameraController.Instance and
    /// GuiManager.Instance.
    /// </summary>
    public class PoiManager : MonoBehaviour
    {
        /// <summary>
        /// Singleton instance of poi manager
        /// </summary>
        public static PoiManager Instance
        {
            get;
            private set;
        }

        /// <summary>
        /// The image display the poi text
        /// </summary>
        public Image PoiTextImage;

        /// <summary>
        /// Whether the POIs are shown
        /// </summary>
        public bool IsActivePoi
        {
            get;
            private set;
        }

        /// <summary>
        /// The tween for zoom image in out
        /// </summary>
        public TweenObject ZoomImageTween;

        /// <summary>
        /// The image for display the zoom picture
        /// </summary>
        public RawImage ZoomImage;

        /// <summary>
        /// Contains all of the POIs
        /// </summary>
        private PoiObject[] poiObjects;

        /// <summary>
        /// The selected poi object
        /// </summary>
        private PoiObject activePoi;

        /// <summary>
        /// The canvas rect transform
        /// </summary>
        private RectTransform canvasRectTransform;

        /// <summary>
        /// The camera start pos when zooming
        /// </summary>
        private Vector3 cameraStartPos;

        /// <summary>
        /// The camera end pos when zooming
        /// </summary>
        private Vector3 cameraEndPos;

        /// <summary>
        /// The camera start quaternion when zooming
        /// </summary>
        private Quaternion cameraStartQua;

        /// <summary>
        /// The camera end quaternion when zooming
        /// </summary>
        private Quaternion cameraEndQua;

        /// <summary>
        /// The flag for check zoom in processing
        /// </summary>
        private bool OnZoom;

        /// <summary>
        /// Shows or hides the POIs
        /// </summary>
        /// <param name="isActive">Whether the POIs are shown</param>
        public void SetActivePoi(bool isActive)
        {
            // Set the flag
            IsActivePoi = isActive;

            // Hide or show all of the POI
            if (this.poiObjects == null)
            {
                // Before Start fills poiObjects, only the flag is stored, and Start later sets it
                // back to true.
                return;
            }

            for (int i = 0, length = this.poiObjects.Length; i < length; i++)
            {
                var poi = this.poiObjects[i];
                // Disabling the Canvas hides a marker while its GameObject and scripts stay
                // active.
                poi.Canvas.enabled = isActive;
            }
        }

        /// <summary>
        /// Toggle the poi objects 
        /// </summary>
        public void TogglePoi()
        {
            this.SetActivePoi(!this.IsActivePoi);
            this.PoiTextImage.enabled = false;
            this.ResetPoiTextImage();
        }

        /// <summary>
        /// Start the TweenZoom process.
        /// </summary>
        /// <param name="poi">The selected poi</param>
        public void StartZoom(PoiObject poi)
        {
            // Hide the POI text
            this.PoiTextImage.enabled = false;
            // Restores the alpha a label fade may have left at 0.
            this.ResetPoiTextImage();

            this.SetActivePoi(false);

            GuiManager.Instance.HideMainUi();
            // Stops CameraController.Update from overwriting the camera transform that the tween
            // drives.
            CameraController.Instance.Enabled = false;

            // The start pose is saved so the reverse tween returns to exactly this view.
            this.cameraStartPos = CameraController.Instance.OrbitalCamera.transform.position;
            this.cameraStartQua = CameraController.Instance.OrbitalCamera.transform.rotation;

            this.cameraEndPos = poi.ZoomPoint.transform.position;
            this.cameraEndQua = poi.ZoomPoint.transform.rotation;

            // Active the zoom camera TweenObject
            this.ZoomImageTween.gameObject.SetActive(true);

            // Set and initialize the ZoomImage texture
            this.ZoomImage.texture = poi.ZoomPoint.ZoomImage;
            // Sizes the image to the pixel size of the close-up texture.
            this.ZoomImage.SetNativeSize();

            // Start to TweenZoom from orbital camera to zoom point
            StartCoroutine(this.TweenZoom(2f));
        }

        /// <summary>
        /// End the TweenZoom process.
        /// </summary>
        public void EndZoom()
        {
            // Ignored while a tween runs, so the return flight cannot overlap the fly-in.
            if (OnZoom)
            {
                return;
            }

            // Reverse TweenZoom from zoom point back to orbital camera
            StartCoroutine(this.TweenZoom(2f, true));
        }

        /// <summary>
        /// Tweens the zoom for showing the POI info
        /// </summary>
        /// <param name="time">Total time for the process</param>
        /// <param name="reverse">Is reverse or not</param>
        private IEnumerator TweenZoom(float time, bool reverse = false)
        {
            OnZoom = true;

            float timeRemain = time;
            float counter = 0f;

            Camera tweenCamera = CameraController.Instance.OrbitalCamera;

            if (reverse)
            {
                // Hide ZoomImage
                ZoomImageTween.Out();
                // The close-up fades out fully before the camera starts moving back. Max guards
                // against a negative Length.
                yield return new WaitForSeconds(Mathf.Max(ZoomImageTween.Length, 0f));
            }

            bool fadeIn = false;
            // On the last frame counter can pass time. Vector3.Lerp and Quaternion.Lerp clamp t to
            // 1, so the camera lands exactly on the end pose.
            while (timeRemain > 0f)
            {
                timeRemain -= Time.deltaTime;
                counter += Time.deltaTime;

                if (reverse)
                {
                    tweenCamera.transform.position = Vector3.Lerp(cameraEndPos, cameraStartPos, counter / time);
                    tweenCamera.transform.rotation = Quaternion.Lerp(cameraEndQua, cameraStartQua, counter / time);
                }
                else
                {
                    tweenCamera.transform.position = Vector3.Lerp(cameraStartPos, cameraEndPos, counter / time);
                    tweenCamera.transform.rotation = Quaternion.Lerp(cameraStartQua, cameraEndQua, counter / time);

                    // The close-up starts fading in when the remaining time reaches the fade
                    // length. Example: with a length of 0.5 over 2 s, it starts at 1.5 s, so it
                    // finishes as the camera arrives.
                    if (!fadeIn && timeRemain <= ZoomImageTween.Length)
                    {
                        fadeIn = true;
                        // Show ZoomImage
                        ZoomImageTween.In();
                    }
                }

                // Waits one frame.
                yield return 0;
            }

            if (reverse)
            {
                // Input and UI come back only after the return flight; after the fly-in they stay
                // off until EndZoom.
                CameraController.Instance.Enabled = true;
                GuiManager.Instance.ShowMainUi();

                // POIs are shown again whatever their state was before the zoom.
                this.SetActivePoi(true);
                this.PoiTextImage.enabled = false;
                this.ResetPoiTextImage();
            }

            OnZoom = false;

            yield return true;
        }

        /// <summary>
        /// This function is called when the user selects a POI
        /// </summary>
        /// <param name="poi">The POI that the user has selected.</param>
        public void SelectPoi(PoiObject poi)
        {
            if (this.activePoi != null)
            {
                // The previous marker comes back; the new one is hidden while its label replaces
                // it.
                this.activePoi.Canvas.enabled = true;
            }

            this.activePoi = poi;
            this.activePoi.Canvas.enabled = false;

            // Cancels a running label fade, whose completion would otherwise disable the label
            // that is about to be shown.
            LeanTween.cancel(this.PoiTextImage.gameObject);

            this.PoiTextImage.sprite = poi.TextSprite;
            this.ResetPoiTextImage();
            this.PoiTextImage.enabled = true;

            var eulerAngles = this.PoiTextImage.transform.eulerAngles;
            // Starts edge-on at 90 degrees on X and flips to face the viewer over 0.2 s.
            eulerAngles.x = 90f;
            this.PoiTextImage.transform.eulerAngles = eulerAngles;
            LeanTween.rotateX(this.PoiTextImage.gameObject, 0f, 0.2f).setEase(LeanTweenType.easeOutSine);
        }

        /// <summary>
        /// Hide the POI info
        /// </summary>
        public void PoiTextImageOnClick()
        {
            if (this.activePoi != null)
            {
                this.activePoi.Canvas.enabled = true;
                var poiImage = this.activePoi.Image;
                // The marker fades back in from transparent over 0.1 s.
                LeanTween.value(poiImage.gameObject, 0f, 1f, 0.1f).setOnUpdate((float val) =>
                {
                    var color = poiImage.color;
                    color.a = val;
                    poiImage.color = color;
                });
            }

            // The label fades out over 0.1 s, then is disabled and reset to opaque so the next
            // show starts visible.
            LeanTween.value(this.PoiTextImage.gameObject, 1f, 0f, 0.1f).setOnUpdate((float val) =>
            {
                var color = this.PoiTextImage.color;
                color.a = val;
                this.PoiTextImage.color = color;
            }).setOnComplete((object val) =>
            {
                this.PoiTextImage.enabled = false;
                this.ResetPoiTextImage();
            });
        }

        /// <summary>
        /// Resets the alpha and size of the POI text image
        /// </summary>
        private void ResetPoiTextImage()
        {
            var color = this.PoiTextImage.color;
            color.a = 1;
            this.PoiTextImage.color = color;

            this.PoiTextImage.SetNativeSize();
        }

        /// <summary>
        /// Determines whether POI text is in active mode
        /// </summary>
        private bool IsValidForUpdateTextImagePosition()
        {
            return this.activePoi != null && this.PoiTextImage.enabled;
        }

        /// <summary>
        /// Unity callback for when the script is loaded
        /// </summary>
        private void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
            }
            else
            {
                Destroy(this);
            }
        }

        /// <summary>
        /// Unity callback for when the script is removed from memory
        /// </summary>
        private void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }

        /// <summary>
        /// Unity callback for when the script is loaded in scene
        /// </summary>
        private void Start()
        {
            this.activePoi = null;
            this.IsActivePoi = true;

            this.PoiTextImage.enabled = false;

            // Collects only POIs active at Start; POIs added later are not toggled.
            this.poiObjects = FindObjectsOfType<PoiObject>();

            this.canvasRectTransform = this.PoiTextImage.canvas.GetComponent<RectTransform>();
        }

        /// <summary>
        /// Unity callback for after Update functions
        /// </summary>
        private void LateUpdate()
        {
            if (this.IsValidForUpdateTextImagePosition())
            {
                var pos = CameraController.Instance.OrbitalCamera.WorldToViewportPoint(this.activePoi.transform.position);
                var localPosition = this.PoiTextImage.rectTransform.anchoredPosition;

                // Viewport coordinates run 0..1 from the bottom-left, so this assumes the label is
                // anchored at the canvas's bottom-left corner. Example: viewport (0.5, 0.25) on a
                // 1920x1080 canvas gives (960, 270).
                localPosition.x = pos.x * this.canvasRectTransform.rect.width;
                localPosition.y = pos.y * this.canvasRectTransform.rect.height;

                this.PoiTextImage.rectTransform.anchoredPosition = localPosition;
            }
        }
    }
}
