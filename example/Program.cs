/*
 * Drives the built scene from text commands, one per line. Main loads the level, then passes each
 * input line to Execute until input ends or a command returns false. Execute sets the engine's
 * input, screen density or camera mode, runs frames, or hands clicks to Click. Click makes the
 * same calls the scene's buttons make, through the managers' singleton Instance properties. After
 * frames run, PrintState writes what the scripts hold, formatting vectors through Xyz and colours
 * through Rgb.
 */
namespace PropertyViewer.Example
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using PropertyViewer.MasterPlan;
    using UnityEngine;
    using UnityEngine.UI;
    using Object = UnityEngine.Object;

    /// <summary>
    /// The host: loads the master-plan level, then turns each typed command into what a person's
    /// keys, touches and button presses would give, and runs frames.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// The length of a frame in seconds
        /// </summary>
        public const float FrameTime = 1f / 60f;

        public static void Main()
        {
            // With the invariant culture, float.Parse and the F2 formats use '.' as the decimal
            // mark on any machine, so the input and the printed output look the same everywhere.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            MasterPlanScene.Load();
            string line;
            // The loop ends at the end of input or when Execute returns false.
            while ((line = Console.ReadLine()) != null && Execute(line, Console.Out))
            {
            }
        }

        /// <summary>
        /// Carries out one command; false when the program ends
        /// </summary>
        public static bool Execute(string line, TextWriter output)
        {
            // Extra spaces are dropped, so a blank line gives no words and a null command, which
            // is ignored.
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            var command = words.FirstOrDefault();
            // The target is an empty string when the line has only the command.
            var target = words.Length > 1 ? words[1] : string.Empty;
            switch (command)
            {
                case null:
                    return true;
                case "axis" when words.Length > 2:
                    // The axis name is every word between the command and the last word, so it may
                    // contain spaces. For example, "axis Mouse ScrollWheel 0.5" sets "Mouse
                    // ScrollWheel" to 0.5.
                    Input.SetAxis(string.Join(" ", words[1..^1]), float.Parse(words[^1]));
                    return true;
                case "key" when words.Length == 3:
                    // "down" presses the key, and any other third word releases it.
                    Input.SetKey(Enum.Parse<KeyCode>(target), words[2] == "down");
                    return true;
                // Each touch takes four numbers: x, y, dx and dy. "touch 100 200 5 0" holds one
                // touch at (100, 200) that moved (5, 0) this frame, and "touch" alone releases
                // every touch.
                case "touch" when words.Length % 4 == 1:
                    var numbers = words.Skip(1).Select(float.Parse).ToArray();
                    Input.SetTouches(Enumerable.Range(0, numbers.Length / 4).Select(i => new Touch
                    {
                        position = new Vector2(numbers[i * 4], numbers[(i * 4) + 1]),
                        deltaPosition = new Vector2(numbers[(i * 4) + 2], numbers[(i * 4) + 3]),
                        deltaTime = FrameTime,
                    }).ToArray());
                    return true;
                case "dpi" when words.Length == 2:
                    Screen.dpi = float.Parse(target);
                    return true;
                case "run" when words.Length == 2:
                    // A count of zero or less runs no frames but still prints the state. A quit
                    // request stops the run at once, without printing.
                    for (var i = int.Parse(target); i > 0; i--)
                    {
                        Engine.RunFrame(FrameTime);
                        if (Application.QuitRequested)
                        {
                            output.WriteLine("the application asked to quit");
                            return false;
                        }
                    }

                    PrintState(output);
                    return true;
                case "click":
                    // The marker name is optional and is null when missing.
                    return Click(target, words.Length > 2 ? words[2] : null, output);
                case "mode" when words.Length == 2:
                    CameraController.Instance.SetMode(Enum.Parse<CameraMode>(target));
                    return true;
                case "gizmos":
                    Engine.DrawGizmos();
                    // DrawGizmos clears Drawn first, so only this call's cubes are listed.
                    foreach (var cube in Gizmos.Drawn)
                    {
                        output.WriteLine($"wire cube colour {Rgb(cube.Color)} centre {Xyz(cube.Center)} size {Xyz(cube.Size)}");
                    }

                    return true;
                case "quit":
                    return false;
            }

            // Reached when no case matches, including a known command whose word count fails its
            // guard. The program goes on.
            output.WriteLine($"unknown command: {line}");
            return true;
        }

        /// <summary>
        /// Makes the call a button of the scene makes
        /// </summary>
        private static bool Click(string target, string name, TextWriter output)
        {
            switch (target)
            {
                case "poi":
                    // Markers are matched by object name, which the scene sets to "Text", "Zoom"
                    // or "Model".
                    var poi = Object.FindObjectsOfType<PoiObject>().FirstOrDefault(p => p.gameObject.name == name);
                    if (poi == null)
                    {
                        output.WriteLine($"no marker named {name}");
                        return true;
                    }

                    poi.OnClick();
                    break;
                case "label":
                    // Uses the first PoiTextImage found; the scene builds exactly one.
                    Object.FindObjectsOfType<PoiTextImage>()[0].OnClick();
                    break;
                case "endzoom":
                    PoiManager.Instance.EndZoom();
                    break;
                case "help":
                    GuiManager.Instance.ToggleHelpPanel();
                    break;
                case "hideui":
                    GuiManager.Instance.HideMainUi();
                    break;
                case "showui":
                    GuiManager.Instance.ShowMainUi();
                    break;
                case "togglepoi":
                    PoiManager.Instance.TogglePoi();
                    break;
                case "load":
                    GuiManager.Instance.TestLoad();
                    break;
                case "autorotate":
                    CameraController.Instance.EnableOrbitalAutoRotate();
                    break;
                default:
                    output.WriteLine($"unknown click target: {target}");
                    break;
            }

            // Every click target returns true, so a click never ends the program.
            return true;
        }

        /// <summary>
        /// Prints what the scripts hold, numbers to two decimals
        /// </summary>
        private static void PrintState(TextWriter output)
        {
            var controller = CameraController.Instance;
            var camera = controller.OrbitalCamera.transform;
            output.WriteLine($"camera position {Xyz(camera.position)} euler {Xyz(camera.eulerAngles)} active {camera.gameObject.activeSelf} walk camera active {controller.WalkCamera.gameObject.activeSelf}");
            output.WriteLine($"pivot {Xyz(controller.OrbitalPivot.position)} enabled {controller.Enabled} autorotate {controller.OrbitalAutoRotate}");
            // Line breaks are replaced so the debug text stays on one output line.
            output.WriteLine($"debug {controller.DebugText.text.Replace('\n', ' ')}");
            var fps = Object.FindObjectsOfType<FpsText>()[0].GetComponent<Text>();
            output.WriteLine($"fps {fps.text} colour {Rgb(fps.color)}");
            Panel("help", GuiManager.Instance.HelpPanel, output);
            Panel("main ui", GuiManager.Instance.MainUi, output);
            foreach (var poi in Object.FindObjectsOfType<PoiObject>())
            {
                output.WriteLine($"marker {poi.gameObject.name} shown {poi.Canvas.enabled} euler {Xyz(poi.transform.eulerAngles)}");
            }

            var label = PoiManager.Instance.PoiTextImage;
            // A missing sprite prints as an empty name.
            output.WriteLine($"label enabled {label.enabled} sprite {label.sprite?.name} position {label.rectTransform.anchoredPosition.x:F2}, {label.rectTransform.anchoredPosition.y:F2} alpha {label.color.a:F2} rotation x {label.transform.eulerAngles.x:F2}");
            var closeUp = PoiManager.Instance.ZoomImageTween;
            output.WriteLine($"close-up active {closeUp.gameObject.activeSelf} alpha {closeUp.GetComponent<CanvasGroup>().alpha:F2} texture {PoiManager.Instance.ZoomImage.texture?.name}");
            var music = BackgroundMusic.Instance.audio;
            // The click count is how many times Play was called on the SoundManager's AudioSource.
            output.WriteLine($"music clip {music.clip?.name} playing {music.isPlaying} loop {music.loop} clicks {SoundManager.Instance.GetComponent<AudioSource>().PlayCount}");
        }

        /// <summary>
        /// Prints whether a panel is active and its alpha. Together these show whether a fade has
        /// finished.
        /// </summary>
        private static void Panel(string name, CanvasGroup panel, TextWriter output)
        {
            output.WriteLine($"{name} active {panel.gameObject.activeSelf} alpha {panel.alpha:F2}");
        }

        private static string Xyz(Vector3 v)
        {
            return $"({v.x:F2}, {v.y:F2}, {v.z:F2})";
        }

        private static string Rgb(Color c)
        {
            // Only an exact match, alpha included, prints a colour name. Anything else prints r, g
            // and b without alpha. Red at alpha 0.5 prints "(1.00, 0.00, 0.00)".
            return c.Equals(Color.red) ? "red" : c.Equals(Color.yellow) ? "yellow" : c.Equals(Color.green) ? "green" : $"({c.r:F2}, {c.g:F2}, {c.b:F2})";
        }
    }
}
