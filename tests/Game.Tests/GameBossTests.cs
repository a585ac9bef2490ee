/*
 * Covers the boss stages 3 to 5 through the GameSceneTest helpers. StartAt reloads GameScene at a
 * stage, Play runs frames until the countdown ends, and TakeSword and Hit arm the player and
 * strike. Text commands such as collide, touch, send and wait fake contacts and messages and
 * advance time. Kill counts are written straight into Datas.killCounts to reach spawn quotas
 * without the fighting. Results are read from on-screen texts, component state and names in the
 * hierarchy.
 */
using System.Linq;
using Example;
using Game;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class GameBossTests : GameSceneTest
    {
        [Fact]
        public void StageThreeSnakesBringMedusaWhoseFireCooksWithThePan()
        {
            StartAt(3);
            Do("wait 3.1");
            var chicken = Find<ChickenController>("Chickens/Chicken");
            // Once stage 3 has set up, the chicken has live physics and animation, and the frying
            // pan sits under Items.
            Assert.False(chicken.GetComponent<Rigidbody>().isKinematic);
            Assert.True(chicken.GetComponent<Animator>().enabled);
            Assert.Null(GameObject.Find("Pyramid"));
            Assert.NotNull(GameObject.Find("Items/FryingPanSet"));

            Play();
            TakeSword();
            // With 8 recorded, one more kill still leaves Medusa hidden and a second shows her.
            Datas.killCounts["Snake"] = 8;
            Do("wait 6.1");
            var snakes = Live<SnakeController>();
            Assert.Equal("Chicken", snakes[0].target.tag);
            Hit(snakes[0], 3);
            Assert.False(Find<MedusaController>("Medusa").gameObject.activeSelf);
            Hit(snakes[1], 3);
            var medusa = Find<MedusaController>("Medusa");
            Assert.True(medusa.gameObject.activeSelf);
            // Any snakes still around are gone once she appears.
            Assert.Empty(Live<SnakeController>());

            Do("wait 0.1");
            Hit(medusa, 9);
            Assert.True(medusa.isDead);
            // Her death pushes the fence at a speed of about 5, and three fire clones exist.
            Assert.Equal(5f, Find<Rigidbody>("Fances/Fance").linearVelocity.magnitude, 3);
            Assert.Equal(3, Engine.FindByPath("Fire(Clone)", false).Count());

            // Without the pan the fire hurts; the hamburger heals.
            Do($"send Fire(Clone) OnParticleCollision {P}", "wait 0.3");
            Assert.Equal("99%", Text("LevelText"));
            Do($"collide {P} Hamburger", $"send {P} OnEquipePicked", "wait 0.3");
            Assert.Equal("100%", Text("LevelText"));

            Do($"collide {P} FryingPanSet", $"send {P} OnEquipePicked", "wait 0.6");
            Assert.Equal(PlayerController.Equipes.FryingPan, Player.equipe);
            // With the pan, the fire starts cooking and freezes the player for roughly 4.5 to 5.1
            // s.
            Do($"send Fire(Clone) OnParticleCollision {P}", "wait 0.6");
            Assert.True(Find<Animator>(P + "/Prop_L").GetBool("isCooking"));
            Assert.False(Player.isMovable);
            Do("wait 4.5");
            Assert.True(Player.isMovable);
            Do("wait 8.1");
            Assert.Equal("ステージクリア", Text("GameInfoText"));
        }

        [Theory]
        [InlineData(3, "Medusa")]
        [InlineData(4, "Golem")]
        public void AnAttackingBossKnocksThePlayerAwayFromItself(int stage, string boss)
        {
            StartAt(stage);
            Play();
            // Stage 3 makes its boss directly, while stage 4's golem is switched to attacking by a
            // message.
            if (stage == 3) Director.MakeBoss();
            else Do("send Golem ChangeMode Idle");
            Do("wait 0.1");
            var body = GameObject.Find(boss).transform;
            // The boss is 2 units along +x, so "away" points along -x.
            body.position = Player.transform.position + new Vector3(2f, 0f, 0f);
            var away = Player.transform.position - body.position;
            Do($"touch {P} {boss}", $"collide {P} {boss}");
            // A positive dot product means the knock-back points away from the boss.
            Assert.True(Vector3.Dot(Player.GetComponent<Rigidbody>().linearVelocity, away) > 0f);
        }

        [Fact]
        public void WavingHandsTurnsThePlayerUprightToTheCamera()
        {
            Start("GameScene");
            Do("wait 0.1");
            // The camera is behind the player on -z, so facing it means forward.z close to -1.
            Camera.main.transform.position = Player.transform.position + new Vector3(0f, 3f, -8f);
            Player.SetWaveHands();
            Do("wait 0.6");
            Assert.True(Player.transform.forward.z < -0.999f);
            Assert.True((Player.transform.rotation * Vector3.up).y > 0.999f);
        }

        /// <summary>Four sword hits on every live small enemy.</summary>
        private static void HitAllSmallEnemies()
        {
            // ToList fixes the set of enemies before any hit can remove or spawn one.
            foreach (var enemy in Live<SpiderController>().Cast<Component>().Concat(Live<FrogController>()).Concat(Live<GhostController>())
                         .Concat(Live<SnakeController>()).Concat(Live<SkeletonController>()).ToList())
                Hit(enemy, 4);
        }

        [Fact]
        public void StageFourQuotasRaiseTheGolemOnceTheBombLiesTheSwordDownsItAndTheBombBlowsItUp()
        {
            StartAt(4);
            Play();
            // Stage 3 leaves the pan under Items; the sword taken after it throws the pan back there, active.
            Find<Transform>("FryingPanSet").SetParent(GameObject.Find("Items").transform);
            Do($"collide {P} FryingPanSet", $"send {P} OnEquipePicked");
            TakeSword();
            // Unity's bool conversion of a GameObject is true while it exists.
            Assert.True(GameObject.Find("Items/FryingPanSet"));
            Hit(Find<HeadstoneController>("Ruins/Headstone"), 5);
            var golem = Find<GolemController>("Golem");
            // At most 250 rounds of 0.5 s (125 s) of clearing small enemies while the golem waits.
            for (var i = 0; i < 250 && golem.mode == GolemController.Modes.Wait; i++)
            {
                HitAllSmallEnemies();
                Do("wait 0.5");
            }
            Assert.Equal(GolemController.Modes.Rise, golem.mode);
            Assert.NotNull(GameObject.Find("Items/Bomb"));
            var quotas = Build.Asset<Configs>().golemAppearConditions[0];
            // When it rises, every kill quota of the first set is met.
            Assert.All(quotas, q => Assert.True(Datas.killCounts[q.Key] >= q.Value));
            Assert.Empty(Live<SpiderController>().Where(s => !s.isDeath));

            Do("send Golem ChangeMode Idle");
            Hit(golem, 13);
            Assert.True(golem.isDeath);
            Do($"collide {P} Bomb", $"send {P} OnEquipePicked");
            Assert.Equal(PlayerController.Equipes.Bomb, Player.equipe);
            // Touch, use, touch: the bomb is used while the player is in contact with the golem.
            Do($"touch {P} Golem", $"send {P} OnUsedEquipe", $"touch {P} Golem", "wait 0.1");
            // A destroyed Unity object compares as false.
            Assert.False(golem);
            Assert.NotNull(GameObject.Find("Bosses/Fleck 0"));
            Do("wait 8.5");
            Assert.Equal("ステージクリア", Text("GameInfoText"));
            Do("wait 8");
            // Clearing stage 4 moves on to stage 5, whose scene has sea water.
            Assert.Equal(5, Director.stageNo);
            Assert.True(GameObject.Find("SeaWater"));
        }

        [Fact]
        public void StageFiveItounusFightsFromTheBoatAndBoardingItLeadsToTheEnding()
        {
            StartAt(5);
            Do("wait 3.1");
            Assert.True(GameObject.Find("SeaWater") && GameObject.Find("Step") && !GameObject.Find("InvertMesh"));
            var boat = GameObject.Find("single boat").transform;
            // The boat starts far off along z and sits at (6, 0, 0) once play begins.
            Assert.True(boat.position.z > 25f);
            Play();
            Assert.Equal(new Vector3(6f, 0f, 0f), boat.position);
            var itounus = Find<ItounusController>("Itounus");
            Assert.Equal(ItounusController.Modes.JumpOff, itounus.mode);
            Assert.Equal("Bosses", itounus.transform.parent.name);

            // Landing on the step and then a shot message make Itounus fire. The bullet's velocity
            // points toward the player.
            Do("collide Itounus Step", "wait 1.1", "send Itounus OnShoted");
            Assert.Equal("Itounus", itounus.tag);
            var bullet = GameObject.Find("Bullet(Clone)").GetComponent<Rigidbody>();
            Assert.True(Vector3.Dot(bullet.linearVelocity, Player.transform.position - bullet.position) > 0f);
            Do($"collide {P} Bullet(Clone)", "wait 0.3");
            // A bullet hit drops the level to 96%.
            Assert.Equal("96%", Text("LevelText"));

            TakeSword();
            Hit(itounus, 9);
            Assert.True(itounus.isDead);
            var arrow = Find<Renderer>("ArrowSign/Arrow/ArrowRenderer");
            Assert.True(arrow.gameObject.activeInHierarchy);
            // Four samples 0.5 s apart that hold both true and false show the arrow blinking.
            var shown = Enumerable.Range(0, 4).Select(_ => { Do("wait 0.5"); return arrow.enabled; }).ToList();
            Assert.Contains(true, shown);
            Assert.Contains(false, shown);

            // Stepping on the step and then the boat parents the player to the boat, and the arrow
            // stays lit.
            Do($"collide {P} Step", "wait 1.1", $"collide {P} single boat", "wait 1.1");
            Assert.Same(boat, Player.transform.parent);
            Assert.True(arrow.enabled);
            Do("wait 9");
            Assert.Equal("ゲームクリアー", Text("GameInfoText"));
            Do("wait 8");
            // The player's head then turns to the camera, and the ending scene is loaded.
            Assert.Same(Camera.main.transform, Player.GetComponent<VRM.VRMLookAtHead>().Target);
            Do("wait 8");
            Assert.Contains("scene EndingScene", Output.ToString());
        }
    }
}
