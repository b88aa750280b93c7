/*
 * Builds the master-plan level in code. It creates two cameras, the play area's bounds, a UI
 * canvas with text, a label and three fading panels, the managers, the background music and one
 * marker of each POI type. Load registers Build under the level name, then loads it, so Build runs
 * only through Application.LoadLevel. Components are added first and their references are assigned
 * directly afterwards, all before any frame runs. The small helpers Marker, Panel and Child give
 * each object the same layout every time.
 */
namespace PropertyViewer.Example
{
    using PropertyViewer.MasterPlan;
    using PropertyViewer.Tween;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;

    /// <summary>
    /// Builds in code the master-plan scene that the scripts expect, as the engine would load it.
    /// Art is blank: sprites, textures and clips are named placeholders.
    /// </summary>
    public static class MasterPlanScene
    {
        /// <summary>
        /// The level GuiManager.TestLoad loads
        /// </summary>
        public const string Level = "uimasterplan";

        /// <summary>
        /// Registers the level and loads it, as the player does at start
        /// </summary>
        public static void Load()
        {
            // The level must be registered first. LoadLevel looks the name up, throws on an
            // unknown one, destroys every root object not kept on load, and only then calls Build.
            Application.RegisterLevel(Level, Build);
            Application.LoadLevel(Level);
        }

        /// <summary>
        /// Builds the scene: camera rig, UI canvas, managers and one marker of each type
        /// </summary>
        public static void Build()
        {
            var pivot = new GameObject("Orbital Pivot").transform;
            var camera = new GameObject("Orbital Camera").AddComponent<Camera>();
            camera.transform.rotation = Quaternion.Euler(30f, 0f, 0f);
            // Places the camera 15 units behind the origin along its own view axis, so it faces
            // the origin. Euler(30, 0, 0) turns (0, 0, -15) into about (0, 7.5, -12.99), which
            // puts the camera above and behind the origin, looking down 30°.
            camera.transform.position = camera.transform.rotation * new Vector3(0f, 0f, -15f);
            var walkCamera = new GameObject("Walk Camera").AddComponent<Camera>();
            // The walk camera starts inactive, so only the orbital camera is active once the level
            // is built.
            walkCamera.gameObject.SetActive(false);
            var bounds = new GameObject("Orbital Bounds").AddComponent<MeshRenderer>();
            // A 20 × 1 × 20 box centred on the origin, so min is (-10, -0.5, -10) and max is (10,
            // 0.5, 10).
            bounds.bounds = new Bounds(new Vector3(0f, 0f, 0f), new Vector3(20f, 1f, 20f));
            new GameObject("EventSystem").AddComponent<EventSystem>();

            var canvas = Child("Canvas", null);
            canvas.AddComponent<Canvas>();
            ((RectTransform)canvas.transform).rect = new Rect { width = 1920f, height = 1080f };
            var debugText = Child("Debug Text", canvas).AddComponent<Text>();
            var fpsText = Child("Fps Text", canvas);
            fpsText.AddComponent<Text>();
            fpsText.AddComponent<FpsText>();
            var label = Child("Poi Text Image", canvas);
            label.AddComponent<PoiTextImage>();
            // The close-up and help panels start hidden and the main UI starts shown (see Panel).
            var closeUp = Panel("Zoom Image Panel", canvas, false);
            var helpPanel = Panel("Help Panel", canvas, false);
            var mainUi = Panel("Main UI", canvas, true);

            var controller = new GameObject("Camera Rig").AddComponent<CameraController>();
            controller.OrbitalCamera = camera;
            controller.OrbitalPivot = pivot;
            controller.OrbitalBounds = bounds;
            controller.WalkCamera = walkCamera;
            controller.DebugText = debugText;

            var managers = new GameObject("Managers");
            var gui = managers.AddComponent<GuiManager>();
            gui.HelpPanel = helpPanel.GetComponent<CanvasGroup>();
            gui.MainUi = mainUi.GetComponent<CanvasGroup>();
            var poi = managers.AddComponent<PoiManager>();
            // The Image goes on the label object that carries PoiTextImage, so the manager drives
            // that object's image.
            poi.PoiTextImage = label.AddComponent<Image>();
            poi.ZoomImageTween = closeUp.GetComponent<TweenObject>();
            poi.ZoomImage = Child("Zoom Image", closeUp).AddComponent<RawImage>();
            var sound = managers.AddComponent<SoundManager>();
            sound.BackgroundClip = new AudioClip { name = "Theme" };
            sound.ClickClip = new AudioClip { name = "Click" };

            // A root object, so BackgroundMusic's Awake can keep it across level loads with
            // DontDestroyOnLoad. When the level is loaded again, the copy built here is destroyed
            // by that same Awake.
            var music = new GameObject("Background Music");
            music.AddComponent<AudioSource>();
            music.AddComponent<BackgroundMusic>();

            Marker("Text", PoiTypes.Text, new Vector3(-5f, 0f, 3f)).TextSprite = new Sprite { name = "Text Label" };
            var zoomPoint = new GameObject("Zoom Point").AddComponent<ZoomPoint>();
            zoomPoint.transform.position = new Vector3(6f, 2f, -4f);
            // Yaw 270° faces the -X direction and pitch 10° tilts the view down, looking from (6,
            // 2, -4) back across the area.
            zoomPoint.transform.rotation = Quaternion.Euler(10f, 270f, 0f);
            zoomPoint.ZoomImage = new Texture { name = "Zoom Picture" };
            Marker("Zoom", PoiTypes.Zoom, new Vector3(4f, 0f, -4f)).ZoomPoint = zoomPoint;
            Marker("Model", PoiTypes.Model, new Vector3(0f, 0f, 6f));
        }

        /// <summary>
        /// A marker with a child canvas holding its image
        /// </summary>
        private static PoiObject Marker(string name, PoiTypes type, Vector3 position)
        {
            var marker = new GameObject(name);
            marker.transform.position = position;
            var canvas = Child("Canvas", marker);
            canvas.AddComponent<Canvas>();
            Child("Image", canvas).AddComponent<Image>();
            var poi = marker.AddComponent<PoiObject>();
            poi.Type = type;
            return poi;
        }

        /// <summary>
        /// A UI panel that fades through its CanvasGroup
        /// </summary>
        private static GameObject Panel(string name, GameObject parent, bool shown)
        {
            var panel = Child(name, parent);
            // The starting alpha matches the shown state. TweenObject fades from the group's
            // current alpha, so a hidden panel fades in from 0 and a shown one fades out from 1.
            panel.AddComponent<CanvasGroup>().alpha = shown ? 1f : 0f;
            panel.AddComponent<TweenObject>();
            // A hidden panel is also inactive, the state that TweenObject.Out ends in and that In
            // starts from.
            panel.SetActive(shown);
            return panel;
        }

        /// <summary>
        /// A UI object with a RectTransform under the given parent
        /// </summary>
        private static GameObject Child(string name, GameObject parent)
        {
            var child = new GameObject(name);
            // The RectTransform lets Build cast the canvas's transform and lets
            // Image.rectTransform cast its own.
            child.AddComponent<RectTransform>();
            // With a null parent the object stays at the root.
            child.transform.parent = parent?.transform;
            return child;
        }
    }
}
