/*
 * Runs the title screen. Start hands Datas to the scene loader; on the first boot it initialises
 * the LocaleManager, copies its locale into Datas and resets the name input, while later visits
 * restore the stored name, and after either branch it marks the boot done and applies the locale.
 * Event callbacks keep Datas current, StartButton moves to the select scene, and screenshots are
 * filed per user name.
 */
using System;
using AudioManager;
using DG.Tweening;
using HelpSystem;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Title
{
    /// <summary>
    /// The title screen and the game's start: the first boot loads the saved language and resets the
    /// name panel, later visits show the name and language already chosen.
    /// </summary>
    public class TitleDirector : MonoBehaviour
    {
        [Header("Assets")]
        [SerializeField] private LocaleManager.Locales locales;
        [SerializeField] private NameInputManager.NameInputManager nameInputManager;
        [SerializeField] private SceneLoader sceneLoader;

        [Header("Parameter")]
        [NonSerialized] public Datas datas = new();

        private ShortcutManager _shortcutManager;

        private void Start()
        {
            sceneLoader.datas = datas;
            _shortcutManager = FindAnyObjectByType<ShortcutManager>();

            // LocaleManager lives across scenes, so it is initialised once, on the first boot.
            if (!datas.isBooted)
            {
                // Init and the locale read both use the found manager, so a LocaleManager must be
                // loaded by now.
                var localeManager = FindAnyObjectByType<LocaleManager.LocaleManager>();
                localeManager.Init();
                datas.locale = localeManager.locale;
                nameInputManager.Init();
            }
            else
            {
                nameInputManager.SetUserName(datas.userName);
            }

            datas.isBooted = true;
            // Applied after both branches: on first boot this is the locale LocaleManager loaded,
            // later the one OnLocaleChanged last stored.
            locales.OnLocaleChanged((int)datas.locale);

            BGMManager.Instance.Play(BGMPath.MAOU_BGM_ACOUSTIC49);
        }

        /// <summary>
        /// 言語が切り替わったときに呼ばれる処理
        /// </summary>
        public void OnLocaleChanged(int localeNo)
        {
            // The int is cast back with no range check, so it must be a defined Locale value.
            datas.locale = (LocaleManager.LocaleManager.Locale)localeNo;
        }

        /// <summary>
        /// ユーザー名が確定したときに呼ばれる処理
        /// </summary>
        public void OnUserNameChanged(string userName)
        {
            datas.userName = userName;
        }

        public void OnButtonClicked(Button button)
        {
            switch (button.name)
            {
                case "StartButton":
                    // Disabling the button first keeps a second click from starting another load
                    // during the fade.
                    button.interactable = false;
                    SEManager.Instance.Play("SE/Decision29");
                    BGMManager.Instance.FadeOut(1f);
                    // GameObject.Find matches only an active object of that name; without it the
                    // scene loads at once, with no fade.
                    if (GameObject.Find("FadeManager") != null)
                    {
                        FadeManager.Instance.LoadScene("SelectScene", 1f);
                    }
                    else
                    {
                        SceneManager.LoadScene("SelectScene");
                    }
                    break;
            }
        }

        public void OnScreenshoted()
        {
            if (_shortcutManager)
            {
                var timestamp = DateTime.Now.ToString("yyyyMMdd_HHmmss");
                var fileName = SceneManager.GetActiveScene().name + "_" + timestamp;
                // Screenshots are grouped in a folder named after the user, under dataDir.
                _shortcutManager.TakeScreenshot(datas.dataDir + "/" + datas.userName, fileName);
            }
        }

        private void OnDisable()
        {
            // KillAll stops every DOTween tween, not just this object's, when the title goes away.
            DOTween.KillAll();
        }
    }
}
