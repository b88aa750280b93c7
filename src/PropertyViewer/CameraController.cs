namespace PropertyViewer
{
    using System;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;

    /// <summary>
    /// Controller for camera. Include OrbitalCamera and WalkCamera
    /// </summary>
    public class CameraController : MonoBehaviour
    {
        /// <summary>
        /// Duration in seconds of the eased zoom toward a new scroll distance.
        /// </summary>
        private const float SmoothScrollingMaxTime = 0.2f;

        /// <summary>
        /// Debug Messages
        /// </summary>
        public Text DebugText;

        /// <summary>
        /// Orbital camera object
        /// </summary>
        public Camera OrbitalCamera;

        /// <summary>
        /// Orbital camera pivot
        /// </summary>
        public Transform OrbitalPivot;

        /// <summary>
        /// Orbital camera zoom object
        /// </summary>
        public Camera ZoomCamera;

        /// <summary>
        /// Enable flag for camera controller
        /// </summary>
        public bool Enabled = true;

        /// <summary>
        /// Auto rotate for orbital mode
        /// </summary>
        public bool OrbitalAutoRotate = false;

        /// <summary>
        /// Walk camera object
        /// </summary>
        public Camera WalkCamera;

        /// <summary>
        /// The current active camera mode
        /// </summary>
        public CameraMode CameraMode;

        /// <summary>
        /// Enables smooth scrolling for orbital camera
        /// </summary>
        public bool OrbitalSmoothScrolling = true;

        /// <summary>
        /// The bounds of the orbital camera pivot
        /// </summary>
        public MeshRenderer OrbitalBounds = null;

        /// <summary>
        /// The camera point container for walk camera
        /// </summary>
        public CameraPoint[] WalkCameraPoints;

        /// <summary>
        /// A scroll speed for orbital camera
        /// </summary>
        public float OrbitalScrollSpeed = 10;

        /// <summary>
        /// The minimum distance between orbital camera and the pivot
        /// </summary>
        public float OrbitalMinDistance = 10;

        /// <summary>
        /// The maximum distance between orbital camera and the pivot
        /// </summary>
        public float OrbitalMaxDistance = 20;

        /// <summary>
        /// The minimum vertical rotation for orbital camera
        /// </summary>
        public float OrbitalMinVerticalRotation = 5;

        /// <summary>
        /// The maximum vertical rotation for orbital camera
        /// </summary>
        public float OrbitalMaxVerticalRotation = 90;

        /// <summary>
        /// The movement speed for orbital camera
        /// </summary>
        public float OrbitalPivotMovementSpeed = 5;

        /// <summary>
        /// The sensitivity of touch input
        /// </summary>
        public float TouchSensitivity = 2;

        /// <summary>
        /// The sensitivity of mouse scroll
        /// </summary>
        public float MouseScrollSensitivity = 5;

        /// <summary>
        /// The current active camera
        /// </summary>
        private Camera activeCamera;

        /// <summary>
        /// The cached of active camera bounds
        /// </summary>
        private Bounds cameraBounds = default(Bounds);

        /// <summary>
        /// Contains the horizontal and vertical values of the orbital camera
        /// </summary>
        private Vector3 orbitalPosition = default(Vector3);

        /// <summary>
        /// Distance actually used to place the camera; it eases toward orbitalPosition.z, which
        /// holds the target distance.
        /// </summary>
        private float orbitalDistance= 0.0f;
        private float smoothScrollingStartDistance = 0.0f;
        private float smoothScrollingTime = 0.0f;

        /// <summary>
        /// Singleton instance of camera controller
        /// </summary>
        public static CameraController Instance
        {
            get;
            private set;
        }

        /// <summary>
        /// Determines whether the input movement is valid
        /// </summary>
        /// <param name="horz">The horizontal input</param>
        /// <param name="vert">The vertical input</param>
        private bool IsValidControlInput(float horz, float vert)
        {
            // True only when both axes move at once; a single-axis movement returns false.
            return Mathf.Abs(vert) > 0f && Mathf.Abs(horz) > 0f;
        }

        /// <summary>
        /// Determines whether the input movement is valid
        /// </summary>
        /// <param name="inputValues">The input values.</param>
        private bool HasMovementFromInput(params float[] inputValues)
        {
            // True as soon as any value is nonzero; the sign is ignored.
            for (int i = 0, length = inputValues.Length; i < length; i++)
            {
                if (Mathf.Abs(inputValues[i]) > 0f)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Determines whether any of the input values is not a number
        /// </summary>
        /// <param name="inputValues">The input values.</param>
        private bool IsNaN(params float[] inputValues)
        {
            // A NaN reaching orbitalPosition would stay there, because Mathf.Clamp and the wrap
            // comparisons leave NaN unchanged.
            for (int i = 0, length = inputValues.Length; i < length; i++)
            {
                if (float.IsNaN(inputValues[i]))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Initialize the orbital camera properties
        /// </summary>
        private void InitializeOrbitalCamera()
        {
            if (this.OrbitalBounds != null)
            {
                // When OrbitalBounds is unset, cameraBounds stays default (zero size at the
                // origin), so pivot x and z are clamped to 0.
                this.cameraBounds = this.OrbitalBounds.bounds;
            }

            if (this.OrbitalCamera == null)
            {
                this.OrbitalCamera = new GameObject("Orbital Camera").AddComponent<Camera>();
            }

            if (this.OrbitalPivot == null)
            {
                this.OrbitalPivot = new GameObject("Orbital Pivot").transform;
                this.OrbitalPivot.transform.parent = this.transform.parent;
                this.OrbitalPivot.position = new Vector3(0, 0, 0);
            }

            var eulerAngle = this.OrbitalCamera.transform.eulerAngles;
            // Euler yaw (y) goes to orbitalPosition.x and pitch (x) goes to orbitalPosition.y,
            // which matches Quaternion.Euler(y, x, 0) in UpdateOrbitalCamera.
            orbitalPosition.x = eulerAngle.y;
            orbitalPosition.y = eulerAngle.x;
            // The starting distance is taken from the scene placement but kept within
            // OrbitalMinDistance..OrbitalMaxDistance.
            orbitalPosition.z = Mathf.Clamp((this.OrbitalCamera.transform.position - this.OrbitalPivot.transform.position).magnitude, this.OrbitalMinDistance, this.OrbitalMaxDistance);
            orbitalDistance = orbitalPosition.z;
            // The ease starts out finished, so the first frames do not animate the zoom.
            smoothScrollingTime = SmoothScrollingMaxTime;
            smoothScrollingStartDistance = orbitalDistance;

            // Parents the camera to the pivot, but its world position is still rebuilt from the
            // pivot on every orbital update.
            this.OrbitalCamera.transform.parent = this.OrbitalPivot.transform;
        }

        /// <summary>
        /// Sets the active camera
        /// </summary>
        /// <param name="mode">The camera mode</param>
        public void SetMode(CameraMode mode)
        {
            // The camera of the mode being left goes off; the new mode's camera goes on below.
            if (this.activeCamera != null)
            {
                this.activeCamera.gameObject.SetActive(false);
            }

            switch (mode)
            {
                case CameraMode.Orbital:
                    this.activeCamera = this.OrbitalCamera;
                    break;
                case CameraMode.Tween:
                    break;
                case CameraMode.Walk:
                    this.activeCamera = this.WalkCamera;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("mode");
            }

            // Disable first and enable second, so the camera stays on when activeCamera is the
            // orbital camera.
            this.OrbitalCamera.gameObject.SetActive(false);
            this.activeCamera.gameObject.SetActive(true);

            this.CameraMode = mode;
        }

        /// <summary>
        /// Updates the orbital camera pivot
        /// </summary>
        /// <param name="deltaHorizontal">The delta horizontal movement</param>
        /// <param name="deltaVertical">The delta vertical movement</param>
        /// <param name="speed">The movement speed</param>
        public void UpdateOrbitalPivot(float deltaHorizontal, float deltaVertical, float speed)
        {
            if (this.IsNaN(deltaHorizontal, deltaVertical))
            {
                return;
            }

            // Zeroing y keeps the pan horizontal. The forward vector's horizontal part shrinks
            // with pitch, so at a pitch of 90 vertical input does not move the pivot.
            Vector3 vertPivMod = this.OrbitalCamera.transform.forward * deltaVertical * speed * this.OrbitalPivotMovementSpeed;
            vertPivMod.y = 0;

            Vector3 horzPivMod = this.OrbitalCamera.transform.right * deltaHorizontal * speed * this.OrbitalPivotMovementSpeed;
            horzPivMod.y = 0;

            // Only x and z are clamped to the bounds; the pivot keeps its height.
            var position = this.OrbitalPivot.position + vertPivMod + horzPivMod;

            position.x = Mathf.Clamp(position.x, this.cameraBounds.min.x, this.cameraBounds.max.x);
            position.z = Mathf.Clamp(position.z, this.cameraBounds.min.z, this.cameraBounds.max.z);

            this.OrbitalPivot.position = position;
        }

        /// <summary>
        /// Updates the orbital camera position
        /// </summary>
        /// <param name="deltaHorizontal">The delta horizontal movement.</param>
        /// <param name="deltaVertical">The delta vertical movement.</param>
        /// <param name="deltaScroll">The delta mouse scroll movement.</param>
        /// <param name="speed">The movement speed.</param>
        public void UpdateOrbitalCamera(float deltaHorizontal, float deltaVertical, float deltaScroll, float speed)
        {
            if (this.IsNaN(deltaHorizontal, deltaVertical, deltaScroll))
            {
                return;
            }

            this.orbitalPosition.x -= deltaHorizontal * speed;
            this.orbitalPosition.y += deltaVertical * speed;
            this.orbitalPosition.z += deltaScroll * speed * this.OrbitalScrollSpeed;

            // A single wrap keeps yaw in 0..360 while the change per frame stays under 360.
            // Example: -5 becomes 355.
            if (this.orbitalPosition.x < 0f)
            {
                this.orbitalPosition.x += 360f;
            }

            if (this.orbitalPosition.x > 360f)
            {
                this.orbitalPosition.x -= 360f;
            }

            this.orbitalPosition.y = Mathf.Clamp(this.orbitalPosition.y, this.OrbitalMinVerticalRotation, this.OrbitalMaxVerticalRotation);
            // With the defaults, pitch stays within 5..90 degrees and distance within 10..20.
            this.orbitalPosition.z = Mathf.Clamp(this.orbitalPosition.z, this.OrbitalMinDistance, this.OrbitalMaxDistance);

            if (this.OrbitalSmoothScrolling)
            {
                // Any nonzero scroll restarts the ease from the distance currently shown, so
                // scrolling during an ease carries on without a jump.
                if ((deltaScroll > 0.0f) || (deltaScroll < 0.0f))
                {
                    smoothScrollingTime = 0.0f;
                    smoothScrollingStartDistance = orbitalDistance;
                }
                if (smoothScrollingTime < SmoothScrollingMaxTime)
                {
                    smoothScrollingTime += Time.deltaTime;
                    // Sine ease-out. Halfway through (0.1 of 0.2 s) the factor is sin(pi/4), about
                    // 0.71 of the way.
                    float lerp_factor = smoothScrollingTime / SmoothScrollingMaxTime;
                    lerp_factor = Mathf.Sin(lerp_factor * Mathf.PI * 0.5f);
                    orbitalDistance = Mathf.Lerp(smoothScrollingStartDistance, this.orbitalPosition.z, lerp_factor);
                }
            }
            else
            {
                // Without smoothing, the distance jumps straight to the target.
                orbitalDistance = this.orbitalPosition.z;
            }

            var rotation = Quaternion.Euler(this.orbitalPosition.y, this.orbitalPosition.x, 0f);
            // The camera sits orbitalDistance behind the pivot along its own view direction, so it
            // always faces the pivot. A pitch of 90 puts it directly above.
            var position = (rotation * new Vector3(0f, 0f, -orbitalDistance)) + this.OrbitalPivot.position;

            this.OrbitalCamera.transform.rotation = rotation;
            this.OrbitalCamera.transform.position = position;
        }

        /// <summary>
        /// Enables the orbital auto rotation
        /// </summary>
        public void EnableOrbitalAutoRotate()
        {
            this.OrbitalAutoRotate = true;
        }

        /// <summary>
        /// Disables the orbital auto rotation
        /// </summary>
        public void DisableOrbitalAutoRotate()
        {
            this.OrbitalAutoRotate = false;
        }

        /// <summary>
        /// Awake method of the Unity engine
        /// </summary>
        private void Awake()
        {
            // Only the first instance registers. Destroy(this) removes a duplicate component but
            // leaves its GameObject in place.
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
        /// OnDestroy method of the Unity engine
        /// </summary>
        private void OnDestroy()
        {
            // Only the registered instance clears Instance, so destroying a duplicate leaves the
            // live one in place.
            if (Instance == this)
            {
                Instance = null;
            }
        }

        /// <summary>
        /// Start method of the Unity engine
        /// </summary>
        private void Start()
        {
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            // Touches also raise mouse events, for example for UI clicks.
            Input.simulateMouseWithTouches = true;
            // Must run before SetMode, because it may create the OrbitalCamera that SetMode
            // switches.
            this.InitializeOrbitalCamera();
            this.SetMode(this.CameraMode);
        }

        /// <summary>
        /// Update method of the Unity engine
        /// </summary>
        private void Update()
        {
            // Checked before the Enabled test, so Escape quits even while input is disabled.
            if (Input.GetKey(KeyCode.Escape))
            {
                Application.Quit();
            }

            if (!this.Enabled)
            {
                return;
            }

            float deltaHorz = 0f, deltaVert = 0f, deltaScroll = Input.GetAxis("Mouse ScrollWheel") * this.MouseScrollSensitivity;
            float deltaHorzPiv = 0f, deltaVertPiv = 0f;

            // Holding left Shift sends the key axes to pivot panning instead of orbiting.
            if (Input.GetKey(KeyCode.LeftShift))
            {
                deltaHorzPiv = Input.GetAxis("Horizontal");
                deltaVertPiv = Input.GetAxis("Vertical");
            }
            else
            {
                deltaHorz = Input.GetAxis("Horizontal");
                deltaVert = Input.GetAxis("Vertical");
            }

            // Touch input is subtracted, so it moves the opposite way to the key axes. One finger
            // orbits, two fingers pinch-zoom, and three or more pan.
            if (Input.touchCount == 1)
            {
                var oneFingerInput = TouchInput.OneFingerTouch();
                deltaHorz -= oneFingerInput.x;
                deltaVert -= oneFingerInput.y;
            }
            else if (Input.touchCount == 2)
            {
                var pinch = TouchInput.Pinch();
                // A pinch of 0.01 or less counts as a two-finger pan.
                if (Mathf.Abs(pinch) > 0.01f)
                {
                    deltaScroll -= pinch;
                }
                else
                {
                    var multiFingerInput = TouchInput.MultiFingerTouch();
                    deltaHorzPiv -= multiFingerInput.x;
                    deltaVertPiv -= multiFingerInput.y;
                }
            }
            else if (Input.touchCount >= 3)
            {
                var multiFingerInput = TouchInput.MultiFingerTouch();
                deltaHorzPiv -= multiFingerInput.x;
                deltaVertPiv -= multiFingerInput.y;
            }

            var deltaTime = Time.deltaTime;
            // Frame-rate independent: a full axis of 1 rotates 100 degrees per second at any frame
            // rate.
            var speed = deltaTime * 100f;

            // Needs DebugText assigned and an EventSystem in the scene, since both are read every
            // frame.
            string debugText = string.Format(
                "x:{0}\ny:{1}\nz:{2}\ns:{3}\nd:{4}\n{5}",
                deltaHorz,
                deltaVert,
                deltaScroll,
                speed,
                deltaTime,
                EventSystem.current.IsPointerOverGameObject());
            this.DebugText.text = debugText;

            switch (this.CameraMode)
            {
                case CameraMode.Orbital:
                    if (this.OrbitalAutoRotate)
                    {
                        // Any input, including panning, turns auto rotate off until
                        // EnableOrbitalAutoRotate is called again.
                        if (this.HasMovementFromInput(deltaHorz, deltaVert, deltaScroll, deltaHorzPiv, deltaVertPiv))
                        {
                            this.DisableOrbitalAutoRotate();
                        }
                        else
                        {
                            // 0.1 times speed gives 10 degrees per second of decreasing yaw.
                            deltaHorz += 0.1f;
                        }
                    }

                    this.UpdateOrbitalCamera(deltaHorz, deltaVert, deltaScroll, speed);
                    this.UpdateOrbitalPivot(deltaHorzPiv, deltaVertPiv, speed);
                    break;
                case CameraMode.Tween:
                    break;
                case CameraMode.Walk:
                    break;
            }
        }

        /// <summary>
        /// Gizmos for drawing the pivot bounds
        /// </summary>
        private void OnDrawGizmos()
        {
            Gizmos.color = Color.yellow;
            if (this.OrbitalBounds != null)
            {
                var bounds = this.OrbitalBounds.bounds;
                var center = bounds.center;
                // The bounds are drawn as a thin slab at pivot height, because clamping uses only
                // x and z.
                center.y = (this.OrbitalPivot == null) ? 0f : this.OrbitalPivot.transform.position.y;
                bounds.center = center;

                var size = bounds.size;
                size.y = 0.1f;
                bounds.size = size;

                Gizmos.DrawWireCube(bounds.center, bounds.size);
            }

            if (this.WalkCameraPoints != null)
            {
                for (int i = 0, length = this.WalkCameraPoints.Length; i < length; i++)
                {
                    var walkPoint = this.WalkCameraPoints[i];

                    // Walk points without a ResetPoint are not drawn.
                    if (walkPoint.ResetPoint == null)
                    {
                        continue;
                    }

                    var bounds = walkPoint.CameraBounds.bounds;
                    var center = bounds.center;
                    center.y = walkPoint.ResetPoint.position.y;
                    bounds.center = center;

                    var size = bounds.size;
                    size.y = 0.1f;
                    bounds.size = size;

                    Gizmos.color = Color.yellow;
                    Gizmos.DrawWireCube(bounds.center, bounds.size);
                }
            }
        }
    }
}
