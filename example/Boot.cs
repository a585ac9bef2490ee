using System.Collections.Generic;
using ScriptableEvent;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The objects that live across scenes, made once at start and marked DontDestroyOnLoad (no script does
    /// that for them). Keys: PrintScreen screenshot, F3 mouse trail, F4 cursor, F1 help, F2 return,
    /// Escape exit, F5 gaze tracking.
    /// </summary>
    public static class Boot
    {
        /// <summary>
        /// The roots are gathered inside Construct and marked only after it returns. A root left
        /// out of the list is not marked and goes with the next scene load.
        /// </summary>
        public static void Run()
        {
            var roots = new List<GameObject>();
            Engine.Construct(() =>
            {
                roots.Add(Build.Go("FadeManager", null, typeof(FadeManager)));
                roots.Add(Build.Go("BGMManager", null, typeof(AudioManager.BGMManager)));
                roots.Add(Build.Go("SEManager", null, typeof(AudioManager.SEManager)));
                roots.Add(Shortcuts());
                roots.Add(Help());
                roots.Add(Exit());
                roots.Add(Return());
                roots.Add(Locale());
                roots.Add(Settings());
                roots.Add(Fps());
                roots.Add(Console());
                roots.Add(Gaze.Overlay());
            });
            // DontDestroyOnLoad works on root objects, so every object built here is a root
            // (parent null) and takes its children along.
            foreach (var root in roots) Object.DontDestroyOnLoad(root);
        }

        private static GameObject Shortcuts()
        {
            var go = Build.Go("ShortcutManager", null, typeof(AudioSource));
            var shortcuts = go.AddComponent<HelpSystem.ShortcutManager>();
            var canvas = Build.Canvas("MouseLineCanvas", go.transform);
            var drawer = Build.Go("MouseLineDrawer", canvas.transform).AddComponent<HelpSystem.MouseLineDrawer>();
            drawer.canvas = canvas;
            drawer.lineRenderer = Build.Go("LineRenderer", drawer.transform).AddComponent<HelpSystem.UILineRenderer>();
            drawer.lineRenderer.gradient = new Gradient();
            // Fields set through Build.Set are named by string, so the compiler does not catch a
            // renamed field. The clip arrays hold two empty slots.
            Build.Set(shortcuts, "audioClips", new AudioClip[2]);
            Build.Set(shortcuts, "screenshot", Build.Asset<GameEvent>("Screenshot"));
            Build.Set(shortcuts, "mouseLineDrawer", drawer.gameObject);
            shortcuts.printScreenKey = Key.PrintScreen;
            shortcuts.gazeLineKey = Key.F3;
            // corsorChangeKey is the field's name as it stands.
            shortcuts.corsorChangeKey = Key.F4;
            return go;
        }

        /// <summary>Cover, main panel and start button on a canvas of their own, as the three dialogs have them.</summary>
        private static (GameObject go, Transform canvas, GameObject cover, GameObject main) Dialog(string name)
        {
            // All three dialogs are built this way: an AudioSource on the root, and the panels on
            // a canvas of its own.
            var go = Build.Go(name, null, typeof(AudioSource));
            var canvas = Build.Canvas(name + "Canvas", go.transform).transform;
            var cover = Build.Panel("CoverPanel", canvas);
            // Main is made after cover, so it is the later sibling and UI draws it on top of the
            // cover.
            var main = Build.Panel("MainPanel", canvas);
            return (go, canvas, cover, main);
        }

        private static GameObject Help()
        {
            var (go, canvas, cover, main) = Dialog("HelpSystem");
            var help = go.AddComponent<HelpSystem.HelpSystem>();
            Build.Text("HelpText", main.transform, "操作説明 / How to play");
            // CloseButton and the StartButton share one handler.
            Build.Button("CloseButton", main.transform, help.OnButtonClicked);
            var start = Build.Button("StartButton", canvas, help.OnButtonClicked, "ヘルプ / Help");
            Build.Set(help, "coverPanel", cover);
            Build.Set(help, "mainPanel", main);
            Build.Set(help, "audioClips", new AudioClip[2]);
            Build.Set(help, "startButton", start.gameObject);
            help.key = Key.F1;
            // Help lists the scenes that show its start button. Return (below) lists the scenes
            // that hide it instead.
            help.startButtonShowScenes = new[] { "TitleScene", "SelectScene", "GameScene" };
            return go;
        }

        private static GameObject Exit()
        {
            var (go, canvas, cover, main) = Dialog("ExitSystem");
            var exit = go.AddComponent<ExitSystem.ExitSystem>();
            Build.Text("ExitText", main.transform, "ゲームを終了しますか？ / Quit the game?");
            Build.Button("YesButton", main.transform, exit.OnButtonClicked);
            Build.Button("NoButton", main.transform, exit.OnButtonClicked);
            Build.Button("StartButton", canvas, exit.OnButtonClicked, "終了 / Exit");
            Build.Set(exit, "coverPanel", cover);
            Build.Set(exit, "mainPanel", main);
            Build.Set(exit, "audioClips", new AudioClip[2]);
            exit.key = Key.Escape;
            exit.isShortcutOpenDialog = true;
            return go;
        }

        private static GameObject Return()
        {
            var (go, canvas, cover, main) = Dialog("ReturnSystem");
            var ret = go.AddComponent<ReturnSystem.ReturnSystem>();
            Build.Text("ReturnText", main.transform, "タイトルに戻りますか？ / Return to the title?");
            Build.Button("YesButton", main.transform, ret.OnButtonClicked);
            Build.Button("NoButton", main.transform, ret.OnButtonClicked);
            var start = Build.Button("StartButton", canvas, ret.OnButtonClicked, "戻る / Return");
            Build.Set(ret, "coverPanel", cover);
            Build.Set(ret, "mainPanel", main);
            Build.Set(ret, "audioClips", new AudioClip[2]);
            // Looked up by the name ReturnTo, the event ReturnSystemDemo listens for.
            Build.Set(ret, "returnTo", Build.Asset<GameEvent>("ReturnTo"));
            Build.Set(ret, "startButton", start.gameObject);
            ret.key = Key.F2;
            ret.isShortcutOpenDialog = true;
            ret.startButtonHideScenes = new[] { "TitleScene" };
            return go;
        }

        private static GameObject Locale()
        {
            var go = Build.Go("LocaleManager");
            var locale = go.AddComponent<LocaleManager.LocaleManager>();
            var canvas = Build.Canvas("LanguageCanvas", go.transform);
            var panel = Build.Go("LanguagePanel", canvas.transform);
            var dropdown = Build.Go("LanguageDropdown", panel.transform).AddComponent<TMP_Dropdown>();
            // Option order sets the index: 0 is 日本語 and 1 is English, so "select LanguageDropdown
            // 1" picks English.
            dropdown.options.Add(new TMP_Dropdown.OptionData("日本語"));
            dropdown.options.Add(new TMP_Dropdown.OptionData("English"));
            dropdown.onValueChanged.AddListener(locale.OnDropdownValueChanged);
            Build.Set(locale, "localeChange", Build.Asset<GameEventWithInt>("LocaleChange"));
            Build.Set(locale, "localeDropdown", dropdown);
            Build.Set(locale, "languageText", Build.Text("LanguageText", panel.transform));
            Build.Set(locale, "languagePanel", panel);
            // The sceneLoaded handler below reads this same array instance, so both follow one
            // list.
            var showScenes = new[] { "TitleScene" };
            Build.Set(locale, "languagePanelShowScenes", showScenes);
            // LocaleManager follows scene loads only once the title has booted it (after the title's own load), so the
            // panel is also set here by the same list, for a start in another scene.
            SceneManager.sceneLoaded += (scene, _) => panel.SetActive(System.Array.IndexOf(showScenes, scene.name) >= 0);
            return go;
        }

        private static GameObject Settings()
        {
            var go = Build.Go("SettingManager", null, typeof(AudioSource));
            var canvas = Build.Canvas("SettingCanvas", go.transform).transform;
            var cover = Build.Panel("CoverPanel", canvas);
            var tab = Build.Panel("TabPanel", canvas);

            var settingMenu = Build.Add<SettingManager.SettingMenu>("SettingMenu", tab.transform);
            var toggles = new List<Toggle>();
            // Toggle order here is the order of the toggles array given to SettingMenu.
            foreach (var name in new[] { "GazeSliderToggle", "ConsoleToggle", "FPSToggle" })
            {
                var toggle = Build.Add<Toggle>(name, settingMenu.transform);
                toggle.isOn = true; // as what it shows is at start: sliders, console and counter visible
                // The foreach variable is new on each pass, so each listener passes its own
                // toggle.
                toggle.onValueChanged.AddListener(_ => settingMenu.OnValueChanged(toggle));
                toggles.Add(toggle);
            }
            Build.Set(settingMenu, "toggles", toggles.ToArray());

            // DebugMenu raises this one event and SettingMenu listens to it. A change in the debug
            // menu therefore reaches the setting menu.
            var toggleValueChange = Build.Asset<GameEventWithToggle>("ToggleValueChange");
            var debugMenu = Build.Add<SettingManager.DebugMenu>("DebugMenu", tab.transform);
            var debugToggles = new List<Toggle>();
            foreach (var name in new[] { "ConsoleToggle", "FPSToggle" })
            {
                var toggle = Build.Add<Toggle>(name, debugMenu.transform);
                // isOn is set before the listener is added, so this start value calls no handler.
                toggle.isOn = true;
                toggle.onValueChanged.AddListener(_ => debugMenu.OnValueChanged(toggle));
                debugToggles.Add(toggle);
            }
            debugMenu.toggles = debugToggles.ToArray();
            Build.Set(debugMenu, "toggleValueChange", toggleValueChange);
            Build.Listen<GameEventListenerWithToggle, Toggle>(settingMenu.gameObject, toggleValueChange, settingMenu.OnValueChanged);

            var otherMenu = Build.Go("OtherMenu", tab.transform, typeof(AudioSource)).AddComponent<SettingManager.OtherMenu>();
            Build.Button("SettingsInitButton", otherMenu.transform, otherMenu.OnButtonClicked);
            Build.Button("GamesInitButton", otherMenu.transform, otherMenu.OnButtonClicked);
            var messageCanvas = Build.Canvas("MessageCanvas", go.transform).transform;
            // The message box raises SettingAgree with an int, and OtherMenu.OnAgreed receives it.
            var agree = Build.Asset<GameEventWithInt>("SettingAgree");
            var message = Build.MessageBox<SettingManager.MessageManager>(messageCanvas, agree);
            Build.Set(otherMenu, "messageManager", message);
            Build.Set(otherMenu, "clip", new AudioClip());
            Build.Listen<GameEventListenerWithInt, int>(otherMenu.gameObject, agree, otherMenu.OnAgreed);

            // Added last so that the menus start (and apply the saved toggles) before its Start hides the tab panel.
            var manager = go.AddComponent<SettingManager.SettingManager>();
            // The StartButton on the canvas and the CloseButton in the tab share
            // manager.OnButtonClicked.
            Build.Button("StartButton", canvas, manager.OnButtonClicked, "設定 / Settings");
            Build.Button("CloseButton", tab.transform, manager.OnButtonClicked);
            Build.Set(manager, "coverPanel", cover);
            Build.Set(manager, "tabPanel", tab);
            Build.Set(manager, "clips", new AudioClip[2]);
            return go;
        }

        private static GameObject Fps()
        {
            // The canvas is itself the root, with the counter on it and no separate holder object.
            var canvas = Build.Canvas("FPSCounter");
            var fps = canvas.gameObject.AddComponent<FPSCounter.FPS_Counter>();
            Build.Set(fps, "fpsText", Build.Text("FPSText", canvas.transform));
            return canvas.gameObject;
        }

        private static GameObject Console() => Build.Canvas("IngameDebugConsole").gameObject;
    }
}
