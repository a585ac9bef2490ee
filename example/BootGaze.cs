using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The gaze overlay that lives across scenes: pointer switch and options, heatmap, particles, warning,
    /// head pose model and the gaze sliders that SettingMenu looks up by name.
    /// </summary>
    public static class Gaze
    {
        public static GameObject Overlay()
        {
            var canvas = Build.Canvas("GazeCanvas");
            canvas.gameObject.AddComponent<TobiiGazePointer.SetMainCamToCanvas>();
            var root = canvas.transform;

            var pointer = Build.Go("TobiiGazePointer", root, typeof(AudioSource)).AddComponent<TobiiGazePointer.TobiiGazePointer>();
            Build.Set(pointer, "switchIcons", new Sprite[2]);
            Build.Set(pointer, "optionIcons", new Sprite[2]);
            Build.Set(pointer, "switchButton", Build.Button("SwitchButton", pointer.transform, pointer.OnButtonClicked));
            Build.Set(pointer, "optionButton", Build.Button("OptionButton", pointer.transform, pointer.OnButtonClicked));
            var optionPanel = Build.Go("GazeOptionPanel", pointer.transform, typeof(CanvasGroup)).AddComponent<Panels.Panel>();
            Build.Set(pointer, "gazeOptionPanel", optionPanel);
            var smoothing = new Button[5];
            for (var i = 0; i < smoothing.Length; i++)
            {
                smoothing[i] = Build.Button($"Smoothing{i}Button", optionPanel.transform, pointer.OnButtonClicked);
                smoothing[i].gameObject.AddComponent<Outline>();
            }
            Build.Set(pointer, "smoothingButtons", smoothing);
            Build.Set(pointer, "audioClips", new AudioClip[3]);
            var headPose = Build.Go("HeadPoseController", root).AddComponent<TobiiGazePointer.HeadPoseController>();
            var model = Build.Go("HeadPoseModel", headPose.transform);
            Build.Set(headPose, "headRotation", model.transform);
            Build.Set(headPose, "headPosition", model.transform);
            Build.Set(pointer, "headPoseController", headPose);
            Build.Set(pointer, "headPoseModel", model);
            Build.Set(pointer, "printGazePosition",
                Build.Go("PrintGazePosition", root).AddComponent<Tobii.Gaming.Examples.GazePointData.PrintGazePosition>());
            pointer.key = Key.F5;

            var heatmap = Build.Go("HeatmapDrawer", root).AddComponent<TobiiGazePointer.HeatmapDrawer>();
            var heatmapToggle = Build.Add<Toggle>("HeatmapToggle", heatmap.transform);
            heatmapToggle.onValueChanged.AddListener(heatmap.OnIsHeatmapValueChanged);
            Build.Set(heatmap, "heatmapImage", Build.Add<RawImage>("HeatmapImage", heatmap.transform));
            Build.Set(heatmap, "heatmapToggle", heatmapToggle);
            heatmap.gradient = new Gradient();

            var particles = Build.Go("ParticleDrawer", root).AddComponent<TobiiGazePointer.ParticleDrawer>();
            var particleToggle = Build.Add<Toggle>("ParticleToggle", particles.transform);
            particleToggle.onValueChanged.AddListener(particles.OnIsParticleValueChanged);
            var particleImage = Build.Add<RawImage>("ParticleImage", particles.transform);
            Build.Set(particles, "particleToggle", particleToggle);
            Build.Set(particles, "particleSys", Build.Add<ParticleSystem>("ParticleSystem", particles.transform).transform);
            Build.Set(particles, "particleCamera", Build.Add<Camera>("ParticleCamera", particles.transform));
            Build.Set(particles, "particleImageRect", particleImage.rectTransform);
            Build.Set(particles, "particleImage", particleImage);
            Build.Set(particles, "canvas", canvas);

            var warning = Build.Go("WarningSwitcher", root).AddComponent<TobiiGazePointer.WarningSwitcher>();
            var warningToggle = Build.Add<Toggle>("WarningToggle", warning.transform);
            warningToggle.onValueChanged.AddListener(warning.OnIsWarningValueChanged);
            var indicator = Build.Go("NoGazeTrackedIndicator", warning.transform);
            Build.Set(warning, "warningToggle", warningToggle);
            Build.Set(warning, "noGazeTrackedIndicator", indicator);
            var noGaze = indicator.AddComponent<Tobii.Gaming.Examples.GazePointData.ShowNoGazeDetection>();
            noGaze.Indicator = Build.Go("NoGazeIcon", indicator.transform);
            Build.Text("NoGazeText", noGaze.Indicator.transform, "視線が検出されていません / No gaze detected");

            Build.Go("CircleSlider", root);
            Build.Go("BarSlider", root);
            return canvas.gameObject;
        }
    }
}
