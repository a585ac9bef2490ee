using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The gaze overlay that lives across scenes: pointer switch and options, heatmap, particles, warning,
    /// head pose model and the gaze sliders that SettingMenu looks up by name. Its two canvases render
    /// through each scene's main camera (SetMainCamToCanvas, HeatmapDrawer bind them).
    /// </summary>
    public static class Gaze
    {
        /// <summary>
        /// One root holds both the gaze canvas and the heatmap canvas, so a single
        /// DontDestroyOnLoad keeps both.
        /// </summary>
        public static GameObject Overlay()
        {
            var overlay = Build.Go("GazeOverlay");
            var canvas = Build.Canvas("GazeCanvas", overlay.transform);
            // A ScreenSpaceCamera canvas needs a camera. SetMainCamToCanvas gives it each scene's
            // main camera.
            canvas.renderMode = RenderMode.ScreenSpaceCamera;
            canvas.gameObject.AddComponent<TobiiGazePointer.SetMainCamToCanvas>();
            var root = canvas.transform;

            // Each icon pair and each button's first icon as the inspector gives them: tracking off, options hidden.
            var pointer = Build.Go("TobiiGazePointer", root, typeof(AudioSource)).AddComponent<TobiiGazePointer.TobiiGazePointer>();
            Build.Set(pointer, "switchIcons", Icons("GazeOff", "GazeOn"));
            Build.Set(pointer, "optionIcons", Icons("OptionClosed", "OptionOpen"));
            // IconButton reads switchIcons back from the pointer, so the icon array must be set
            // first.
            Build.Set(pointer, "switchButton", IconButton("SwitchButton", pointer, "switchIcons"));
            Build.Set(pointer, "optionButton", IconButton("OptionButton", pointer, "optionIcons"));
            var optionPanel = Build.Go("GazeOptionPanel", pointer.transform, typeof(CanvasGroup)).AddComponent<Panels.Panel>();
            Build.Set(pointer, "gazeOptionPanel", optionPanel);
            // One button per entry of filterSmoothingFactors: adding a factor adds a button.
            var smoothing = new Button[pointer.filterSmoothingFactors.Length];
            for (var i = 0; i < smoothing.Length; i++)
            {
                // The label uses the invariant culture, so 0.5 reads "0.50" and never "0,50",
                // whatever the system locale.
                smoothing[i] = Build.Button($"Smoothing{i}Button", optionPanel.transform, pointer.OnButtonClicked,
                    pointer.filterSmoothingFactors[i].ToString("0.00", System.Globalization.CultureInfo.InvariantCulture));
                smoothing[i].gameObject.AddComponent<Outline>();
            }
            Build.Set(pointer, "smoothingButtons", smoothing);
            // Three clips in the order Close, Open, Switch.
            Build.Set(pointer, "audioClips", new[] { new AudioClip { name = "Close" }, new AudioClip { name = "Open" }, new AudioClip { name = "Switch" } });
            var headPose = Build.Go("HeadPoseController", root).AddComponent<TobiiGazePointer.HeadPoseController>();
            // The model rests where a straight head pose turns it: tilted by initRotateX.
            var model = Build.Go("HeadPoseModel", headPose.transform);
            model.transform.localRotation = Quaternion.Euler(headPose.initRotateX, 0f, 0f);
            // Rotation and position both drive the same model transform.
            Build.Set(headPose, "headRotation", model.transform);
            Build.Set(headPose, "headPosition", model.transform);
            Build.Set(pointer, "headPoseController", headPose);
            Build.Set(pointer, "headPoseModel", model);
            var print = Build.Add<Tobii.Gaming.Examples.GazePointData.PrintGazePosition>("PrintGazePosition", root);
            print.gazeText = Build.Text("GazePositionText", print.transform);
            Build.Set(pointer, "printGazePosition", print);
            pointer.key = Key.F5;

            var heatmapCanvas = Build.Canvas("HeatmapCanvas", overlay.transform);
            // This canvas gets no SetMainCamToCanvas. HeatmapDrawer binds its camera.
            heatmapCanvas.renderMode = RenderMode.ScreenSpaceCamera;
            var heatmap = Stretch(Build.Go("HeatmapDrawer", heatmapCanvas.transform)).AddComponent<TobiiGazePointer.HeatmapDrawer>();
            var heatmapToggle = Build.Add<Toggle>("HeatmapToggle", heatmap.transform);
            heatmapToggle.onValueChanged.AddListener(heatmap.OnIsHeatmapValueChanged);
            Build.Set(heatmap, "heatmapImage", Stretch(Build.Go("HeatmapImage", heatmap.transform)).AddComponent<RawImage>());
            Build.Set(heatmap, "heatmapToggle", heatmapToggle);
            heatmap.gradient = new Gradient();
            // 0 maps to blue, 0.5 to green and 1 to red, fully opaque throughout. For example,
            // 0.25 blends halfway from blue to green.
            heatmap.gradient.SetKeys(new[] { new GradientColorKey(Color.blue, 0f), new GradientColorKey(Color.green, 0.5f), new GradientColorKey(Color.red, 1f) },
                new[] { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) });

            // The particles and their image start hidden, as the toggle (off) shows them.
            var particles = Stretch(Build.Go("ParticleDrawer", root)).AddComponent<TobiiGazePointer.ParticleDrawer>();
            var particleToggle = Build.Add<Toggle>("ParticleToggle", particles.transform);
            particleToggle.onValueChanged.AddListener(particles.OnIsParticleValueChanged);
            var particleImage = Stretch(Build.Go("ParticleImage", particles.transform)).AddComponent<RawImage>();
            var particleSystem = Build.Add<ParticleSystem>("ParticleSystem", particles.transform);
            particleImage.gameObject.SetActive(false);
            particleSystem.gameObject.SetActive(false);
            Build.Set(particles, "particleToggle", particleToggle);
            Build.Set(particles, "particleSys", particleSystem.transform);
            Build.Set(particles, "particleCamera", Build.Add<Camera>("ParticleCamera", particles.transform));
            Build.Set(particles, "particleImageRect", particleImage.rectTransform);
            Build.Set(particles, "particleImage", particleImage);
            // The particle drawer is given the gaze canvas, not the heatmap canvas.
            Build.Set(particles, "canvas", canvas);

            var warning = Build.Go("WarningSwitcher", root).AddComponent<TobiiGazePointer.WarningSwitcher>();
            var warningToggle = Build.Add<Toggle>("WarningToggle", warning.transform);
            warningToggle.onValueChanged.AddListener(warning.OnIsWarningValueChanged);
            var indicator = Build.Go("NoGazeTrackedIndicator", warning.transform);
            // The no-gaze indicator starts inactive.
            indicator.SetActive(false);
            Build.Set(warning, "warningToggle", warningToggle);
            Build.Set(warning, "noGazeTrackedIndicator", indicator);
            var noGaze = indicator.AddComponent<Tobii.Gaming.Examples.GazePointData.ShowNoGazeDetection>();
            noGaze.Indicator = Build.Go("NoGazeIcon", indicator.transform);
            Build.Text("NoGazeText", noGaze.Indicator.transform, "視線が検出されていません / No gaze detected");

            // The sliders are bare objects that SettingMenu finds by name, so these names must
            // stay as they are.
            Build.Go("CircleSlider", root);
            Build.Go("BarSlider", root);
            return overlay;
        }

        private static Sprite[] Icons(string off, string on) => new[] { new Sprite { name = off }, new Sprite { name = on } };

        private static Button IconButton(string name, TobiiGazePointer.TobiiGazePointer pointer, string icons)
        {
            var button = Build.Button(name, pointer.transform, pointer.OnButtonClicked);
            // Index 0 is the first icon of the pair (GazeOff, OptionClosed), the state the button
            // starts in.
            button.GetComponent<Image>().sprite = Build.Get<Sprite[]>(pointer, icons)[0];
            return button;
        }

        /// <summary>Anchors the object's rect to its parent's edges (the whole screen under a root canvas).</summary>
        private static GameObject Stretch(GameObject go)
        {
            // The cast throws InvalidCastException if the object has a plain Transform rather than
            // a RectTransform.
            var rect = (RectTransform)go.transform;
            (rect.anchorMin, rect.anchorMax, rect.sizeDelta) = (Vector2.zero, Vector2.one, Vector2.zero);
            return go;
        }
    }
}
