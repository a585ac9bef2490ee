/*
 * Builds the character and difficulty select scene and wires SelectDirector and Select.Locales to
 * it by field name. The director gets configs, a scene loader, the screenshot hook, three prefab
 * templates, the pointer areas, the texts, the two buttons and the music info. Locales gets the
 * same configs to read character data, plus the texts it rewrites per language, including the very
 * operationInfo array the director holds, so both refer to one pair of texts.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Character and difficulty select. Pointer areas (screen pixels, 1920 x 1080): LeftSendImage x 60-260,
    /// RightSendImage x 1660-1860, both y 390-690; DoRotationImage x 280-520, y 420-660.
    /// </summary>
    public static class SelectScene
    {
        public static void Setup()
        {
            Scenes.MainCamera();
            var canvas = Build.Canvas("SelectCanvas").transform;
            var director = Build.Add<Select.SelectDirector>("SelectDirector");
            var configs = Build.Asset<Configs>();
            Build.Set(director, "configs", configs);
            Build.Set(director, "sceneLoader", Scenes.SceneLoader());
            Build.Screenshots(director.gameObject, director.OnScreenshoted);

            // Prefabs: active templates under an inactive holder, so that their clones are active.
            var prefabs = Build.Go("Prefabs");
            // Deactivating the holder before the templates are added leaves them inactive in the
            // hierarchy, so their components stay idle while they wait to be cloned.
            prefabs.SetActive(false);
            Build.Set(director, "charaBoardPrefab", Build.Go("CharaBoard", prefabs.transform, typeof(MeshRenderer)));
            Build.Set(director, "difficultyTextPrefab", Build.Go("DifficultyText", prefabs.transform, typeof(TextMeshPro)));
            Build.Set(director, "starParticlePrefab", Build.Go("StarParticle", prefabs.transform, typeof(ParticleSystem)));

            // Index 0 is the left area, 1 the right. Traced through Area on a 1920-wide screen: x
            // -800 puts the centre at 960 - 800 = 160, and width 200 spans 60 to 260; height 300
            // about the centre 540 spans 390 to 690.
            Build.Set(director, "lrSendImages", new[] { Area("LeftSendImage", canvas, -800, 200, 300), Area("RightSendImage", canvas, 800, 200, 300) });
            Build.Set(director, "doRotationImage", Area("DoRotationImage", canvas, -560, 240, 240));
            Build.Set(director, "userNameText", Build.Text("UserNameText", canvas));

            var info = Build.Go("OperationInfoPanel", canvas);
            // The order, difficulty then start, must match the inner arrays of
            // Locales.operationInfoTextList, which SetSubLocale reads by the same index.
            var infoTexts = new[] { Build.Text("DifficultyInfoText", info.transform), Build.Text("StartInfoText", info.transform) };
            Build.Set(director, "operationInfoPanel", info);
            Build.Set(director, "operationInfoTexts", infoTexts);
            var decision = Build.Button("DecisionButton", canvas, director.OnButtonClicked);
            var cancel = Build.Button("CancelButton", canvas, director.OnButtonClicked);
            Build.Set(director, "decisionButton", decision);
            Build.Set(director, "cancelButton", cancel);

            Build.Set(director, "musicInfo", Scenes.MusicInfo(canvas));

            var locales = Build.Add<Select.Locales>("Locales", canvas);
            Build.Set(locales, "configs", configs);
            Build.Set(locales, "characterNameText", Build.Text("CharacterNameText", canvas));
            Build.Set(locales, "characterStatusText", Build.Text("CharacterStatusText", canvas));
            Build.Set(locales, "characterHobbyText", Build.Text("CharacterHobbyText", canvas));
            Build.Set(locales, "operationInfoTexts", infoTexts);
            // The button labels are children of the buttons, so a language change relabels them
            // without touching the click wiring.
            Build.Set(locales, "decisionButtonText", Build.Text("DecisionText", decision.transform));
            Build.Set(locales, "cancelButtonText", Build.Text("CancelText", cancel.transform));
            Build.Set(locales, "userNameLabelText", Build.Text("UserNameLabelText", canvas));
            Build.Set(director, "locales", locales);
        }

        /// <summary>An image the pointer can be over: centred x pixels right of the screen's centre.</summary>
        private static Image Area(string name, Transform canvas, float x, float w, float h)
        {
            var image = Build.Add<Image>(name, canvas);
            var rect = (RectTransform)image.transform;
            rect.sizeDelta = new Vector2(w, h);
            rect.anchoredPosition = new Vector2(x, 0);
            return image;
        }
    }
}
