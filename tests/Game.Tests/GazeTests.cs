/*
 * Drives the gaze layer with tracker input and checks what it changes: the on/off switch and its
 * key, cursor smoothing, the options panel with the head model and position printing, the heatmap
 * and its fade, particles, the no-gaze warning, and the canvases' cameras after a scene load. Each
 * test boots with Start and feeds commands through Do: "gaze" sends tracker points, "point" moves
 * the plain pointer and "wait" advances time. It then reads components, the cursor and
 * Settings.es3. Restart resets the engine but leaves the persistent folder in place, so the tests
 * that call it show what is saved and reapplied.
 */
using System.IO;
using Example;
using Tobii.Gaming;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class GazeTests : GameTest
    {
        /// <summary>
        /// The gaze layer moves the system mouse, so the tests read the cursor that the gaze
        /// produced from the mouse position.
        /// </summary>
        private static Vector2 Cursor => Mouse.current.position.ReadValue();
        /// <summary>
        /// The switch and option buttons show their state only through the sprite they carry, so
        /// the sprite name stands for on, off or open.
        /// </summary>
        private static string Icon(string button) => Find<Image>(button).sprite.name;
        /// <summary>
        /// activeInHierarchy is false when the object or any of its parents is inactive, so this
        /// tells whether the object is actually showing.
        /// </summary>
        private static bool Shown(string path) => Find<Transform>(path).gameObject.activeInHierarchy;
        private static bool Printing => Find<Tobii.Gaming.Examples.GazePointData.PrintGazePosition>("PrintGazePosition").printGazePositionEnable;
        /// <summary>
        /// Reads the raw saved text, so the Contains checks below rely on the "key": value layout
        /// with one space after the colon.
        /// </summary>
        private string Settings => File.ReadAllText(Path.Combine(Persistent, "Settings.es3"));

        /// <summary>
        /// Resets the engine and boots again with the persistent folder left in place, which lets a
        /// test check that a saved setting comes back.
        /// </summary>
        private void Restart()
        {
            Engine.Reset();
            Start();
        }

        [Fact]
        public void TheSwitchAndItsKeyTurnTrackingAndGazeMovesTheCursorSmoothed()
        {
            Start();
            Assert.Equal("GazeOff", Icon("SwitchButton"));
            // The second point leaves the cursor at 121, short of 200: the filter blends each
            // point into the last position instead of jumping to it.
            Do("click SwitchButton", "gaze 100 100", "gaze 200 200");
            Assert.Equal("GazeOn", Icon("SwitchButton"));
            Assert.Equal(121f, Cursor.x, 3);
            Assert.Equal(121f, Cursor.y, 3);

            // A stale point leaves the cursor alone; once off, fresh points do too.
            Do("wait 1", "point 5 5", "wait 0.1");
            Assert.Equal(new Vector2(5, 5), Cursor);
            // F5 turns tracking off just as the switch does, and the icon goes back to GazeOff.
            Do("key F5", "gaze 300 300");
            Assert.Equal("GazeOff", Icon("SwitchButton"));
            Assert.Equal(new Vector2(5, 5), Cursor);
        }

        [Fact]
        public void OptionsShowTheHeadModelAndPrintingAndAChosenSmoothingIsKept()
        {
            Start();
            Assert.False(Shown("GazeOptionPanel") || Shown("HeadPoseModel"));
            Do("click OptionButton", "gaze 640 480");
            Assert.Equal("OptionOpen", Icon("OptionButton"));
            Assert.True(Shown("GazeOptionPanel") && Shown("HeadPoseModel"));
            Assert.True(Find<TobiiGazePointer.HeadPoseController>("HeadPoseController").headPoseEnable);
            Assert.True(Printing);

            // Choosing a smoothing level saves its index at once, before the panel closes; closing
            // the panel hides it and the model and stops printing.
            Do("click Smoothing4Button", "click OptionButton");
            Assert.Contains("\"filterSmoothingIndex\": 4", Settings);
            Assert.False(Shown("GazeOptionPanel") || Shown("HeadPoseModel"));
            Assert.False(Printing);

            // After the restart the saved index 4 is outlined and the default 2 is not. The same
            // 100 then 200 sequence now reaches only 105 instead of 121, so the higher level holds
            // the cursor back more.
            Restart();
            Assert.True(Find<Outline>("Smoothing4Button").enabled);
            Assert.False(Find<Outline>("Smoothing2Button").enabled);
            Do("click SwitchButton", "gaze 100 100", "gaze 200 200");
            Assert.Equal(105f, Cursor.x, 3);
        }

        [Fact]
        public void HeatGathersUnderThePointerThroughTheGradientAndFadesAwayOnceOff()
        {
            Start();
            var heatmap = Find<TobiiGazePointer.HeatmapDrawer>("HeatmapDrawer");
            var texture = (Texture2D)Find<RawImage>("HeatmapImage").texture;
            // The pointer at the screen centre maps to texel 128,128. After 0.05 s of heat its
            // alpha is about 0.3, with less two texels away and none five texels away.
            Do("point 960 540", "toggle HeatmapToggle on", "wait 0.05");
            Assert.Contains("\"isHeatmap\": true", Settings);
            var centre = texture.GetPixel(128, 128);
            Assert.InRange(centre.a, 0.29f, 0.3f);
            // Each texel's colour comes from the gradient at its alpha, and at this alpha green is
            // above blue and blue is above zero.
            var colour = heatmap.gradient.Evaluate(centre.a);
            Assert.Equal((colour.r, colour.g, colour.b), (centre.r, centre.g, centre.b));
            Assert.True(centre.g > centre.b && centre.b > 0);
            Assert.InRange(texture.GetPixel(130, 128).a, 0.01f, centre.a - 0.01f);
            Assert.Equal(0f, texture.GetPixel(133, 128).a);

            // A faster fade lets 0.2 s clear all the heat. Turning the toggle off starts the fade
            // at once, so the centre is already dimmer in the same step.
            heatmap.fadeSpeed = 9f;
            Do("toggle HeatmapToggle off");
            Assert.Contains("\"isHeatmap\": false", Settings);
            Assert.True(texture.GetPixel(128, 128).a < centre.a);
            Do("wait 0.2");
            // Once every texel reaches zero, the drawer logs this line and hides the image.
            Assert.Contains("Heatmap completely faded out!", Output.ToString());
            Assert.Equal(0f, texture.GetPixel(128, 128).a);
            Assert.False(Shown("HeatmapImage"));
        }

        [Fact]
        public void HeatDrawnAfterAllHeatFadedShowsWhileTheToggleStaysOn()
        {
            Start();
            Find<TobiiGazePointer.HeatmapDrawer>("HeatmapDrawer").fadeSpeed = 9f;
            // The pointer leaves the screen, so no new heat is added while the first heat fades
            // out completely.
            Do("point 960 540", "toggle HeatmapToggle on", "point -10 -10", "wait 0.2");
            Assert.Contains("Heatmap completely faded out!", Output.ToString());
            // Heat drawn again while the toggle is still on brings the image back, even though the
            // full fade hid it.
            Do("point 960 540");
            Assert.True(Shown("HeatmapImage"));
        }

        [Fact]
        public void ParticleAndWarningTogglesSwitchTheirDisplaysAndAreRestored()
        {
            Start();
            Assert.False(Shown("ParticleSystem") || Shown("ParticleImage") || Shown("NoGazeTrackedIndicator"));
            // Plain pointer moves are not gaze points, so with the warning on, the no-gaze text
            // stays shown.
            Do("toggle ParticleToggle on", "toggle WarningToggle on", "point 300 200", "wait 0.1");
            Assert.True(Shown("ParticleSystem") && Shown("ParticleImage"));
            // The particle system sits at the pointer's screen coordinates, within 0.01.
            Assert.True(Vector2.Distance(new Vector2(300, 200), Find<Transform>("ParticleSystem").position) < 0.01f);
            Assert.NotNull(Text("NoGazeText"));

            // Both toggles were saved as on and are reapplied at the next start, so their displays
            // show without any input.
            Restart();
            Assert.True(Find<Toggle>("ParticleToggle").isOn && Find<Toggle>("WarningToggle").isOn);
            Assert.True(Shown("ParticleSystem") && Shown("NoGazeTrackedIndicator"));
            Do("toggle ParticleToggle off", "toggle WarningToggle off");
            Assert.False(Shown("ParticleSystem") || Shown("NoGazeTrackedIndicator"));
            Assert.Contains("\"isParticle\": false", Settings);
        }

        [Fact]
        public void TheNoGazeIndicatorShowsWhileNoGazePointIsRecent()
        {
            Start();
            Do("toggle WarningToggle on");
            // Nothing has been tracked yet, so the warning shows as soon as it is turned on.
            Assert.NotNull(Text("NoGazeText"));
            Do("gaze 10 10");
            Assert.Null(Text("NoGazeText"));
            // After one second without a gaze point, the last one is no longer recent, so the text
            // returns.
            Do("wait 1");
            Assert.NotNull(Text("NoGazeText"));
        }

        [Fact]
        public void TheHeadModelTurnsWithTheHeadPoseOnlyWhileEnabled()
        {
            Start();
            var model = Find<Transform>("HeadPoseModel");
            var rest = model.localRotation;
            // The pose is set while the options are closed, so the model keeps its rest rotation.
            TobiiAPI.SetHeadPose(Vector3.zero, Quaternion.Euler(10, 20, 0));
            Do("wait 0.2");
            Assert.Equal(rest, model.localRotation);

            Do("click OptionButton");
            // The tracker streams: a fresh pose every frame, as a recent pose lasts 100 ms.
            for (var i = 0; i < 30; i++)
            {
                TobiiAPI.SetHeadPose(Vector3.zero, Quaternion.Euler(10, 20, 0));
                Engine.Frame();
            }
            // The model does not copy the pose: a pose of 10,20,0 settles near 34,-20,0, and 30
            // frames bring it within 1 degree.
            Assert.True(Quaternion.Angle(model.localRotation, Quaternion.Euler(34, -20, 0)) < 1f);
        }

        [Fact]
        public void BothGazeCanvasesFollowEachNewScenesMainCamera()
        {
            Start();
            var first = Camera.main;
            Assert.Same(first, Find<Canvas>("GazeCanvas").worldCamera);
            Assert.Same(first, Find<Canvas>("HeatmapCanvas").worldCamera);
            // Loading another scene brings a new main camera, and both canvases are expected to
            // switch to it.
            UnityEngine.SceneManagement.SceneManager.LoadScene("TitleScene");
            Do("wait 0.1");
            Assert.NotSame(first, Camera.main);
            Assert.Same(Camera.main, Find<Canvas>("GazeCanvas").worldCamera);
            Assert.Same(Camera.main, Find<Canvas>("HeatmapCanvas").worldCamera);
        }
    }
}
