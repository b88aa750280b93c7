/*
 * Drives the viewer through scripted input and checks one user-facing job per test: each test
 * builds and starts a scene with Start, feeds more commands with Do, then asserts on cameras,
 * markers, UI and sound. The debug text expects a frame time of 1/60 s and the FPS text expects
 * 60.00, so "run 60" is one second and most expected numbers are a speed times a frame count. The
 * orbit begins at yaw 0, pitch 30 and distance 15 around a pivot at the origin.
 */
using PropertyViewer.MasterPlan;
using PropertyViewer.Tween;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using static PropertyViewer.Tests.Scene;

namespace PropertyViewer.Tests
{
    /// <summary>
    /// One test for each job of shared/JOBS.md.
    /// </summary>
    public class JobTests
    {
        [Fact]
        public void J01_OrbitTurnsAHundredDegreesASecondFacingThePivot()
        {
            // Full Horizontal for 60 frames turns the yaw 100 degrees downward from 0, which reads
            // back wrapped as 360 - 100 = 260.
            Start("axis Horizontal 1", "run 60");
            Assert.Equal(260f, OrbitalCamera.eulerAngles.y, 1);
            Do("axis Horizontal 0", "axis Vertical 1", "run 30");
            // 30 frames of full Vertical add 100 * 0.5 = 50 degrees to the starting pitch of 30,
            // giving 80.
            Assert.Equal(80f, OrbitalCamera.eulerAngles.x, 1);
            Assert.Equal(15f, Distance, 2);
            // The pivot lying 15 units along the camera's forward shows the camera still looks
            // straight at it after orbiting.
            Near(Pivot.position, OrbitalCamera.position + (OrbitalCamera.forward * 15f));
        }

        [Fact]
        public void J02_ZoomEasesOverTwoTenthsOfASecondOrJumps()
        {
            // After one frame the ease toward the new distance has only begun, so the distance is
            // above 15 but not yet at its target.
            Start("axis Mouse ScrollWheel 0.05", "run 1", "axis Mouse ScrollWheel 0");
            Assert.InRange(Distance, 15.1f, 16f);
            Do("run 15");
            // After 16 frames in all, about 0.27 s and so past the 0.2 s ease, the distance sits
            // at its target, 15 + 4.17 = 19.17.
            Assert.Equal(15f + (0.25f * 100f / 60f * 10f), Distance, 2);
            // With smoothing off, the opposite scroll applies the whole step in its own frame,
            // taking 19.17 straight back to 15.
            CameraController.Instance.OrbitalSmoothScrolling = false;
            Do("axis Mouse ScrollWheel -0.05", "run 1");
            Assert.Equal(15f, Distance, 2);
        }

        [Fact]
        public void J03_PanMovesThePivotWithinTheBoundsKeepingItsHeight()
        {
            Start();
            Pivot.position = new Vector3(0f, 2f, 0f);
            // One second of panning with Shift held is expected to end at the corner (10, 2, 10),
            // with the height of 2 set above left alone.
            Do("key LeftShift down", "axis Horizontal 1", "axis Vertical 1", "run 60");
            Near(new Vector3(10f, 2f, 10f), Pivot.position);
            // A yaw still at 0 shows that the axes pan instead of orbiting while Shift is down.
            Assert.Equal(0f, OrbitalCamera.eulerAngles.y, 2);
        }

        [Fact]
        public void J04_OneFingerOrbitsPinchZoomsTwoFingersPan()
        {
            Start("touch 100 100 20 0", "run 1");
            // A single finger dragged 20 px for one frame gives the same turn as one frame of full
            // Horizontal, 100 / 60 degrees.
            Assert.Equal(100f / 60f, OrbitalCamera.eulerAngles.y, 2);
            // The fingers move apart by 100 px in all, which zooms in; the empty touch ends the
            // pinch and 15 frames let the ease finish at 15 - 3.33 = 11.67.
            Do("touch 100 100 -50 0 300 100 50 0", "run 1", "touch", "run 15");
            Assert.Equal(15f - (0.2f * 100f / 60f * 10f), Distance, 2);
            Do("touch 100 100 10 0 300 100 10 0", "run 1");
            // Two fingers moving the same way pan, shifting the pivot to negative x.
            Assert.True(Pivot.position.x < -1f);
            var x = Pivot.position.x;
            // A third finger still pans, moving the pivot at least one more unit.
            Do("touch 100 100 10 0 300 100 10 0 500 100 10 0", "run 1");
            Assert.True(Pivot.position.x < x - 1f);
        }

