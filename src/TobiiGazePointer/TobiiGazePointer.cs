/*
 * Drives the mouse cursor from a Tobii eye tracker while isTrackable is set. Each frame it reads
 * the latest gaze point and, if it is recent, smooths it and warps the cursor there. Tracking is
 * toggled by releasing the configured key or by SwitchButton, and OptionButton shows the gaze
 * option panel. Head-pose display and gaze printing follow that panel's visibility. While the
 * panel is showing, the smoothing buttons pick a factor whose index is saved to Settings.es3. The
 * factor feeds Smoothify's running average.
 */
using System;
using System.Linq;
using Panels;
using Tobii.Gaming;
using Tobii.Gaming.Examples.GazePointData;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace TobiiGazePointer
{
    [RequireComponent(typeof(AudioSource))]
    public class TobiiGazePointer : MonoBehaviour
    {
        [Header("Assets")]
        [SerializeField] private Sprite[] switchIcons;
        [SerializeField] private Button switchButton;
        [SerializeField] private Sprite[] optionIcons;
        [SerializeField] private Button optionButton;
        [SerializeField] private Panel gazeOptionPanel;
        [SerializeField] private Button[] smoothingButtons;
        [SerializeField] private AudioClip[] audioClips;
        [SerializeField] private HeadPoseController headPoseController;
        [SerializeField] private GameObject headPoseModel;
        [SerializeField] private PrintGazePosition printGazePosition;

        [Header("Parameter")] 
        public Key key;
        public bool isTrackable;
        public bool isKeyEnable = true;
        /// <summary>
        /// Index 0 means no smoothing, and higher values weight the previous point more. Entries
        /// must line up one-to-one with smoothingButtons.
        /// </summary>
        public float[] filterSmoothingFactors = new float[] { 0.00f, 0.65f, 0.79f, 0.88f, 0.95f };
        
        private Image _switchButtonImage;
        private Image _optionButtonImage;
        private AudioSource _audioSource;
        private Keyboard _keyboard;
        /// <summary>
        /// Never reset, so after tracking is switched off and on, the first point is still blended
        /// with the last one from before.
        /// </summary>
        private bool _hasHistoricPoint;
        private Vector2 _historicPoint;
        private float _filterSmoothingFactor;

        private void Start()
        {
            _switchButtonImage = switchButton.GetComponent<Image>();
            _optionButtonImage = optionButton.GetComponent<Image>();
            _audioSource = GetComponent<AudioSource>();
            _keyboard = Keyboard.current;

            foreach (Button button in smoothingButtons)
            {
                button.GetComponent<Outline>().enabled = false;
            }

            int filterSmoothingFactorIndex;
            try
            {
                // The saved index is not range-checked and must be valid for both
                // filterSmoothingFactors and smoothingButtons. The default 2 selects 0.79.
                filterSmoothingFactorIndex = ES3.Load<int>("filterSmoothingIndex", "Settings.es3", 2);
            }
            catch
            {
                filterSmoothingFactorIndex = 2;
            }

            _filterSmoothingFactor = filterSmoothingFactors[filterSmoothingFactorIndex];
            smoothingButtons[filterSmoothingFactorIndex].GetComponent<Outline>().enabled = true;
            
            headPoseController.headPoseEnable = gazeOptionPanel.isShowing;
            headPoseModel.SetActive(gazeOptionPanel.isShowing);
            printGazePosition.printGazePositionEnable = gazeOptionPanel.isShowing;

        }

        private void Update()
        {
            if (isTrackable)
            {
                var gazePoint = TobiiAPI.GetGazePoint();
                // Stale gaze data is ignored, so the cursor simply stays put when no recent point
                // exists.
                if (gazePoint.IsRecent())
                {
                    // Smoothify returns a Vector3 with z 0, which converts implicitly back to the
                    // Vector2 that WarpCursorPosition expects.
                    Mouse.current.WarpCursorPosition(Smoothify(gazePoint.Screen));
                }
            }

            // The keyboard is cached in Start and is null when none exists. isKeyEnable lets other
            // code mute the hotkey without touching isTrackable.
            if (_keyboard == null || !isKeyEnable) return;
            // Reacts to release rather than press, so holding the key toggles only once.
            if (!_keyboard[key].wasReleasedThisFrame) return;
            OnStatusChanged();
        }

        private Vector3 Smoothify(Vector2 point)
        {
            // The first point seeds the history, so the first output equals the input.
            if (!_hasHistoricPoint)
            {
                _historicPoint = point;
                _hasHistoricPoint = true;
            }
            
            // Exponential smoothing: output = new × (1 − f) + previous × f. With f = 0.79,
            // previous x 100 and new x 200, x = 42 + 79 = 121.
            Vector2 detectPoint = new Vector2(point.x * (1 - _filterSmoothingFactor) + _historicPoint.x * _filterSmoothingFactor,
                point.y * (1 - _filterSmoothingFactor) + _historicPoint.y * _filterSmoothingFactor);
            
            _historicPoint = detectPoint;
            return detectPoint;
        }

        public void OnButtonClicked(Button button)
        {
            switch (button.name)
            {
                case "SwitchButton":
                    OnStatusChanged();
                    break;
                case "OptionButton":
                    // The icon, sound and head-pose flags below are taken from isShowing as read
                    // after this call.
                    gazeOptionPanel.SetVisible(!gazeOptionPanel.isShowing, false, null);
                    _optionButtonImage.sprite = optionIcons[Convert.ToInt32(gazeOptionPanel.isShowing)];
                    // Convert.ToInt32 maps the bool to 0 or 1, so audioClips[0] and audioClips[1]
                    // go with hiding and showing. Index 2 is used for the tracking switch.
                    _audioSource.PlayOneShot(audioClips[Convert.ToInt32(gazeOptionPanel.isShowing)]);
                    headPoseController.headPoseEnable = gazeOptionPanel.isShowing;
                    headPoseModel.SetActive(gazeOptionPanel.isShowing);
                    printGazePosition.printGazePositionEnable = gazeOptionPanel.isShowing;
                    break;
            }

            // Runs after the switch, so Switch and Option clicks skip this block. Smoothing
            // buttons have no effect while the option panel is hidden.
            if (gazeOptionPanel.isShowing && smoothingButtons.Contains(button))
            {
                foreach (var btn in smoothingButtons)
                {
                    btn.GetComponent<Outline>().enabled = false;
                }

                button.GetComponent<Outline>().enabled = true;

                // The saved value is the button's position, which is also the factor's index in
                // filterSmoothingFactors.
                var index = Array.IndexOf(smoothingButtons, button);
                _filterSmoothingFactor = filterSmoothingFactors[index];
                _audioSource.PlayOneShot(audioClips[1]);
                
                try
                {
                    ES3.Save("filterSmoothingIndex", index, "Settings.es3");
                }
                catch (System.IO.IOException e)
                {
                    Debug.LogWarning(e.Message);
                }
            }
        }

        private void OnStatusChanged()
        {
            isTrackable = !isTrackable;
            // Icon index 1 is shown while tracking is on.
            _switchButtonImage.sprite = switchIcons[Convert.ToInt32(isTrackable)];
            // The head-pose flags are re-synced from the option panel's visibility, not from
            // isTrackable.
            headPoseController.headPoseEnable = gazeOptionPanel.isShowing;
            headPoseModel.SetActive(gazeOptionPanel.isShowing);
            printGazePosition.printGazePositionEnable = gazeOptionPanel.isShowing;
            _audioSource.PlayOneShot(audioClips[2]);
        }
    }
}
