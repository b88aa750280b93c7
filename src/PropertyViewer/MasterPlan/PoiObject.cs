/*
 * Marks a point of interest that turns each frame to match the orbital camera's yaw, and also its
 * pitch when FollowVerticalRotation is set. Clicks are routed by Type to PoiManager. PoiTextImage
 * forwards clicks on the text image to PoiManager in the same way, after stopping camera
 * auto-rotation.
 */
using System;
using UnityEngine.UI;

namespace PropertyViewer.MasterPlan
{
    using UnityEngine;

    public class PoiObject : MonoBehaviour
    {
        #region Public Members

        public Canvas Canvas { get; private set; }

        public Image Image { get; private set; }

        public Sprite TextSprite;
        public ZoomPoint ZoomPoint;
        public string ModelSceneName;
        public bool FollowVerticalRotation = true;

        public PoiTypes Type = PoiTypes.Text;

        #endregion

        private void Start()
        {
            // Both lookups take the first match on this object or its children, and they are set
            // only once Start has run.
            Canvas = GetComponentInChildren<Canvas>();
            Image = GetComponentInChildren<Image>();
        }

        #region MonoBehaviour Methods

        /// <summary>
        /// LateUpdate follows every Update in the frame, so any camera rotation set during Update
        /// is already applied.
        /// </summary>
        private void LateUpdate()
        {
            var cam = CameraController.Instance.OrbitalCamera;
            var euler = transform.eulerAngles;
            euler.y = cam.transform.eulerAngles.y;
            if (FollowVerticalRotation)
            {
                euler.x = cam.transform.eulerAngles.x;
            }
            transform.eulerAngles = euler;
        }

        /// <summary>
        /// On click action
        /// </summary>
        public void OnClick()
        {
            SoundManager.Instance.PlayClickSound();
            CameraController.Instance.DisableOrbitalAutoRotate();
            switch (Type)
            {
                // A Model click gets only the sound and the auto-rotate stop above.
                case PoiTypes.Model:
                    break;

                case PoiTypes.Text:
                    PoiManager.Instance.SelectPoi(this);
                    break;

                case PoiTypes.Zoom:
                    PoiManager.Instance.StartZoom(this);
                    break;

                default:
                    // This is reached only for a Type value outside the three named cases.
                    throw new ArgumentOutOfRangeException();
            }
        }

        #endregion
    }

    public class PoiTextImage : MonoBehaviour
    {
        #region Monobehaviour Methods

        public void OnClick()
        {
            CameraController.Instance.DisableOrbitalAutoRotate();
            PoiManager.Instance.PoiTextImageOnClick();
        }

        private void Awake()
        {
        }

        #endregion
    }
}
