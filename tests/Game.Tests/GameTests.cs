/*
 * GameSceneTest adds helpers to drive GameScene, and GameTests covers stages one and two, the
 * player's controls, damage, retry and end. StartAt starts the scene and then loads it again right
 * away, so stageNo and limitTimes can be set on the new director before its Start runs. Play then
 * steps frames while the private _isTimerStop flag holds, and Hit enables the blade for one swing
 * and touches the target once a frame. Director, Player and Datas are looked up on every access
 * because scenes are reloaded. Live includes inactive objects but skips the Prefabs templates that
 * tests edit.
 */
using System.Linq;
using Example;
using Game;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>GameScene as the example builds it, with helpers to reach a stage and to fight.</summary>
    public abstract class GameSceneTest : GameTest
    {
        /// <summary>
        /// Name of the player's object, used in command paths.
        /// </summary>
        protected const string P = "Ohajiki_Hajiko_SD";
        /// <summary>
        /// Looked up on each access, since StartAt, Retry and End replace the scene's director.
        /// </summary>
        protected static GameDirector Director => Object.FindAnyObjectByType<GameDirector>();
        protected static PlayerController Player => Find<PlayerController>(P);
        protected static Datas Datas => Director.datas;
        protected static GameObject Blade => Engine.FindByPath(P + "/Prop_R/Prop_03_GreatSword/Blade", false).First();

        /// <summary>
        /// GameScene loaded again at stage (as SceneLoader hands datas.stageNo over), its Start still to come; limits
        /// shorten the stages.
        /// </summary>
        protected void StartAt(int stage, params float[] limits)
        {
            // The first load boots the engine. The second gives a fresh director whose Start has
            // not run yet.
            Start("GameScene");
            Engine.LoadSceneNow("GameScene");
            Director.stageNo = stage;
            // Stage times, one per stage: 60, 2, 2, 2, 2 gives stage 1 a minute and later stages 2
            // s.
            if (limits.Length > 0) Build.Set(Director, "limitTimes", limits);
        }

        /// <summary>Runs frames until the countdown has ended and the stage's timer runs.</summary>
        protected static void Play()
        {
            // Capped at 3000 frames so that a timer that never starts cannot hang the test.
            for (var i = 0; i < 3000 && Build.Get<bool>(Director, "_isTimerStop"); i++) Engine.Frame();
        }

        protected void TakeSword() => Do($"collide {P} Prop_03_GreatSword", $"send {P} OnEquipePicked");

        /// <summary>Sword hits on target during one swing (the blade's hit box is on only then), one a frame.</summary>
        protected static void Hit(Component target, int times = 1)
        {
            // Attack mode 1 enables the blade's box collider, and mode 0 disables it again, as the
            // sword test checks.
            Player.SetAttack(1);
            // Unity's bool check on target stops hitting once the target is destroyed.
            for (var i = 0; i < times && target; i++)
            {
                Physics.Touch(Blade, target.gameObject);
                Engine.Frame();
            }
            Player.SetAttack(0);
        }

        /// <summary>The scene's T components, inactive ones included, prefabs excluded.</summary>
        protected static T[] Live<T>() where T : Component =>
            Object.FindObjectsByType<T>(FindObjectsInactive.Include, FindObjectsSortMode.None).Where(c => c.transform.root.name != "Prefabs").ToArray();
    }

    public class GameTests : GameSceneTest
    {
        [Fact]
        public void SetsRiseThenTitleTaskAndCountdownStartTheTimer()
        {
            Start("GameScene");
            var rocks = GameObject.Find("Rocks").transform;
            // The rocks start at -4.2 and are up at 0 after 3.2 s.
            Assert.Equal(-4.2f, rocks.position.y, 3);
            Do("wait 3.2");
            Assert.Equal(0f, rocks.position.y, 3);
            Assert.Equal("ステージ1", Text("GameInfoText"));
            Do("wait 4");
            Assert.Equal("1分間なんとかして耐えろ！", Text("TaskText"));
            var numbers = new System.Collections.Generic.List<string>();
            // Collects each distinct countdown number while the timer is stopped, for at most 600
            // frames.
            for (var i = 0; i < 600 && Build.Get<bool>(Director, "_isTimerStop"); i++, Engine.Frame())
                if (Text("NumberText") is { } n && !numbers.Contains(n)) numbers.Add(n);
            Assert.Equal(new[] { "3", "2", "1" }, numbers);
            Assert.Equal("スタート", Text("SignText"));
            Do("wait 2");
            // 57 or 58 s left after 2 s, allowing for the frames between the countdown's end and
            // the timer starting.
            Assert.Matches(@"^残り時間: 5[78]\.\d\d秒$", Text("RemainingTimeText"));
        }

        [Fact]
        public void OnTheGroundArrowsRunSpaceJumpsAndVPoses()
        {
            Start("GameScene");
            var rb = Player.GetComponent<Rigidbody>();
            var animator = Player.GetComponent<Animator>();
            Do("hold RightArrow", "wait 0.1");
            // Before touching the ground, holding the arrow gives no velocity.
            Assert.Equal(Vector3.zero, rb.linearVelocity);

            Do($"collide {P} Ground", "wait 0.5");
            // Once grounded, running right is 4 along +x, and releasing stops at once.
            Assert.Equal(new Vector3(4f, 0f, 0f), rb.linearVelocity);
            Assert.True(Player.transform.forward.x > 0.99f);
            Assert.True(animator.GetBool("isRun"));
            Do("release RightArrow");
            Assert.Equal(Vector3.zero, rb.linearVelocity);

            Do("key Space");
            // A jump sets the vertical velocity to 120.
            Assert.Equal(120f, rb.linearVelocity.y);
            Do("key V");
            Assert.True(animator.IsTriggerSet("isVictory"));
        }

        [Fact]
        public void StageOneSpawnsToTheCapAndIsClearedWhenTheMinuteRunsOut()
        {
            Start("GameScene");
            Play();
            int Enemies() => Live<SpiderController>().Length + Live<FrogController>().Length;
            Do("wait 0.9");
            Assert.Equal(0, Enemies());
            Do("wait 2.2");
            Assert.True(Live<SpiderController>().Length >= 1);
            for (var t = 0; t < 57; t++)
            {
                Do("wait 1");
                // Each second the number of spiders and frogs stays at 12 or fewer and matches
                // Datas.smallEnemyCount.
                Assert.True(Enemies() <= 12 && Datas.smallEnemyCount == Enemies());
            }
            Assert.Equal(12, Enemies());

            Do("wait 8");
            Assert.Equal("ステージクリア", Text("GameInfoText"));
            // Clearing removes the enemies, lowers the rocks again and moves on to stage 2.
            Assert.Equal(0, Enemies());
            Do("wait 8");
            Assert.Equal(-4.2f, GameObject.Find("Rocks").transform.position.y, 3);
            Assert.Equal(2, Datas.stageNo);
            Do("wait 3.1");
            Assert.Equal("ステージ2", Text("GameInfoText"));
        }

        [Fact]
        public void EasyHoldsHalfAsManySmallEnemiesAsNormal()
        {
            Start("GameScene");
            Datas.difficulty = global::Datas.Difficulty.Easy;
            Play();
            Do("wait 50");
            // Easy caps at 6, half of the 12 seen on normal.
            Assert.Equal(6, Live<SpiderController>().Length + Live<FrogController>().Length);
        }

        [Fact]
        public void EnemiesLeavingTheViewFreeTheirPlaceUnderTheCap()
        {
            Start("GameScene");
            // A frog every 0.5 s, so frogs exist by 3.1 s.
            Build.Asset<Configs>().frogGenTimeRanges[0] = new[] { 0.5f, 0.5f };
            Play();
            // Leaving view removes one spider and one frog.
            Do("wait 3.1", "send Spider(Clone) OnBecameInvisible", "send FrogSet(Clone)/Frog OnBecameInvisible");
            Assert.Equal(Live<SpiderController>().Length + Live<FrogController>().Length, Datas.smallEnemyCount);
            // Each frog is removed together with its FrogSet, so the counts stay equal.
            Assert.Equal(Live<FrogController>().Length, Engine.FindByPath("FrogSet(Clone)", true).Count());
        }

        [Fact]
        public void SnakesStoppedAndRunAgainSpawnAtOneRate()
        {
            StartAt(3);
            // One snake a second. Stopping and running again must not double the rate, so 3.5 s
            // gives 3 snakes.
            Build.Asset<Configs>().snakeGenTimeRanges[0] = new[] { 1f, 1f };
            Play();
            var creator = Find<SnakeCreator>("SnakeCreator");
            creator.Stop();
            creator.Run();
            Do("wait 3.5");
            Assert.Equal(3, Live<SnakeController>().Length);
        }

        [Fact]
        public void AGhostPickingFreeFlightFlies()
        {
            StartAt(2);
            // Setting the weights on the prefab makes every ghost spawned from it pick the fourth
            // mode.
            Build.Set(Find<GhostController>("Prefabs/Ghost"), "modeWeights", new[] { 0, 0, 0, 1 });
            Play();
            Do("wait 4.5");
            var ghost = Live<GhostController>()[0];
            Assert.True(ghost.GetComponent<Animator>().GetBool("isFly"));
            Assert.True(ghost.GetComponent<Rigidbody>().linearVelocity.magnitude > 0f);
        }

        [Fact]
        public void SwordKillsScoreAndKillsWithinHalfASecondMakeACombo()
        {
            Start("GameScene");
            TakeSword();
            Assert.Equal(PlayerController.Equipes.Sword, Player.equipe);
            Do("key Enter");
            Assert.Equal(1, Player.GetComponent<Animator>().GetInteger("isAttackSword"));
            Assert.True(Blade.GetComponent<BoxCollider>().enabled);
            Do($"send {P} SetAttack 0");
            // Mode 0 turns the blade's collider off again.
            Assert.False(Blade.GetComponent<BoxCollider>().enabled);

            Play();
            Do("wait 9.2");
            var spiders = Live<SpiderController>();
            Hit(spiders[0], 2);
            Hit(spiders[1], 2);
            Do("wait 0.6");
            Assert.Equal("Score: 800", Text("ScoreText"));
            // Two kills within 0.5 s form one combo of 2.
            Assert.Equal("×2 Combo", Text("Combo(Clone)"));
            Assert.Equal(new[] { 2 }, Datas.comboCounts);
            Hit(spiders[2]);
            // One hit leaves hp at 0. The second hit on it adds no kill: the kill count is 3, the
            // score rises only by 100 and no new combo is recorded.
            Assert.Equal(0, spiders[2].hp);
            Hit(spiders[2]);
            Do("wait 0.6");
            Assert.Equal("Score: 900", Text("ScoreText"));
            Assert.Equal(3, Datas.killCounts["Spider"]);
            Assert.Equal(new[] { 2 }, Datas.comboCounts);

            // A headstone takes four hits, breaks on the fifth and spawns a skeleton.
            var headstone = Find<HeadstoneController>("Graveyard/Headstone");
            Hit(headstone, 4);
            Assert.False(headstone.isBreaked);
            Hit(headstone);
            Assert.True(headstone.isBreaked);
            Assert.Single(Live<SkeletonController>());
            Assert.Equal(1, Datas.killCounts["Structure"]);
        }

        [Fact]
        public void EnemyContactsDrainTheGaugeThroughItsColoursToGameOver()
        {
            Start("GameScene");
            Play();
            Do("wait 3.1");
            // Each contact takes 0.3. From a full gauge the first three leave it green, yellow and
            // red, and the fourth empties it.
            foreach (var spider in Live<SpiderController>()) spider.damagePoint = 0.3f;
            var fill = Find<Image>("HPLevelGauge/Slider/Fill");
            var colours = new[] { Color.green, Color.yellow, Color.red };
            foreach (var colour in colours)
            {
                Do($"collide {P} Spider(Clone)", "wait 0.3");
                Assert.Equal(colour, fill.color);
            }
            Assert.False(Player.isAscension);
            Do($"collide {P} Spider(Clone)", "wait 0.3");
            Assert.Equal("0%", Text("LevelText"));
            Assert.True(Player.isAscension);
            // No Retry text at the moment of death; it appears about 13 s later.
            Assert.Null(Text("RetryText"));
            Do("wait 9");
            Assert.Equal("ゲームオーバー", Text("GameInfoText"));
            Do("wait 4");
            Assert.Equal("Retry", Text("RetryText"));
            Assert.Equal("End", Text("EndText"));
        }

        private void DieAndWaitForThePanel()
        {
            // Emptying the gauge directly kills the player. 14 s covers the 9 s plus 4 s the drain
            // test waited for the panel.
            Find<LevelGauge.LevelGauge>("HPLevelGauge").value = 0f;
            Do("wait 14");
        }

        [Fact]
        public void RetryRestartsTheStageWithTheScoresItBeganWith()
        {
            StartAt(2);
            var datas = Datas;
            datas.score = 500;
            datas.killCounts["Ghost"] = 3;
            datas.comboCounts.Add(4);
            Play();
            TakeSword();
            Do("wait 8.1");
            Hit(Live<GhostController>()[0], 2);
            Hit(Live<GhostController>().First(g => !g.isDead), 2);
            Do("wait 0.6");
            // Two ghost kills add 1600 to the 500 the stage began with.
            Assert.Equal(500 + 1600, datas.score);
            DieAndWaitForThePanel();
            Do("click RetryButton", "wait 2.5");
            // Retry keeps the same datas but puts back the score, kill counts and combos from the
            // start of the stage.
            Assert.Same(datas, Datas);
            Assert.Equal(2, Director.stageNo);
            Assert.Equal(500, datas.score);
            Assert.Equal(3, datas.killCounts["Ghost"]);
            Assert.Equal(new[] { 4 }, datas.comboCounts);
            Assert.Equal("Score: 500", Text("ScoreText"));
        }

        [Fact]
        public void EndLeadsToTheResultsAndTheNextGameStartsAtStageOne()
        {
            StartAt(2);
            var datas = Datas;
            Play();
            DieAndWaitForThePanel();
            Do("click EndButton", "wait 2.5");
            Assert.Equal("ResultScene", Scene);
            // End resets the stage to 1 in the same datas, which the next GameScene gets handed.
            Assert.Equal(1, datas.stageNo);
            // The next GameScene gets this datas handed over, and with it stage 1.
            Engine.LoadSceneNow("GameScene");
            Engine.Frame();
            Assert.Same(datas, Datas);
            Assert.Equal(1, Director.stageNo);
        }

        [Fact]
        public void StageTwoTheKeyGhostDropsTheKeyThatOpensTheChest()
        {
            StartAt(2);
            Play();
            TakeSword();
            GameObject key = null;
            // At most 160 rounds of 0.5 s of killing ghosts until the key shows up under Items.
            for (var i = 0; i < 160 && key == null; i++)
            {
                foreach (var ghost in Live<GhostController>().Where(g => !g.isDead)) Hit(ghost, 2);
                Do("wait 0.5");
                key = Engine.FindByPath("Items/key_gold", false).FirstOrDefault();
            }
            Assert.NotNull(key);
            // Counting inactive objects too, there is exactly one key.
            Assert.Single(Engine.FindByPath("Items/key_gold", true));

            Do($"collide {P} key_gold", $"send {P} OnEquipePicked");
            Assert.Equal(PlayerController.Equipes.Key, Player.equipe);
            Do($"touch {P} TreasureBox");
            // Using the key while touching the chest makes it bounce. The opening event is then
            // sent by hand.
            Do($"send {P} OnUsedEquipe", $"touch {P} TreasureBox");
            Assert.True(Find<Animator>("TreasureBox").GetBool("bounce"));
            Do("send TreasureBox OnTreasureBoxOpend", "wait 12");
            Assert.Equal("ステージクリア", Text("GameInfoText"));
            Do("wait 7");
            Assert.Equal(3, Director.stageNo);
        }

        [Theory]
        [InlineData(2)]
        [InlineData(5)]
        public void TimeRunningOutAfterStageOneIsADeath(int stage)
        {
            // Stage 1 gets 60 s and stages 2 to 5 get 2 s, so the run out comes 2 s after Play.
            StartAt(stage, 60f, 2f, 2f, 2f, 2f);
            Play();
            Do("wait 2.1");
            Assert.True(Player.isAscension);
            Do("wait 13");
            Assert.Equal("ゲームオーバー", Text("GameInfoText"));
            Assert.Equal("Retry", Text("RetryText"));
        }

        [Fact]
        public void TheHeatmapShowsThePointerPathAfterTheStageAndIsClearedForTheNext()
        {
            StartAt(1, 2f, 90f);
            // The pointer rests at the centre of a 1920 × 1080 screen.
            Do("point 960 540");
            Play();
            var image = Find<RawImage>("Heatmaps/HeatmapImage");
            Do("wait 7.5");
            Assert.True(image.gameObject.activeSelf);
            var texture = (Texture2D)image.texture;
            // At a scale of 1/7.5, 960 and 540 map to pixel 128, 72, which is fully opaque; a far
            // corner stays clear.
            Assert.Equal(1f, texture.GetPixel(128, 72).a, 3);
            Assert.Equal(0f, texture.GetPixel(10, 10).a);
            Do("wait 11");
            Assert.Equal(2, Director.stageNo);
            // On stage 2 the heatmap is hidden, and the same texture is wiped clear.
            Assert.False(image.gameObject.activeSelf);
            Assert.Equal(0f, texture.GetPixel(128, 72).a);
        }
    }
}
