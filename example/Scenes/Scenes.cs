using UnityEngine;

namespace Example
{
    /// <summary>
    /// One setup per scene, as the build settings list them: the objects, names, assets and inspector wiring
    /// that the scripts look up or read.
    /// </summary>
    public static class Scenes
    {
        public static void Register()
        {
            Engine.RegisterScene("TitleScene", TitleScene.Setup);
            Engine.RegisterScene("SelectScene", SelectScene.Setup);
            Engine.RegisterScene("GameScene", GameScene.Setup);
            Engine.RegisterScene("ResultScene", ResultScene.Setup);
            Engine.RegisterScene("EntryScene", EntryScene.Setup);
            Engine.RegisterScene("RankingScene", RankingScene.Setup);
            Engine.RegisterScene("EndingScene", EndingScene.Setup);
            Demos.Register();
        }

        /// <summary>The main camera every scene has.</summary>
        public static Camera MainCamera()
        {
            var camera = Build.Add<Camera>("Main Camera");
            camera.tag = "MainCamera";
            camera.gameObject.AddComponent<AudioListener>();
            return camera;
        }

        /// <summary>The music info: title and composer on a panel that fades in and out.</summary>
        public static MusicInfo.MusicInfo MusicInfo(Transform canvas)
        {
            var info = Build.Add<MusicInfo.MusicInfo>("MusicInfo", canvas);
            var panel = Build.Panel("MainPanel", info.transform).AddComponent<Panels.Panel>();
            Build.Set(info, "mainPanel", panel);
            Build.Set(info, "titleText", Build.Text("MusicTitleText", panel.transform));
            Build.Set(info, "artistText", Build.Text("MusicArtistText", panel.transform));
            return info;
        }

        /// <summary>A SceneLoader that also answers ReturnSystem's returnTo event.</summary>
        public static SceneLoader SceneLoader()
        {
            var loader = Build.Add<SceneLoader>("SceneLoader");
            Build.Listen(loader.gameObject, Build.Asset<ScriptableEvent.GameEvent>("ReturnTo"), loader.OnReturnTo);
            return loader;
        }
    }
}
