/*
 * Holds the current language as an index into two-entry text tables and restores it from
 * Settings.es3 in Init. When the dropdown changes, it updates the label, saves the choice and
 * raises localeChange with the index. Init also subscribes to scene loads so that the language
 * panel is shown only in scenes whose names are listed.
 */
using System.Linq;
using ScriptableEvent;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace LocaleManager
{
    public class LocaleManager : MonoBehaviour
    {
        [Header("Asset")]
        [SerializeField]
        private GameEventWithInt localeChange;
        [SerializeField]
        private TMP_Dropdown localeDropdown;
        [SerializeField]
        private TextMeshProUGUI languageText;
        [SerializeField]
        private GameObject languagePanel;
        [SerializeField]
        private string[] languagePanelShowScenes;


        [Header("Parameter")]
        public Locale    locale;

        [Header("Parameter")]
        [SerializeField]
        private string[] languageTexts =
        {
            "言語",
            "Language"
        };

        private readonly Locale _defaultLocale = Locale.Jp;


        public void Init()
        {
            SceneManager.sceneLoaded += OnSceneLoaded;

            int localeNo;

            try
            {
                // Falls back to Jp when the key is absent or loading throws, so localeNo is 0
                // unless a saved value exists.
                localeNo = ES3.Load("LocaleNo", "Settings.es3", (int)_defaultLocale);
            }
            catch
            {
                localeNo = (int)_defaultLocale;
            }

            // localeNo indexes languageTexts directly, so a saved value must stay within the two
            // enum entries.
            languageText.text    = languageTexts[localeNo];
            localeDropdown.value = localeNo;


            locale = (Locale)localeNo;
        }


        public void OnDropdownValueChanged(int value)
        {
            locale                = (Locale)value;
            languageText.text     = languageTexts[value];

            // 保存
            try
            {
                ES3.Save("LocaleNo", value, "Settings.es3");
            }
            catch (System.IO.IOException e)
            {
                Debug.LogWarning(e.Message);
            }

            // Raised after saving, and also when saving throws an IOException, so listeners
            // receive the new index either way.
            localeChange.Raise(value);
        }


        private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            // With no panel assigned, a scene load changes nothing.
            if (languagePanel)
            {
                if (!languagePanelShowScenes.Contains(scene.name))
                {
                    languagePanel.SetActive(false);
                    return;
                }
                
                languagePanel.SetActive(true);
            }

        }


        public enum Locale
        {
            Jp,
            En
        }
    }
}