        [Fact]
        public void J05_AutoRotateTurnsTenDegreesASecondUntilInputOrAClick()
        {
            // 60 frames at 10 degrees a second give a yaw of 350.
            Start("click autorotate", "run 60");
            Assert.Equal(350f, OrbitalCamera.eulerAngles.y, 1);
            // Even a tenth of Vertical input turns auto-rotate off.
            Do("axis Vertical 0.1", "run 1");
            Assert.False(CameraController.Instance.OrbitalAutoRotate);
            // Clicking a marker turns auto-rotate off; the next step checks the same for clicking
            // the label.
            Do("axis Vertical 0", "click autorotate", "click poi Model");
            Assert.False(CameraController.Instance.OrbitalAutoRotate);
            Do("click autorotate", "click label");
            Assert.False(CameraController.Instance.OrbitalAutoRotate);
        }

        [Fact]
        public void J06_EscapeQuitsEvenWhileInputIsDisabled()
        {
            Start();
            CameraController.Instance.Enabled = false;
            // Do is expected to return false here, while the quit request still goes through
            // although camera input is disabled.
            Assert.False(Do("key Escape down", "run 1"));
            Assert.True(Application.QuitRequested);
        }

        [Fact]
        public void J07_DebugTextShowsThisFramesInput()
        {
            Start();
            EventSystem.current.PointerOverUi = true;
            Do("axis Horizontal 0.5", "run 1");
            // The expected layout: the three axis values, then s as one frame of the
            // 100-degree-a-second speed, d as the frame time, and the pointer-over-UI flag set
            // above.
            var expected = string.Format("x:{0}\ny:{1}\nz:{2}\ns:{3}\nd:{4}\n{5}", 0.5f, 0f, 0f, 1f / 60f * 100f, 1f / 60f, true);
            Assert.Equal(expected, CameraController.Instance.DebugText.text);
        }

        [Fact]
        public void J08_FpsTextShowsTheMeanFrameRateInGreen()
        {
            // 31 frames at 1/60 s are expected to read 60.00, in green.
            Start("run 31");
            var text = Object.FindObjectsOfType<FpsText>()[0].GetComponent<Text>();
            Assert.Equal("60.00 FPS", text.text);
            Assert.Equal(Color.green, text.color);
        }

        [Fact]
        public void J09_HelpPanelFadesInAndOutOrIsSimplyShown()
        {
            // The fade-in is finished within 31 frames, roughly half a second, leaving the panel
            // active and opaque.
            Start("click help", "run 31");
            var help = GuiManager.Instance.HelpPanel;
            Assert.True(help.gameObject.activeSelf);
            Assert.Equal(1f, help.alpha);
            Do("click help", "run 15");
            // Halfway through the fade-out the alpha is partly faded; after 16 more frames the
            // panel is deactivated.
            Assert.InRange(help.alpha, 0.1f, 0.9f);
            Do("run 16");
            Assert.False(help.gameObject.activeSelf);
            // Without the TweenObject each help click just shows or hides the panel in the same
            // call, with no frames run.
            Object.Destroy(help.GetComponent<TweenObject>());
            Do("click help");
            Assert.True(help.gameObject.activeSelf);
            Do("click help");
            Assert.False(help.gameObject.activeSelf);
        }

        [Fact]
        public void J10_MainUiFadesOutClosingTheHelpPanelAndBackIn()
        {
            // Hiding the main UI closes an open help panel as well, and after its fade both are
            // inactive.
            Start("click help", "run 31", "click hideui", "run 31");
            Assert.False(GuiManager.Instance.HelpPanelVisible);
            Assert.False(GuiManager.Instance.HelpPanel.gameObject.activeSelf);
            Assert.False(GuiManager.Instance.MainUi.gameObject.activeSelf);
            // Showing the UI again reactivates it and fades it back to full alpha.
            Do("click showui", "run 31");
            Assert.True(GuiManager.Instance.MainUi.gameObject.activeSelf);
            Assert.Equal(1f, GuiManager.Instance.MainUi.alpha);
        }

