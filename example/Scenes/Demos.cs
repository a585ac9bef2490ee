/*
 * Registers the demo scenes by name and builds each one when asked. Every setup makes a main
 * camera, usually a canvas, then adds the parts under test. It fills their fields by name through
 * Build.Set and joins events to handlers through Build.Listen or Build.Screenshots. Where the
 * result is only visual, Watch adds a label whose Readout rewrites its text from a delegate every
 * frame, so the state can be read as text. The help demo builds no manager of its own and looks up
 * a ShortcutManager that already exists.
 */
using System;
using System.Linq;
using ScriptableEvent;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Example
{
    /// <summary>
    /// The demo scenes of the reusable parts. Where a demo shows nothing as text (gauge colour, scroll position,
    /// positions, sprites), a label named Watch reads it out each frame, as the renderer's stand-in.
    /// </summary>
    public static class Demos
    {
        /// <summary>
        /// Each name is the key a scene is loaded by; BreakablesDemo is the only entry whose setup
        /// lives in another class.
        /// </summary>
        public static void Register()
        {
            Engine.RegisterScene("DOCountDownDemo", DOCountDownDemo);
            Engine.RegisterScene("HelpSystemDemo", HelpSystemDemo);
            Engine.RegisterScene("LevelGaugeDemo", LevelGaugeDemo);
            Engine.RegisterScene("MusicInfoDemo", MusicInfoDemo);
            Engine.RegisterScene("NameInputManagerDemo", NameInputManagerDemo);
            Engine.RegisterScene("ReturnSystemDemo", ReturnSystemDemo);
            Engine.RegisterScene("RecyclerViewExample", RecyclerViewExample);
            Engine.RegisterScene("BreakablesDemo", DemoBreakables.Setup);
            Engine.RegisterScene("RecruitmentPanelDemo", RecruitmentPanelDemo);
            Engine.RegisterScene("RaftDemo", RaftDemo);
        }

        /// <summary>3, 2, 1 and the start sign; the end event logs "Game Start!".</summary>
        private static void DOCountDownDemo()
        {
            Scenes.MainCamera();
            var canvas = Build.Canvas("Canvas").transform;
            var countDown = Build.Go("DOCountDown", canvas, typeof(AudioSource)).AddComponent<DOCountDown.DOCountDown>();
            var end = Build.Asset<GameEvent>("CountDownEnd");
            // The count-down gets an array of two null clips for ses. The one end event object
            // goes to the count-down to raise and, below, to the director's listener, which links
            // the count-down's end to OnCountDownEnded.
            Build.Set(countDown, "ses", new AudioClip[2]);
            Build.Set(countDown, "doCountDownEnd", end);
            var director = Build.Add<DOCountDown.DemoDirector>("DemoDirector");
            Build.Set(director, "doCountDown", countDown);
            Build.Listen(director.gameObject, end, director.OnCountDownEnded);
        }

        /// <summary>PrintScreen: the director names the shot and the boot's ShortcutManager saves it.</summary>
        private static void HelpSystemDemo()
        {
            Scenes.MainCamera();
            var director = Build.Add<HelpSystem.DemoDirector>("DemoDirector");
            // FindAnyObjectByType returns null when no ShortcutManager exists, so this demo needs
            // one created before the scene is built.
            Build.Set(director, "shortcutManager", Object.FindAnyObjectByType<HelpSystem.ShortcutManager>());
            Build.Screenshots(director.gameObject, director.OnScreenshoted);
        }

        /// <summary>The pointer's moves drain the gauge, stillness recovers it.</summary>
        private static void LevelGaugeDemo()
        {
            Scenes.MainCamera();
            var canvas = Build.Canvas("Canvas").transform;
            var gauge = Build.Go("LevelGauge", canvas, typeof(AudioSource), typeof(Coffee.UIEffects.UIEffect),
                typeof(Coffee.UIEffects.UIEffectTweener)).AddComponent<LevelGauge.LevelGauge>();
            // The Fill image sits under a Slider child of the gauge; the readout compares its
            // colour with the gauge's normalColor and anxietyColor.
            var fill = Build.Go("Fill", Build.Go("Slider", gauge.transform, typeof(Slider)).transform).AddComponent<Image>();
            Build.Set(Build.Add<LevelGauge.DemoDirector>("DemoDirector"), "levelGauge", gauge);
            var shake = gauge.GetComponent<Coffee.UIEffects.UIEffect>();
            // Colour equality is exact: a fill equal to normalColor reads green and one equal to
            // anxietyColor reads yellow. Any other colour, including one between the two, reads
            // red. Shake reports whether the UIEffect component is enabled.
            Watch(canvas, () => (fill.color == gauge.normalColor ? "green" : fill.color == gauge.anxietyColor ? "yellow" : "red")
                + ", shake " + (shake.enabled ? "on" : "off"));
        }

        /// <summary>The banner with title and artists, hidden again after viewTime.</summary>
        private static void MusicInfoDemo()
        {
            Scenes.MainCamera();
            var info = Scenes.MusicInfo(Build.Canvas("Canvas").transform);
            Build.Set(Build.Add<MusicInfo.DemoDirector>("DemoDirector"), "musicInfo", info);
        }

        /// <summary>The name input; a confirmed name is logged.</summary>
        private static void NameInputManagerDemo()
        {
            Scenes.MainCamera();
            var director = Build.Add<NameInputManager.DemoDirector>("DemoDirector");
            // TitleScene.NameInput builds the same name input the title scene uses, and the
            // director is given that manager.
            var manager = TitleScene.NameInput();
            Build.Set(director, "nameInputManager", manager);
            // Passing true lets GetComponentInChildren find the field even while it sits under an
            // inactive object.
            var field = manager.GetComponentInChildren<TMP_InputField>(true);
            Watch(Build.Canvas("Canvas").transform, () => $"name field: \"{field.text}\"");
            // The string-typed listener joins the UserNameChange event to OnUserNameChanged, which
            // receives the name as its argument.
            Build.Listen<GameEventListenerWithString, string>(director.gameObject, Build.Asset<GameEventWithString>("UserNameChange"),
                director.OnUserNameChanged);
        }

        /// <summary>The boot's ReturnSystem (F2 or its StartButton, then YesButton) raises returnTo; the director logs.</summary>
        private static void ReturnSystemDemo()
        {
            Scenes.MainCamera();
            var director = Build.Add<ReturnSystem.DemoDirector>("DemoDirector");
            Build.Listen(director.gameObject, Build.Asset<GameEvent>("ReturnTo"), director.OnReturnTo);
        }

        /// <summary>
        /// 204 items "pos: N" (ItemText; item 11 from the second template, SpecialText); a click on an item scrolls
        /// to item 100. DeviceOrientation redraws the list when the screen turns (and logs the turn).
        /// </summary>
        private static void RecyclerViewExample()
        {
            Scenes.MainCamera();
            var canvas = Build.Canvas("Canvas").transform;
            var go = Build.Go("RecyclerView", canvas, typeof(ScrollRect));
            var view = go.AddComponent<VALMEBEX.RecyclerView>();
            ((RectTransform)go.transform).sizeDelta = new Vector2(600f, 800f);
            var viewport = Stretch(Build.Go("Viewport", go.transform));
            // Stretch makes Viewport fill the 600 x 800 view and Content fill Viewport. The next
            // line moves Content's lower anchor to the top, so it spans the full width with its
            // top edge at the viewport's top and a height given only by sizeDelta, zero at first.
            var content = Stretch(Build.Go("Content", viewport));
            (content.anchorMin, content.pivot, content.anchoredPosition) = (new Vector2(0f, 1f), new Vector2(0.5f, 1f), Vector2.zero);
            // The ScrollRect and the RecyclerView are given the same viewport and content rects,
            // so scrolling and the recycled rows act on the same objects.
            var scroll = go.GetComponent<ScrollRect>();
            (scroll.viewport, scroll.content) = (viewport, content);
            Build.Set(view, "viewport", viewport);
            Build.Set(view, "content", content);
            // All-zero padding and divider leave no space around or between the rows.
            view.padding = new VALMEBEX.RecyclerView.Padding(0, 0, 0, 0);
            view.divider = new VALMEBEX.RecyclerView.Divider(0, 0);

            var templates = Build.Go("Templates", canvas);
            // The templates stay under an inactive holder so they never show, while staying active
            // themselves, so that items cloned from them start active.
            templates.SetActive(false);
            // Example gets the view and the two item templates; item2 is the SpecialItem template
            // with a SpecialText label.
            var example = Build.Add<VALMEBEX.Example>("Example");
            Build.Set(example, "recyclerView", view);
            Build.Set(example, "item1", ListItem("Item", "ItemText", templates.transform));
            Build.Set(example, "item2", ListItem("SpecialItem", "SpecialText", templates.transform));

            // AddOnOrienationChange registers a handler that logs each orientation it is given.
            Build.Add<DeviceOrientation>("DeviceOrientation").AddOnOrienationChange(o => Debug.Log("DeviceOrientation: " + o));
            // GetFirstViewIndex is read every frame, so the label follows the list as it scrolls.
            Watch(canvas, () => $"first shown: pos: {view.GetFirstViewIndex()}");
        }

        /// <summary>
        /// Anchors at the parent's corners with a zero sizeDelta make the rect exactly the parent's
        /// size, whatever that size is; the rect is returned for further changes.
        /// </summary>
        private static RectTransform Stretch(GameObject go)
        {
            var rt = (RectTransform)go.transform;
            (rt.anchorMin, rt.anchorMax, rt.sizeDelta) = (Vector2.zero, Vector2.one, Vector2.zero);
            return rt;
        }

        /// <summary>
        /// A row template with both anchors at its parent's top-left point, so its size is fixed at
        /// 600 x 80, the view's full width. Its Text child, named textName, is stored in t.
        /// </summary>
        private static VALMEBEX.MyListItem ListItem(string name, string textName, Transform parent)
        {
            var item = Build.Go(name, parent).AddComponent<VALMEBEX.MyListItem>();
            var rt = (RectTransform)item.transform;
            (rt.anchorMin, rt.anchorMax, rt.sizeDelta) = (new Vector2(0f, 1f), new Vector2(0f, 1f), new Vector2(600f, 80f));
            item.t = Build.Go(textName, item.transform).AddComponent<Text>();
            return item;
        }

        /// <summary>ForwardButton and BackButton page through three sprites.</summary>
        private static void RecruitmentPanelDemo()
        {
            Scenes.MainCamera();
            var canvas = Build.Canvas("Canvas").transform;
            var panel = Build.Add<RecruitmentPanel>("RecruitmentPanel", canvas);
            var image = Build.Add<Image>("RecruitmentImage", panel.transform);
            // Enumerable.Range(1, 3) yields 1, 2, 3, so the sprites are named Recruitment1 to
            // Recruitment3 and the image starts on Recruitment1.
            var sprites = Enumerable.Range(1, 3).Select(i => new Sprite { name = "Recruitment" + i }).ToArray();
            image.sprite = sprites[0];
            Build.Set(panel, "recruitmentImage", image);
            Build.Set(panel, "recruitmentSprites", sprites);
            // Both buttons call the same OnButtonClicked; the panel also holds their GameObjects
            // in forwardButton and backButton.
            Build.Set(panel, "forwardButton", Build.Button("ForwardButton", panel.transform, panel.OnButtonClicked, "Forward").gameObject);
            Build.Set(panel, "backButton", Build.Button("BackButton", panel.transform, panel.OnButtonClicked, "Back").gameObject);
            // The readout shows the sprite's name, so paging appears as Recruitment1, Recruitment2
            // and so on.
            Watch(canvas, () => "image: " + image.sprite.name);
        }

        /// <summary>The raft sways along x, with a new amplitude each cycle.</summary>
        private static void RaftDemo()
        {
            Scenes.MainCamera();
            var raft = Build.Add<RaftController>("Raft");
            // Build.Get reads the raft's _amplitudeX by name. With F2 both numbers show two
            // decimals, so 1.234 reads 1.23.
            Watch(Build.Canvas("Canvas").transform,
                () => $"raft x: {raft.transform.position.x:F2}, amplitude: {Build.Get<float>(raft, "_amplitudeX"):F2}");
        }

        /// <summary>A label that shows read() each frame.</summary>
        public static void Watch(Transform canvas, Func<string> read) => Build.Text("Watch", canvas).gameObject.AddComponent<Readout>().read = read;

        /// <summary>
        /// Readout runs in LateUpdate, after the frame's Update calls, so the label shows the state
        /// those calls left. It looks up the TextMeshProUGUI on its own object each time, and read
        /// must be set before the first frame, as Watch does at once.
        /// </summary>
        public class Readout : MonoBehaviour
        {
            public Func<string> read;
            private void LateUpdate() => GetComponent<TextMeshProUGUI>().text = read();
        }
    }
}
