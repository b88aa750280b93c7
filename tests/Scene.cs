using System.IO;
using System.Linq;
using PropertyViewer;
using PropertyViewer.Example;
using PropertyViewer.MasterPlan;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The engine's state and the managers' singletons are static.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PropertyViewer.Tests
{
    /// <summary>
    /// Builds the example's scene and drives it with the example's commands.
    /// </summary>
    internal static class Scene
    {
        public static Transform OrbitalCamera => CameraController.Instance.OrbitalCamera.transform;

        public static Transform Pivot => CameraController.Instance.OrbitalPivot;

        public static float Distance => (OrbitalCamera.position - Pivot.position).magnitude;

        /// <summary>
        /// Destroys what an earlier test left, releases the input, forgets a quit and loads the
        /// level.
        /// </summary>
        public static void Load()
        {
            foreach (var gameObject in Object.FindObjectsOfType<GameObject>())
            {
                Object.Destroy(gameObject);
            }

            Input.ResetInputAxes();
            Screen.dpi = 0f;
            Application.QuitRequested = false;
            MasterPlanScene.Load();
        }

        /// <summary>
        /// Loads the level and runs its first frame, then the commands.
        /// </summary>
        public static void Start(params string[] commands)
        {
            Load();
            Do("run 1");
            Do(commands);
        }

        public static bool Do(params string[] commands)
        {
            return commands.All(c => Program.Execute(c, TextWriter.Null));
        }

        public static PoiObject Marker(string name)
        {
            return Object.FindObjectsOfType<PoiObject>().First(p => p.gameObject.name == name);
        }

        public static int Clicks => SoundManager.Instance.GetComponent<AudioSource>().PlayCount;

        public static void Near(Vector3 expected, Vector3 actual)
        {
            Assert.True((expected - actual).magnitude < 0.01f, $"expected ({expected.x}, {expected.y}, {expected.z}), got ({actual.x}, {actual.y}, {actual.z})");
        }
    }
}