        [Fact]
        public void J11_LoadBuildsTheLevelAnewWhileTheMusicPlaysOn()
        {
            Start();
            var music = BackgroundMusic.Instance;
            var poiManager = PoiManager.Instance;
            Do("click load", "run 1");
            // The overloaded == counts a destroyed object as null, so the old PoiManager reads as
            // null here even though the reference is still held.
            Assert.True(poiManager == null);
            Assert.NotNull(PoiManager.Instance);
            // The music object survives the load, and a PlayCount of 1 shows its clip was not
            // started again.
            Assert.Same(music, BackgroundMusic.Instance);
            Assert.Equal(1, music.audio.PlayCount);
            Assert.True(music.audio.isPlaying);
        }

        [Fact]
        public void J12_TogglePoiHidesEveryMarkerAndClosesTheLabel()
        {
            // The Text marker's label is opened first so that the toggle can be seen to close it.
            Start("click poi Text", "run 1", "click togglepoi");
            Assert.All(Object.FindObjectsOfType<PoiObject>(), p => Assert.False(p.Canvas.enabled));
            Assert.False(PoiManager.Instance.PoiTextImage.enabled);
            Do("click togglepoi");
            Assert.All(Object.FindObjectsOfType<PoiObject>(), p => Assert.True(p.Canvas.enabled));
        }

        [Fact]
        public void J13_TextMarkerOpensItsLabelFlippingIn()
        {
            Start("click autorotate", "click poi Text");
            var label = PoiManager.Instance.PoiTextImage;
            Assert.Equal(1, Clicks);
            Assert.False(CameraController.Instance.OrbitalAutoRotate);
            // Opening the label hides its own marker and shows that marker's sprite on the label.
            Assert.False(Marker("Text").Canvas.enabled);
            Assert.True(label.enabled);
            Assert.Same(Marker("Text").TextSprite, label.sprite);
            // The label starts edge-on at 90 degrees, is partway after 6 frames and flat after 13.
            Assert.Equal(90f, label.transform.eulerAngles.x, 2);
            Do("run 6");
            Assert.InRange(label.transform.eulerAngles.x, 1f, 89f);
            Do("run 7");
            Assert.Equal(0f, label.transform.eulerAngles.x, 2);
            // Selecting another marker shows the first marker again and hides the new one.
            PoiManager.Instance.SelectPoi(Marker("Model"));
            Assert.True(Marker("Text").Canvas.enabled);
            Assert.False(Marker("Model").Canvas.enabled);
        }

        [Fact]
        public void J14_LabelFollowsItsMarker()
        {
            Start("click poi Text", "axis Horizontal 1", "run 10");
            // The label's anchored position is the marker's viewport point scaled to 1920 x 1080,
            // recomputed after 10 frames of orbit.
            var viewport = CameraController.Instance.OrbitalCamera.WorldToViewportPoint(Marker("Text").transform.position);
            var position = PoiManager.Instance.PoiTextImage.rectTransform.anchoredPosition;
            Assert.Equal(viewport.x * 1920f, position.x, 2);
            Assert.Equal(viewport.y * 1080f, position.y, 2);
            // The x range confirms the marker is still on screen after the orbit.
            Assert.InRange(position.x, 1f, 1919f);
        }

        [Fact]
        public void J15_ClickingTheLabelFadesItOutAndTheMarkerIn()
        {
            // 13 frames finish the flip; 3 frames after the label is clicked, the label is fading
            // out while the marker fades in.
            Start("click poi Text", "run 13", "click label", "run 3");
            var label = PoiManager.Instance.PoiTextImage;
            Assert.InRange(label.color.a, 0.1f, 0.9f);
            Assert.InRange(Marker("Text").Image.color.a, 0.1f, 0.9f);
            Do("run 5");
            Assert.False(label.enabled);
            // Once hidden, the label keeps full alpha again and the marker is fully shown.
            Assert.Equal(1f, label.color.a);
            Assert.True(Marker("Text").Canvas.enabled);
            Assert.Equal(1f, Marker("Text").Image.color.a);
        }

