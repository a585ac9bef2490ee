/*
 * Builds the ranking screen. The director reads the list from the same address the entry scene
 * posts to, and gets configs, scores, a scene loader, music info, a loading spinner, an error text
 * and a list view. The spinner and the return button's label come from EntryScene's helpers, so
 * both screens share those parts. Locales fills the return button's empty caption.
 */
using UnityEngine;
using UnityEngine.UI;
using VALMEBEX;

namespace Example
{
    /// <summary>The ranking list read from RANKING_URL, and the return button.</summary>
    public static class RankingScene
    {
        public static void Setup()
        {
            Scenes.MainCamera();
            var canvas = Build.Canvas("RankingCanvas").transform;
            var director = Build.Add<Ranking.RankingDirector>("RankingDirector");
            director.getURL = EntryScene.RankingUrl;
            var locales = Build.Add<Ranking.Locales>("Locales", canvas);
            Build.Set(director, "locales", locales);
            Build.Set(director, "configs", Build.Asset<Configs>());
            Build.Set(director, "scores", Build.Asset<Scores>());
            Build.Set(director, "sceneLoader", Scenes.SceneLoader());
            Build.Set(director, "musicInfo", Scenes.MusicInfo(canvas));
            Build.Set(director, "loadingIndicator", EntryScene.LoadingIndicator(canvas));
            Build.Set(director, "networkErrorText", Build.Text("NetworkErrorText", canvas));
            Build.Set(director, "rankingListView", ListView(canvas));
            Build.Screenshots(director.gameObject, director.OnScreenshoted);
            Build.Set(locales, "returnButtonText", EntryScene.Label(Build.Button("ReturnButton", canvas, director.OnButtonClicked, "")));
        }

        /// <summary>
        /// A vertical RecyclerView of 1600 x 800 whose rows (1600 x 80, placed from the top left) are cloned from a
        /// RankingListItem held under an inactive Prefabs object, as a prefab asset would be.
        /// </summary>
        private static RankingListView ListView(Transform canvas)
        {
            var view = Build.Add<RankingListView>("RankingListView", canvas);
            var recycler = Build.Add<RecyclerView>("RecyclerView", view.transform);
            var viewport = (RectTransform)Build.Go("Viewport", recycler.transform).transform;
            viewport.sizeDelta = new Vector2(1600, 800);
            // Content runs along the viewport's top edge with its pivot at the top centre and zero
            // size, so it matches the viewport's 1600 width and starts at zero height.
            var content = (RectTransform)Build.Go("Content", viewport).transform;
            (content.anchorMin, content.anchorMax, content.pivot, content.sizeDelta) = (new(0, 1), Vector2.one, new(0.5f, 1), Vector2.zero);
            // The ScrollRect on the RecyclerView's object gets the same viewport and content as
            // the RecyclerView.
            var scroll = recycler.GetComponent<ScrollRect>();
            (scroll.viewport, scroll.content) = (viewport, content);
            Build.Set(recycler, "viewport", viewport);
            Build.Set(recycler, "content", content);
            // Padding and divider are not zero here: 10, 10, 0, 0 and 4, 0, where the demo list
            // uses all zeros.
            recycler.padding = new RecyclerView.Padding(10, 10, 0, 0);
            recycler.divider = new RecyclerView.Divider(4, 0);

            var prefabs = Build.Go("Prefabs");
            // The inactive holder hides the row template without deactivating it, so rows cloned
            // from it start active.
            prefabs.SetActive(false);
            var item = Build.Add<RankingListItem>("RankingListItem", prefabs.transform);
            var rect = (RectTransform)item.transform;
            (rect.anchorMin, rect.anchorMax, rect.sizeDelta) = (new(0, 1), new(0, 1), new(1600, 80));
            Build.Set(view, "recyclerView", recycler);
            Build.Set(view, "item", item);
            return view;
        }
    }
}
