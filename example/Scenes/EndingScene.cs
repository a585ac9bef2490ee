using System.Collections.Generic;
using Ending;
using TMPro;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// The staff roll over the sea: the roll panel in a full-height viewport, the boat bringing the players home
    /// along its markers, the friends on the shore, two sea pieces and the orca. The video player and the
    /// structures shown at the return are filled in as children of the director.
    /// </summary>
    public static class EndingScene
    {
        public static void Setup()
        {
            var camera = Scenes.MainCamera();
            camera.transform.position = new Vector3(0, 8, -30);
            var director = Build.Add<EndingDirector>("EndingDirector");
            Build.Set(director, "mainCamera", camera);
            Build.Set(director, "sceneLoader", Scenes.SceneLoader());
            Build.Screenshots(director.gameObject, director.OnScreenshoted);
            Build.Set(director, "tMP_FontAssets", new[] { Build.Asset<TMP_FontAsset>("StaffFont SDF"), Build.Asset<TMP_FontAsset>("StaffTitleFont SDF") });

            var canvas = Build.Canvas("EndingCanvas").transform;
            var viewport = (RectTransform)Build.Go("Viewport", canvas).transform;
            viewport.anchorMin = new Vector2(0.5f, 0f);
            viewport.anchorMax = new Vector2(0.5f, 1f);
            viewport.sizeDelta = new Vector2(1200, 0);
            var panel = (RectTransform)Build.Go("StaffRollPanel", viewport).transform;
            panel.anchorMin = panel.anchorMax = panel.pivot = new Vector2(0.5f, 1f);
            panel.sizeDelta = new Vector2(1200, 0);
            Build.Set(director, "staffRollPanel", panel.gameObject);
            Build.Button("SkipButton", canvas, director.OnButtonClicked, "SKIP");
            var locales = Build.Add<Locales>("Locales", canvas);
            Build.Set(locales, "userNameLabelText", Build.Text("UserNameLabelText", canvas));
            Build.Set(director, "locales", locales);
            Build.Set(director, "userNameText", Build.Text("UserNameText", canvas));

            // Prefabs: active templates under an inactive holder, so that their clones are active.
            var prefabs = Build.Go("Prefabs");
            prefabs.SetActive(false);
            var staffText = Build.Add<TextMeshProUGUI>("StaffText", prefabs.transform);
            ((RectTransform)staffText.transform).sizeDelta = new Vector2(1200, 0);  // height from the text
            Build.Set(director, "staffTextPrefab", staffText.gameObject);

            // The boat carries the players home through its markers; the friends wait on the shore.
            var boat = Build.Add<BoatController>("Boat");
            boat.transform.position = new Vector3(-130, 0, 40);
            var markers = Build.Go("Markers");
            Build.Set(boat, "makers", new List<GameObject>
            {
                Marker(markers, -90, 30), Marker(markers, -50, 15), Marker(markers, -20, 5), Marker(markers, 0, 0)
            });
            Build.Set(director, "boatController", boat);
            var players = Build.Go("Players", boat.transform);
            var friends = Build.Go("Friends");
            var x = -7.5f;
            foreach (var character in Build.Asset<Configs>().characterInfos)
            {
                Build.Go(character["name"], players.transform);
                Build.Add<VRM.VRMLookAtHead>(character["name"], friends.transform).transform.position = new Vector3(x += 3, 0, -10);
            }
            Build.Set(director, "players", players);
            Build.Set(director, "friends", friends);

            var sea = Build.Add<SeaWaterController>("SeaWaters");
            var waters = new List<GameObject> { Build.Go("SeaWater1", sea.transform), Build.Go("SeaWater2", sea.transform) };
            waters[1].transform.position = new Vector3(1000, 0, 0);
            Build.Set(sea, "seaWaters", waters);
            Build.Set(director, "seaWaterController", sea);

            var orca = Build.Add<OrcaController>("Orca");
            orca.transform.position = new Vector3(20, -2, 60);
            Build.Set(orca, "bigSplashPrefab", Build.Go("BigSplash", prefabs.transform));
        }

        private static GameObject Marker(GameObject parent, float x, float z)
        {
            var marker = Build.Go("Marker", parent.transform);
            marker.transform.position = new Vector3(x, 0, z);
            return marker;
        }
    }
}
