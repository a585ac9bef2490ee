/*
 * Restores each listed toggle's on/off state from Settings.es3 and announces it through the
 * toggleValueChange event, both on Start and again when OnInitialized is called. Each toggle is
 * stored under the key "Is" + its GameObject name + "On". Later user changes arrive through
 * OnValueChanged, which saves the new state and raises the same event. _isStart keeps
 * OnValueChanged inert until the first Init has finished, so loading does not write values back or
 * raise twice.
 */
using System.Collections.Generic;
using ScriptableEvent;
using UnityEngine;
using UnityEngine.UI;

namespace SettingManager
{
    public class DebugMenu : MonoBehaviour
    {
        [Header("Assets")]
        [SerializeField] private GameEventWithToggle toggleValueChange;

        [Header("Parameter")]
        public Toggle[] toggles;
        
        private readonly Dictionary<string, bool> _defaultValue = 
            new Dictionary<string, bool>()
            {
                { "ConsoleToggle", false },
                { "FPSToggle", false }
            };
        private bool _isStart;

        private void Start()
        {
            Init();
        }
        private void Init()
        {
            foreach (var toggle in toggles)
            {
                bool isOn;
                try
                {
                    // For a toggle named "FPSToggle" the key is "IsFPSToggleOn". The default is
                    // used when the key is absent, and the catch also falls back to it when the
                    // load itself throws.
                    isOn = ES3.Load<bool>("Is" + toggle.name + "On", "Settings.es3", _defaultValue[toggle.name]);
                }
                catch
                {
                    isOn = _defaultValue[toggle.name];
                }

                toggle.isOn = isOn;
                // Raised here because Unity toggles only fire onValueChanged on an actual change,
                // so listeners would otherwise miss a loaded value equal to the current state.
                toggleValueChange.Raise(toggle);
            }

            // Stays true from here on, so a later Init through OnInitialized runs with saving and
            // raising already enabled.
            _isStart = true;
        }
        /// <summary>
        /// Toggle onValueChangedメソッドによって呼ばれる
        /// </summary>
        /// <param name="toggle">変化をスクリプトによって変化させた方</param>
        public void OnValueChanged(Toggle toggle)
        {
            if (_isStart)
            {
                try
                {
                    ES3.Save("Is" + toggle.name + "On", toggle.isOn, "Settings.es3");
                }
                catch (System.IO.IOException e)
                {
                    Debug.LogWarning(e.Message);
                }

                toggleValueChange.Raise(toggle);
            }
        }

        /// <summary>
        /// SettingManagerのスタートアップメソッドによって呼ばれる
        /// </summary>
        public void OnInitialized()
        {
            Init();
        }
    }
}