        [Fact]
        public void J16_CloseUpFliesToTheZoomPointAndBack()
        {
            Start();
            var start = OrbitalCamera.position;
            var startForward = OrbitalCamera.forward;
            var zoomPoint = Marker("Zoom").ZoomPoint;
            var closeUp = PoiManager.Instance.ZoomImageTween;
            // After one second of flight, input is off, every marker and the main UI are hidden,
            // and the close-up image is still transparent.
            Do("click poi Zoom", "run 60");
            Assert.False(CameraController.Instance.Enabled);
            Assert.All(Object.FindObjectsOfType<PoiObject>(), p => Assert.False(p.Canvas.enabled));
            Assert.False(GuiManager.Instance.MainUi.gameObject.activeSelf);
            Assert.Equal(0f, closeUp.GetComponent<CanvasGroup>().alpha);
            // By frame 122 the camera sits at the zoom point and the close-up shows that point's
            // texture at full alpha.
            Do("run 62");
            Near(zoomPoint.transform.position, OrbitalCamera.position);
            Assert.Equal(1f, closeUp.GetComponent<CanvasGroup>().alpha);
            Assert.Same(zoomPoint.ZoomImage, PoiManager.Instance.ZoomImage.texture);
            // 28 frames after ending the close-up, the image is partly faded while the camera has
            // not yet left the zoom point.
            Do("click endzoom", "run 28");
            Assert.InRange(closeUp.GetComponent<CanvasGroup>().alpha, 0.01f, 0.5f);
            Near(zoomPoint.transform.position, OrbitalCamera.position);
            Do("run 62");
            // Halfway back, the camera is between 5 and 15 units from the zoom point.
            Assert.InRange((OrbitalCamera.position - zoomPoint.transform.position).magnitude, 5f, 15f);
            Do("run 62");
            Assert.False(closeUp.gameObject.activeSelf);
            // The flight ends at the starting position and facing, with input and markers restored
            // and the close-up inactive.
            Near(start, OrbitalCamera.position);
            Near(startForward, OrbitalCamera.forward);
            Assert.True(CameraController.Instance.Enabled);
            Assert.All(Object.FindObjectsOfType<PoiObject>(), p => Assert.True(p.Canvas.enabled));
            // The main UI then fades back to full alpha.
            Do("run 31");
            Assert.Equal(1f, GuiManager.Instance.MainUi.alpha);
        }

        [Fact]
        public void J17_ModelMarkerOnlyClicksAndStopsAutoRotate()
        {
            // A Model marker click counts one click and stops auto-rotate, but leaves its marker
            // shown, opens no label and keeps input on.
            Start("click autorotate", "click poi Model", "run 1");
            Assert.Equal(1, Clicks);
            Assert.False(CameraController.Instance.OrbitalAutoRotate);
            Assert.True(Marker("Model").Canvas.enabled);
            Assert.False(PoiManager.Instance.PoiTextImage.enabled);
            Assert.True(CameraController.Instance.Enabled);
        }

        [Fact]
        public void J18_MarkersFaceTheCamera()
        {
            Start("axis Horizontal 1", "axis Vertical 1", "run 20");
            // A marker that follows the vertical rotation matches the camera's angles exactly.
            Near(OrbitalCamera.eulerAngles, Marker("Text").transform.eulerAngles);
            Marker("Model").FollowVerticalRotation = false;
            Do("run 10");
            // With FollowVerticalRotation off the marker still matches the yaw, but its pitch
            // trails the camera's by 16 to 17 degrees.
            Assert.Equal(OrbitalCamera.eulerAngles.y, Marker("Model").transform.eulerAngles.y, 2);
            Assert.InRange(OrbitalCamera.eulerAngles.x - Marker("Model").transform.eulerAngles.x, 16f, 17f);
        }

        [Fact]
        public void J19_MusicLoopsAndEachMarkerClickPlaysTheClickSound()
        {
            // Two marker clicks give a click count of 2, with the click clip loaded on the sound
            // manager's own AudioSource.
            Start("click poi Model", "click poi Text");
            var music = BackgroundMusic.Instance.audio;
            Assert.Same(SoundManager.Instance.BackgroundClip, music.clip);
            Assert.True(music.loop);
            Assert.True(music.isPlaying);
            Assert.Same(SoundManager.Instance.ClickClip, SoundManager.Instance.GetComponent<AudioSource>().clip);
            Assert.Equal(2, Clicks);
        }

