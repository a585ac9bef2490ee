/*
 * Applies the display toggles (gaze sliders, in-game console, FPS counter) and keeps their states
 * in Settings.es3. Start looks up the controlled objects by name, including slider objects outside
 * any scene, then Init loads each toggle and applies it through OnValueChanged. OnValueChanged
 * dispatches on the toggle's GameObject name to the matching visibility setter. It saves the state
 * only after Init has finished, so loaded values are applied but not written back.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SettingManager
{
    public class SettingMenu : MonoBehaviour
    {
        [Header("Assets")] 
        [SerializeField] private Toggle[] toggles;

        private readonly Dictionary<string, bool> DefaultValues = 
            new Dictionary<string, bool>()
            {
                { "GazeSliderToggle", true },
                { "ConsoleToggle", false },
                { "FPSToggle", false }
            };
        
        private readonly string[] SliderNames = new string[]
        {
            "CircleSlider",
            "BarSlider"
        };
        
        private bool _isStart;
        private GameObject _fpsCounter;
        private GameObject _ingameDebugConsole;
        /// <summary>
        /// Filled once in Start and never cleared.
        /// </summary>
        private readonly List<GameObject> _gazeSliders = new List<GameObject>();

        private void Start()
        {
            // GameObject.Find only returns active objects, so both must be active when Start runs.
            _fpsCounter = GameObject.Find("FPSCounter");
            _ingameDebugConsole = GameObject.Find("IngameDebugConsole");
            // Unlike GameObject.Find, this also returns inactive objects and loaded assets such as
            // prefabs that belong to no scene.
            var allObjects = Resources.FindObjectsOfTypeAll<GameObject>();
            
            // prefab(シーンロードしていないけど本当はObjectリストにはいない)も見つけるように
            foreach (var n in SliderNames)
            {
                // A match is kept if it is a scene object with HideFlags.None, or if it has no
                // valid scene at all. A scene object with any other hide flags is skipped.
                foreach(var o in allObjects){ 
                    if(o.name == n) { 
                        if(o.hideFlags == HideFlags.None){ 
                            if(o.scene.IsValid()){ 
                                _gazeSliders.Add(o);
                                continue;
                            }
                        } 
                        if(!o.scene.IsValid()){ 
                            _gazeSliders.Add(o);
                        } 
                    } 
                } 
                // Count is the running total over all names, so the second message also includes
                // matches for the first name.
                Debug.Log($"Found {_gazeSliders.Count} GameObjects named '{n}'");
            }

            Init();
        }

        private void Init()
        {
            foreach (var toggle in toggles)
            {
                bool isOn;
                try
                {
                    // Keys follow "Is" + toggle name + "On", shared with DebugMenu for
                    // ConsoleToggle and FPSToggle. GazeSliderToggle defaults to on.
                    isOn = ES3.Load<bool>("Is" + toggle.name + "On", "Settings.es3", DefaultValues[toggle.name]);
                }
                catch
                {
                    isOn = DefaultValues[toggle.name];
                }

                // Toggle fires onValueChanged only on change, so visibility is also applied here
                // when the loaded value equals the toggle's current state.
                toggle.isOn = isOn;
                OnValueChanged(toggle);
            }

            _isStart = true;
        }
        
        /// <summary>
        /// Toggle onValueChangedメソッドによって呼ばれる
        /// </summary>
        /// <param name="toggle">変化をスクリプトによって変化させた方</param>
        public void OnValueChanged(Toggle toggle)
        {
            // False during the first Init, so applying a loaded value does not save it straight
            // back.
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
            }

            switch (toggle.name)
            {
                case "GazeSliderToggle":
                    SetSliderVisible(toggle.isOn);
                    break;
                case "ConsoleToggle":
                    SetConsoleVisible(toggle.isOn);
                    break;
                case "FPSToggle":
                    SetFPSVisible(toggle.isOn);
                    break;
            }
        }

        private void SetFPSVisible(bool isOn)
        {
            // Deactivating the whole counter object stops its scripts as well.
            _fpsCounter.SetActive(isOn);
        }

        private void SetConsoleVisible(bool isOn)
        {
            // Only the Canvas is disabled, so the console object stays active and keeps running
            // while hidden.
            _ingameDebugConsole.GetComponent<Canvas>().enabled = isOn;
        }
        
        private void SetSliderVisible(bool isOn)
        {
            foreach (var slider in _gazeSliders)
            {
                slider.SetActive(isOn);
            }
        }
    }
}
