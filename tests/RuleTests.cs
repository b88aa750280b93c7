/*
 * Checks the limits and branches behind the jobs: wrapping and clamping of the orbit, NaN input,
 * the pinch threshold, touch scaling, FPS colours, ignored or out-of-range clicks, music
 * conditions and reopening a fading label. Each test drives the scene with the same Start, Do and
 * Load helpers, at 1/60 s a frame unless Engine.RunFrame is given its own time.
 */
using System;
using PropertyViewer.MasterPlan;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using static PropertyViewer.Tests.Scene;

namespace PropertyViewer.Tests
{
    /// <summary>
    /// The rules and branches that the jobs rest on.
    /// </summary>
    public class RuleTests
    {
        [Fact]
        public void YawWrapsPast360PitchAndDistanceAreClamped()
        {
            // 240 frames at -1 turn the yaw up by 400 degrees, which wraps to 40.
            Start("axis Horizontal -1", "run 240");
            Assert.Equal(40f, OrbitalCamera.eulerAngles.y, 1);
            // One second of full Vertical would add 100 degrees to the pitch of 30, but the pitch
            // stops at 90; the opposite second stops it at 5.
            Do("axis Horizontal 0", "axis Vertical 1", "run 60");
            Assert.Equal(90f, OrbitalCamera.eulerAngles.x, 1);
            Do("axis Vertical -1", "run 60");
            Assert.Equal(5f, OrbitalCamera.eulerAngles.x, 1);
            // A full scroll step is clamped to a distance of 20, and the opposite step to 10.
            Do("axis Vertical 0", "axis Mouse ScrollWheel 1", "run 1", "axis Mouse ScrollWheel 0", "run 15");
            Assert.Equal(20f, Distance, 2);
            Do("axis Mouse ScrollWheel -1", "run 1", "axis Mouse ScrollWheel 0", "run 15");
            Assert.Equal(10f, Distance, 2);
        }

        [Fact]
        public void NaNInputLeavesCameraAndPivotWhereTheyAre()
        {
            Start("axis Horizontal NaN", "run 1");
            // The starting pose at pitch 30 and distance 15: 15 * sin 30 = 7.5 up and 15 * cos 30
            // = 12.99 back.
            Near(new Vector3(0f, 7.5f, -12.99f), OrbitalCamera.position);
            // The Horizontal axis is still NaN, so the pan also receives NaN and must leave the
            // pivot at the origin.
            Do("key LeftShift down", "run 1");
            Near(new Vector3(0f, 0f, 0f), Pivot.position);
        }

        [Fact]
        public void PinchOfAtMostAHundredthPansAboveItZooms()
        {
            // The fingers move 8 and 12 px, opening their gap by only 4 px; this counts as a pan
            // and leaves the distance at 15.
            Start("touch 100 100 8 0 300 100 12 0", "run 1");
            Assert.True(Pivot.position.x < -1f);
            Assert.Equal(15f, Distance, 2);
            var pivot = Pivot.position;
            // A 6 px opening is enough to zoom, and the pivot stays where the pan left it.
            Do("touch 100 100 7 0 300 100 13 0", "run 1", "touch", "run 15");
            Near(pivot, Pivot.position);
            Assert.True(Distance < 14.9f);
        }

        [Fact]
        public void TouchIsScaledByDpiClampedAndNaNTakenAsZero()
        {
            // At 528 dpi a 20 px move reads as 0.5.
            Start("touch 100 100 20 0", "dpi 528");
            Assert.Equal(0.5f, TouchInput.OneFingerTouch().x, 4);
            // A 1000 px move is clamped to 10.
            Do("touch 100 100 1000 0");
            Assert.Equal(10f, TouchInput.OneFingerTouch().x, 4);
            // A very wide pinch is clamped to 1.
            Do("touch 0 0 -1000 0 3000 0 1000 0");
            Assert.Equal(1f, TouchInput.Pinch(), 4);
            // Two default touches read as zero for one-finger and multi-finger input.
            Input.SetTouches(new Touch(), new Touch());
            Assert.Equal(0f, TouchInput.OneFingerTouch().x);
            Assert.Equal(0f, TouchInput.MultiFingerTouch().y);
        }

        [Fact]
        public void FpsIsRedBelowTenYellowFromTen()
        {
            Load();
            var text = Object.FindObjectsOfType<FpsText>()[0].GetComponent<Text>();
            for (var i = 0; i < 3; i++)
            {
                Engine.RunFrame(0.2f);
            }

            // Three frames of 0.2 s read as 5.00 FPS, in red.
            Assert.Equal("5.00 FPS", text.text);
            Assert.Equal(Color.red, text.color);
            for (var i = 0; i < 6; i++)
            {
                Engine.RunFrame(0.1f);
            }

            // After six frames of 0.1 s the reading is 10.00, not the 9 / 1.2 = 7.5 of all nine
            // frames, so only recent frames count, and exactly 10 is already yellow.
            Assert.Equal("10.00 FPS", text.text);
            Assert.Equal(Color.yellow, text.color);
        }

        [Fact]
        public void EndZoomDuringTheFlightIsIgnored()
        {
            // An endzoom click 30 frames into the flight is ignored, so 200 frames later the
            // camera is still at the zoom point with input off.
            Start("click poi Zoom", "run 30", "click endzoom", "run 200");
            Near(Marker("Zoom").ZoomPoint.transform.position, OrbitalCamera.position);
            Assert.False(CameraController.Instance.Enabled);
        }

        [Fact]
        public void MarkerTypeOutsideTheEnumThrows()
        {
            Start();
            // 3 is outside the marker type enum, so clicking throws.
            Marker("Model").Type = (PoiTypes)3;
            Assert.Throws<ArgumentOutOfRangeException>(() => Marker("Model").OnClick());
        }

        [Fact]
        public void MusicDoesNotStartWhenDisabledOrWithoutAClip()
        {
            // Each case loads a fresh scene: one with music disabled, one with no background clip.
            Load();
            SoundManager.Instance.DisableBackgroundMusic = true;
            Do("run 1");
            Assert.False(BackgroundMusic.Instance.audio.isPlaying);
            Load();
            SoundManager.Instance.BackgroundClip = null;
            Do("run 1");
            Assert.False(BackgroundMusic.Instance.audio.isPlaying);
        }

        [Fact]
        public void OpeningALabelDuringItsFadeOutKeepsItOpen()
        {
            // Clicking the marker again two frames into the label's fade-out keeps the label open
            // at full alpha.
            Start("click poi Text", "run 13", "click label", "run 2", "click poi Text", "run 20");
            Assert.True(PoiManager.Instance.PoiTextImage.enabled);
            Assert.Equal(1f, PoiManager.Instance.PoiTextImage.color.a);
        }
    }
}
