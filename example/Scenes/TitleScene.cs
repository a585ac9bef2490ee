/*
 * Builds the title scene and its name input. TitleDirector gets a scene loader and the screenshot
 * hook, and LocaleManager.Locales is bound to whatever LocaleManager is loaded when Setup runs.
 * LocaleChange reaches both Locales and the director, and UserNameChange, raised by the name
 * panel, reaches the director. NameInput returns its own hierarchy with a separate canvas under
 * the manager object.
 */
using ScriptableEvent;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>The title: title text in the saved language, the start button and the name input.</summary>
    public static class TitleScene
    {
        public static void Setup()
        {
            Scenes.MainCamera();
            var canvas = Build.Canvas("TitleCanvas").transform;
            var director = Build.Add<Title.TitleDirector>("TitleDirector");
            Build.Set(director, "sceneLoader", Scenes.SceneLoader());
            Build.Screenshots(director.gameObject, director.OnScreenshoted);

            var locales = Build.Add<LocaleManager.Locales>("Locales");
            // The lookup happens at setup time, so a LocaleManager must already be loaded; without
            // one it returns null.
            Build.Set(locales, "localeManager", Object.FindAnyObjectByType<LocaleManager.LocaleManager>());
            Build.Set(locales, "titleText", Build.Text("TitleText", canvas));
            Build.Set(director, "locales", locales);
            var localeChange = Build.Asset<GameEventWithInt>("LocaleChange");
            Build.Listen<GameEventListenerWithInt, int>(locales.gameObject, localeChange, locales.OnLocaleChanged);
            // Locales redraws its text while the director stores the locale in its Datas, so both
            // stay in step.
            Build.Listen<GameEventListenerWithInt, int>(director.gameObject, localeChange, director.OnLocaleChanged);

            Build.Button("StartButton", canvas, director.OnButtonClicked, "START");

            var nameInput = NameInput();
            Build.Set(director, "nameInputManager", nameInput);
            // NameInputPanel raises the asset of this name on DecisionButton, and the director
            // records the committed name.
            Build.Listen<GameEventListenerWithString, string>(director.gameObject,
                Build.Asset<GameEventWithString>("UserNameChange"), director.OnUserNameChanged);
        }

        /// <summary>
        /// The name input: its start and close buttons, the panel with the field and DecisionButton, and the
        /// yes/no message box that asks before an edited name is thrown away.
        /// </summary>
        public static NameInputManager.NameInputManager NameInput()
        {
            var go = Build.Go("NameInputManager", null, typeof(AudioSource));
            var manager = go.AddComponent<NameInputManager.NameInputManager>();
            var canvas = Build.Canvas("NameInputCanvas", go.transform).transform;
            // This StartButton shares its name with the title's StartButton but calls the manager,
            // so TitleDirector's name switch never sees it.
            Build.Button("StartButton", canvas, manager.OnButtonClicked, "名前 / Name");
            var cover = Build.Panel("CoverPanel", canvas);
            var panelGo = Build.Panel("NameInputPanel", canvas);
            var panel = panelGo.AddComponent<NameInputManager.NameInputPanel>();
            Build.Set(panel, "nameInputField", Build.Add<TMP_InputField>("NameInputField", panelGo.transform));
            Build.Set(panel, "userNameChange", Build.Asset<GameEventWithString>("UserNameChange"));
            // DecisionButton goes to the panel, which commits the edited name and raises
            // UserNameChange; CloseButton goes to the manager.
            Build.Button("DecisionButton", panelGo.transform, panel.OnButtonClicked, "決定 / OK");
            var close = Build.Button("CloseButton", panelGo.transform, manager.OnButtonClicked, "閉じる / Close");

            var agree = Build.Asset<GameEvent>("NameAgree");
            var message = Build.MessageBox<NameInputManager.MessageManager>(canvas, agree);
            // The message box and this listener share the NameAgree asset, which is how agreeing
            // in the box reaches manager.OnAgreed.
            Build.Listen(go, agree, manager.OnAgreed);

            Build.Set(manager, "coverPanel", cover);
            Build.Set(manager, "nameInputPanel", panel);
            Build.Set(manager, "audioClips", new AudioClip[2]);
            Build.Set(manager, "messageManager", message);
            Build.Set(manager, "closeButton", close);
            return manager;
        }
    }
}
