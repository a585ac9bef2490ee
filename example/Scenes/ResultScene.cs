using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The results of a run: texts filled by ResultDirector, Itounus behind the question image, the fountains, one
    /// player per character name and the OK button to the entry.
    /// </summary>
    public static class ResultScene
    {
        public static void Setup()
        {
            Scenes.MainCamera();
            var canvas = Build.Canvas("ResultCanvas").transform;
            var director = Build.Add<Result.ResultDirector>("ResultDirector");
            var configs = Build.Asset<Configs>();
            Build.Set(director, "configs", configs);
            Build.Set(director, "scores", Build.Asset<Scores>());
            Build.Set(director, "sceneLoader", Scenes.SceneLoader());
            Build.Set(director, "musicInfo", Scenes.MusicInfo(canvas));
            Build.Screenshots(director.gameObject, director.OnScreenshoted);
            var locales = Build.Add<Result.Locales>("Locales");
            Build.Set(director, "locales", locales);

            // Itounus (its label and count) and the question image that stands in for it.
            var itounus = Build.Go("Itounus", canvas, typeof(Image));
            Build.Set(locales, "itounusText", Build.Text("ItounusText", itounus.transform));
            Build.Set(director, "numOfItounusText", Build.Text("NumOfItounusText", itounus.transform));
            Build.Set(director, "itounus", itounus);
            var question = Build.Go("QuestionImage", canvas, typeof(Image));
            Build.Text("QuestionText", question.transform, "？");
            Build.Set(director, "questionImage", question);

            Build.Set(director, "dualRainbowFountains", new[] { Build.Go("DualRainbowFountain"), Build.Go("DualRainbowFountain (1)") });
            var players = Build.Go("Players");
            foreach (var info in configs.characterInfos) Build.Go(info["name"], players.transform, typeof(Result.PlayerController));
            Build.Set(director, "players", players);
            Build.Button("OKButton", canvas, director.OnButtonClicked, "OK");
        }
    }
}
