using Game;
using ScriptableEvent;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The five stages: GameDirector (its texts, surface, sea, step and items filled in), the ground (tag Stage), one
    /// player per character name with its hand props, the stage sets, the creators with their enemy prefabs, the
    /// bosses, the boat "single boat" with Itounus aboard, the arrow sign and the HUD (countdown, score, HP gauge,
    /// heatmap, music info, operation panel). Names for commands: the player (Ohajiki_Hajiko_SD), its sword's Blade,
    /// Ground, Prop_03_GreatSword, Headstone, TreasureBox, FryingPanSet, Hamburger, Medusa, Golem, Itounus, Step,
    /// single boat; clones are named like Spider(Clone), FrogSet(Clone)/Frog, Ghost(Clone), Fire(Clone), Bullet(Clone).
    /// </summary>
    public static class GameScene
    {
        public static void Setup()
        {
            Scenes.MainCamera();
            var canvas = Build.Canvas("GameCanvas").transform;
            var d = Build.Add<GameDirector>("GameDirector");
            var configs = Build.Asset<Configs>();
            var locales = Build.Add<Game.Locales>("Locales");
            Set(d, "configs", configs, "sceneLoader", Scenes.SceneLoader(), "musicInfo", Scenes.MusicInfo(canvas), "locales", locales);
            Build.Screenshots(d.gameObject, d.OnScreenshoted);
            // The ground ray hits nothing here: a collision with this Stage-tagged ground lets the player run and jump.
            Build.Go("Ground").tag = "Stage";
            var prefabs = Build.Go("Prefabs");
            prefabs.SetActive(false);
            var p = prefabs.transform;

            // HUD
            var countDown = Build.Go("DOCountDown", canvas, typeof(AudioSource)).AddComponent<DOCountDown.DOCountDown>();
            var countDownEnd = Build.Asset<GameEvent>("CountDownEnd");
            Set(countDown, "ses", new AudioClip[2], "doCountDownEnd", countDownEnd);
            Build.Listen(d.gameObject, countDownEnd, d.OnCountDownEnded);
            var scoring = Build.Add<Scoring.Scoring>("Scoring", canvas);
            Set(scoring, "gameDirector", d, "canvas", canvas.gameObject, "scores", Build.Asset<Scores>(),
                "scorePrefab", Build.Go("Point", p, typeof(TextMeshProUGUI)), "comboPrefab", Build.Go("Combo", p, typeof(TextMeshProUGUI)));
            var heatmaps = Build.Add<Heatmaps.Heatmaps>("Heatmaps", canvas);
            heatmaps.gradient.SetKeys(new[] { new GradientColorKey(Color.blue, 0f), new GradientColorKey(Color.yellow, 0.5f), new GradientColorKey(Color.red, 1f) }, new[] { new GradientAlphaKey(1f, 0f) });
            var gauge = Build.Go("HPLevelGauge", canvas, typeof(AudioSource), typeof(Coffee.UIEffects.UIEffect), typeof(Coffee.UIEffects.UIEffectTweener)).AddComponent<LevelGauge.LevelGauge>();
            Build.Go("Fill", Build.Go("Slider", gauge.transform, typeof(Slider)).transform, typeof(Image));
            var panel = Build.Go("OperationPanel", canvas);
            Build.Button("RetryButton", panel.transform, d.OnButtonClicked, "Retry");
            Build.Button("EndButton", panel.transform, d.OnButtonClicked, "End");
            Set(d, "doCountDown", countDown, "heatmaps", heatmaps, "operationPanel", panel);

            var players = Build.Go("Players");
            Set(d, "players", players);
            foreach (var info in configs.characterInfos) Player(info["name"], players.transform, d, scoring, gauge);
            Item("Prop_03_GreatSword", null).transform.position = new Vector3(1f, 0f, 1f);

            // Enemies: prefabs under the inactive holder, so that their clones are active.
            var skeletonCreator = Creator<SkeletonCreator>(d, "skeletonPrefab", Enemy<SkeletonController>("Skeleton", p).gameObject);
            Creator<SpiderCreator>(d, "spiders", new[] { Breakable(Enemy<SpiderController>("Spider", p), 1).gameObject });
            var frog = Build.Go("FrogSet", p);
            Enemy<FrogController>("Frog", frog.transform);
            Build.Go("Soil", Build.Go("Soils", frog.transform).transform, typeof(MeshRenderer));
            Build.Go("FrogHole", frog.transform);
            Build.Go("FrogGyro", frog.transform);
            Creator<FrogCreator>(d, "frogPrefab", frog);
            var ghost = Enemy<GhostController>("Ghost", p);
            var bomb = Item("Bomb", ghost.transform);
            Build.Go("particle", bomb.transform);
            Set(ghost, "key", Item("key_gold", ghost.transform), "bomb", bomb);
            Creator<GhostCreator>(d, "ghosts", new[] { ghost.gameObject });
            Creator<SnakeCreator>(d, "snakePrefab", Enemy<SnakeController>("Snake", p).gameObject);

            // Stage sets: the graveyards' headstones spawn skeletons, stage 3 holds chickens, fences and the kitchen.
            var graveyard = Graveyard("Graveyard", skeletonCreator);
            Set(Build.Go("TreasureBox", graveyard.transform, typeof(Animator)).AddComponent<TreasureBox>(), "gameDirector", d);
            var chickens = Build.Go("Chickens");
            Build.Go("Pyramid", chickens.transform, typeof(Rigidbody));
            for (var i = 0; i < 3; i++) Build.Go("Chicken", chickens.transform, typeof(Animator), typeof(ChickenController)).tag = "Chicken";
            var fences = Build.Go("Fances");
            for (var i = 0; i < 4; i++) Build.Go("Fance", fences.transform, typeof(Rigidbody)).transform.position = Quaternion.Euler(0f, 90f * i, 0f) * Vector3.forward * 4f;
            var kitchen = Build.Go("Kitchen");
            Item("FryingPanSet", kitchen.transform);
            Item("Hamburger", kitchen.transform);
            Set(d, "stage1Sets", new[] { Build.Go("Rocks") }, "stage2Sets", new[] { graveyard }, "stage3Sets", new[] { chickens, fences, kitchen },
                "stage4Sets", new[] { Graveyard("Ruins", skeletonCreator) }, "stage5Sets", new[] { Build.Go("Beach") });

            // Bosses, the boat with Itounus aboard, the arrow sign.
            var bosses = Build.Go("Bosses");
            var fire = Build.Go("Fire", p, typeof(ParticleSystem), typeof(FireController));
            var medusa = Set(Enemy<MedusaController>("Medusa", bosses.transform), "fireParticle", fire);
            var golem = Breakable(Enemy<GolemController>("Golem", bosses.transform), 1);
            var boat = Build.Go("single boat").AddComponent<Boat>();
            boat.transform.position = new Vector3(6f, 0f, 0f);
            var itounus = Build.Go("Itounus", boat.transform, typeof(Animator)).AddComponent<ItounusController>();
            var rifle = Build.Go("AssaultRifle", itounus.transform);
            Build.Go("223", rifle.transform, typeof(MeshRenderer));
            var bullet = Build.Go("Bullet", p, typeof(BulletController));
            bullet.tag = "Bullet";
            Set(itounus, "assaultRifle", rifle, "bulletPrefab", bullet);
            Set(Creator<BossCreator>(d, "bosses", bosses), "medusaController", medusa, "golemController", golem, "itounusController", itounus);
            Set(boat, "gameDirector", d);
            Set(d, "boat", boat, "arrowSignController", Build.Go("Arrow", Build.Go("ArrowSign").transform).AddComponent<ArrowSignController>());
        }

        /// <summary>Sets fields as the inspector does: name, value, name, value...</summary>
        private static T Set<T>(T target, params object[] fields)
        {
            for (var i = 0; i < fields.Length; i += 2) Build.Set(target, (string)fields[i], fields[i + 1]);
            return target;
        }

        /// <summary>A creator wired to the director (its field named after the type), the configs and its prefab.</summary>
        private static T Creator<T>(GameDirector d, string field, object prefab) where T : MonoBehaviour
        {
            var creator = Set(Build.Add<T>(typeof(T).Name), "gameDirector", d, "configs", Build.Asset<Configs>(), field, prefab);
            Build.Set(d, char.ToLowerInvariant(typeof(T).Name[0]) + typeof(T).Name.Substring(1), creator);
            return creator;
        }

        /// <summary>An enemy tagged with its name, with an Animator beside its controller.</summary>
        private static T Enemy<T>(string name, Transform parent) where T : Component
        {
            var go = Build.Go(name, parent, typeof(Animator));
            go.tag = name;
            return go.AddComponent<T>();
        }

        /// <summary>A Body child that Breaker splits into pieces; numOfToParent 1 destroys the owner.</summary>
        private static T Breakable<T>(T owner, int numOfToParent) where T : Component
        {
            var body = Build.Go("Body", owner.transform, typeof(MeshRenderer));
            body.AddComponent<MeshFilter>().mesh = new Mesh
            {
                vertices = new[] { Vector3.zero, Vector3.up, Vector3.right }, normals = new Vector3[3], uv = new Vector2[3],
                triangles = new[] { 0, 1, 2 }
            };
            Build.Set(body.AddComponent<Breaker>(), "numOfToParent", numOfToParent);
            return owner;
        }

        /// <summary>A pickable item: tag Item, with a Rigidbody.</summary>
        private static GameObject Item(string name, Transform parent)
        {
            var go = Build.Go(name, parent, typeof(Rigidbody));
            go.tag = "Item";
            return go;
        }

        private static GameObject Graveyard(string name, SkeletonCreator creator)
        {
            var set = Build.Go(name);
            for (var i = 0; i < 2; i++)
            {
                var headstone = Breakable(Build.Go("Headstone", set.transform).AddComponent<HeadstoneController>(), 0);
                headstone.tag = "Structure";
                Build.Set(headstone, "skeletonCreator", creator);
            }
            return set;
        }

        /// <summary>A player (tag Player) with the held copies of every item in its hands; the sword's Blade scores.</summary>
        private static void Player(string name, Transform parent, GameDirector d, Scoring.Scoring scoring, LevelGauge.LevelGauge gauge)
        {
            var go = Build.Go(name, parent);
            go.tag = "Player";
            var propL = Build.Go("Prop_L", go.transform, typeof(Animator));
            var propR = Build.Go("Prop_R", go.transform);
            Build.Go("Prop_FryingPan", propL.transform);
            var sword = Build.Go("Prop_03_GreatSword", propR.transform);
            Set(Build.Go("Blade", sword.transform).AddComponent<Sword>(), "gameDirector", d, "scoring", scoring);
            foreach (var item in new[] { "key_gold", "Hamburger", "Prop_R_Spatula_01" }) Build.Go(item, propR.transform);
            Build.Go("particle", Build.Go("Bomb", propR.transform).transform);
            Set(go.AddComponent<PlayerController>(), "propL", propL, "propR", propR, "gameDirector", d, "hpLevelGauge", gauge);
        }
    }
}
