/*
 * Builds the entry screen, whose director posts to RankingUrl or returns to the title. The
 * director gets a scene loader, a loading spinner, screenshot handling and Locales, which receives
 * the labels of the entry and no-entry buttons and the network error text. That error text object
 * is handed to both Locales and the director. Label and LoadingIndicator are public so the ranking
 * scene builds the same parts.
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;

namespace Example
{
    /// <summary>Posting the score to the ranking (at RANKING_URL) or returning to the title.</summary>
    public static class EntryScene
    {
        /// <summary>The ranking server's escape_games address: RANKING_URL, or the stand-in's default.</summary>
        public static string RankingUrl =>
            Environment.GetEnvironmentVariable("RANKING_URL") is { Length: > 0 } url ? url : "http://127.0.0.1:5080/escape_games";

        public static void Setup()
        {
            Scenes.MainCamera();
            var canvas = Build.Canvas("EntryCanvas").transform;
            var director = Build.Add<Entry.EntryDirector>("EntryDirector");
            // postURL is a public field and is set directly from the property.
            director.postURL = RankingUrl;
            Build.Set(director, "sceneLoader", Scenes.SceneLoader());
            Build.Set(director, "loadingIndicator", LoadingIndicator(canvas));
            Build.Screenshots(director.gameObject, director.OnScreenshoted);

            var locales = Build.Add<Entry.Locales>("Locales");
            Build.Set(director, "locales", locales);
            // The buttons get empty captions; Locales is handed each button's text child and fills
            // it.
            Build.Set(locales, "entryText", Label(Build.Button("EntryButton", canvas, director.OnButtonClicked, "")));
            Build.Set(locales, "noEntryText", Label(Build.Button("NoEntryButton", canvas, director.OnButtonClicked, "")));
            var error = Build.Text("NetworkErrorText", canvas);
            Build.Set(locales, "networkErrorText", error);
            Build.Set(director, "networkErrorText", error);
        }

        /// <summary>
        /// Returns the first TextMeshProUGUI found on the button or its children, or null when
        /// there is none.
        /// </summary>
        public static TextMeshProUGUI Label(Component button) => button.GetComponentInChildren<TextMeshProUGUI>();

        /// <summary>The spinner shown while a request runs: an image cycling through eight frames.</summary>
        public static LoadingIndicator LoadingIndicator(Transform canvas)
        {
            var indicator = Build.Go("LoadingIndicator", canvas, typeof(UnityEngine.UI.Image)).AddComponent<LoadingIndicator>();
            Build.Set(indicator, "image", indicator.GetComponent<UnityEngine.UI.Image>());
            // Eight sprites over a 64 x 64 rect with the pivot at (0.5, 0.5), the centre; none of
            // them has a texture.
            Build.Set(indicator, "frames", Enumerable.Range(0, 8).Select(_ => Sprite.Create(null, new Rect(0, 0, 64, 64), Vector2.one / 2)).ToArray());
            return indicator;
        }
    }
}