        [Fact]
        public void J20_OnlyOrbitalModeLetsInputDriveTheCamera()
        {
            // In Tween mode the axis is ignored, so the yaw stays at 0.
            Start("mode Tween", "axis Horizontal 1", "run 10");
            Assert.Equal(0f, OrbitalCamera.eulerAngles.y, 2);
            Assert.True(OrbitalCamera.gameObject.activeSelf);
            // The orbital camera is deactivated first so that switching to Orbital can be seen to
            // reactivate it.
            OrbitalCamera.gameObject.SetActive(false);
            Do("mode Orbital", "run 10");
            Assert.True(OrbitalCamera.gameObject.activeSelf);
            // 10 frames at 100 degrees a second turn the yaw to 360 - 16.67 = 343.33.
            Assert.Equal(360f - (1000f / 60f), OrbitalCamera.eulerAngles.y, 1);
            var walkCamera = CameraController.Instance.WalkCamera.gameObject;
            // Walk mode swaps the orbital camera for the walk camera, and Orbital swaps them back.
            Do("mode Walk");
            Assert.False(OrbitalCamera.gameObject.activeSelf);
            Assert.True(walkCamera.activeSelf);
            Do("mode Orbital");
            Assert.False(walkCamera.activeSelf);
        }

        [Fact]
        public void J21_GizmosDrawTheBoundsAndEachWalkPointWithAResetPoint()
        {
            Start();
            Pivot.position = new Vector3(0f, 1f, 0f);
            var bounds = new GameObject("Walk Bounds").AddComponent<MeshRenderer>();
            bounds.bounds = new Bounds(new Vector3(2f, 0f, 2f), new Vector3(4f, 3f, 4f));
            var reset = new GameObject("Reset Point").transform;
            reset.position = new Vector3(0f, 3f, 0f);
            CameraController.Instance.WalkCameraPoints = new[]
            {
                new CameraPoint { ResetPoint = reset, CameraBounds = bounds },
                new CameraPoint { CameraBounds = bounds },
            };
            // With two walk points, two cubes are expected: a flat 20 x 20 cube at the pivot's
            // height of 1, and the first point's bounds flattened at its reset point's height of
            // 3. The second point, which has no reset point, adds none.
            Do("gizmos");
            Assert.Equal(2, Gizmos.Drawn.Count);
            // Every drawn cube is yellow and 0.1 high.
            Assert.All(Gizmos.Drawn, cube => Assert.Equal(Color.yellow, cube.Color));
            Near(new Vector3(0f, 1f, 0f), Gizmos.Drawn[0].Center);
            Near(new Vector3(20f, 0.1f, 20f), Gizmos.Drawn[0].Size);
            Near(new Vector3(2f, 3f, 2f), Gizmos.Drawn[1].Center);
            Near(new Vector3(4f, 0.1f, 4f), Gizmos.Drawn[1].Size);
        }

        [Fact]
        public void J22_ADuplicateManagerIsRemoved()
        {
            Start();
            var camera = CameraController.Instance;
            var poi = PoiManager.Instance;
            var gui = GuiManager.Instance;
            var sound = SoundManager.Instance;
            var duplicates = new GameObject("Duplicates");
            // A duplicate manager is removed as soon as it is added, so each of these components
            // compares equal to null.
            var components = new Component[]
            {
                duplicates.AddComponent<CameraController>(),
                duplicates.AddComponent<PoiManager>(),
                duplicates.AddComponent<GuiManager>(),
            };
            var soundObject = new GameObject("Duplicate Sound");
            soundObject.AddComponent<SoundManager>();
            Assert.All(components, c => Assert.True(c == null));
            // A duplicate SoundManager takes its whole GameObject with it.
            Assert.True(soundObject == null);
            // The first instance of each manager stays in place.
            Assert.Same(camera, CameraController.Instance);
            Assert.Same(poi, PoiManager.Instance);
            Assert.Same(gui, GuiManager.Instance);
            Assert.Same(sound, SoundManager.Instance);
        }
    }
}
