// Stand-in for the Unity engine: the frame loop, input, time, screen and application, with what a
// device and the editor give the host (the example and the tests) to drive them.
namespace UnityEngine
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// What the engine's player loop and editor do, called by the host.
    /// </summary>
    public static class Engine
    {
        /// <summary>
        /// Runs one frame: Start where not yet sent, Update, the coroutines, then LateUpdate, each
        /// for enabled behaviours on active objects.
        /// </summary>
        public static void RunFrame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            foreach (var behaviour in Object.FindObjectsOfType<MonoBehaviour>())
            {
                if (behaviour.enabled && !behaviour.Started)
                {
                    behaviour.Started = true;
                    behaviour.SendMessage("Start");
                }
            }

            Send("Update");
            MonoBehaviour.RunCoroutines();
            Send("LateUpdate");
        }

        /// <summary>
        /// Draws the gizmos as the editor's scene view does; they are recorded in Gizmos.Drawn.
        /// </summary>
        public static void DrawGizmos()
        {
            Gizmos.Drawn.Clear();
            Send("OnDrawGizmos");
        }

        private static void Send(string message)
        {
            foreach (var behaviour in Object.FindObjectsOfType<MonoBehaviour>())
            {
                if (behaviour != null && behaviour.enabled)
                {
                    behaviour.SendMessage(message);
                }
            }
        }
    }

    public enum KeyCode
    {
        Escape,
        LeftShift,
    }

    public struct Touch
    {
        public Vector2 position;
        public Vector2 deltaPosition;
        public float deltaTime;
    }

    /// <summary>
    /// Axes, keys and touches as the host set them last.
    /// </summary>
    public static class Input
    {
        private static readonly Dictionary<string, float> Axes = new Dictionary<string, float>();
        private static readonly HashSet<KeyCode> Keys = new HashSet<KeyCode>();
        private static Touch[] touches = new Touch[0];

        public static bool simulateMouseWithTouches { get; set; }

        public static int touchCount
        {
            get { return touches.Length; }
        }

        public static float GetAxis(string axisName)
        {
            return Axes.TryGetValue(axisName, out var value) ? value : 0f;
        }

        public static bool GetKey(KeyCode key)
        {
            return Keys.Contains(key);
        }

        public static Touch GetTouch(int index)
        {
            return touches[index];
        }

        public static void SetAxis(string axisName, float value)
        {
            Axes[axisName] = value;
        }

        public static void SetKey(KeyCode key, bool down)
        {
            if (down)
            {
                Keys.Add(key);
            }
            else
            {
                Keys.Remove(key);
            }
        }

        public static void SetTouches(params Touch[] held)
        {
            touches = held;
        }

        /// <summary>
        /// Releases every axis, key and touch.
        /// </summary>
        public static void ResetInputAxes()
        {
            Axes.Clear();
            Keys.Clear();
            touches = new Touch[0];
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }

        public static float timeScale { get; set; } = 1f;
    }

    public static class Screen
    {
        /// <summary>
        /// The screen's density; 0 when unknown.
        /// </summary>
        public static float dpi { get; set; }

        public static int sleepTimeout { get; set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Application
    {
        private static readonly Dictionary<string, Action> Levels = new Dictionary<string, Action>();

        public static bool QuitRequested { get; set; }

        public static void Quit()
        {
            QuitRequested = true;
        }

        /// <summary>
        /// Registers the code that builds a level, as the build settings list a scene.
        /// </summary>
        public static void RegisterLevel(string name, Action build)
        {
            Levels[name] = build;
        }

        /// <summary>
        /// Destroys every object not kept by DontDestroyOnLoad, then builds the named level; an
        /// unknown name throws.
        /// </summary>
        public static void LoadLevel(string name)
        {
            var build = Levels[name];
            foreach (var gameObject in GameObject.Scene.ToArray().Where(o => o.transform.parent == null && !o.KeptOnLoad))
            {
                Object.Destroy(gameObject);
            }

            build();
        }
    }

    public static class Gizmos
    {
        /// <summary>
        /// The wire cubes drawn since the host last called Engine.DrawGizmos.
        /// </summary>
        public static readonly List<(Color Color, Vector3 Center, Vector3 Size)> Drawn = new List<(Color, Vector3, Vector3)>();

        public static Color color { get; set; }

        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
            Drawn.Add((color, center, size));
        }
    }
}
