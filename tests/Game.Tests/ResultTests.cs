/*
 * Provides RunTest, a base for tests that carry a run's Datas into a scene, and uses it to test
 * the result scene. Load takes the Datas held by the current scene's SceneLoader, lets the test
 * change it, loads the next scene and runs two frames, so the new scene finds that same instance.
 * Until polls for results that arrive over the network. The result tests check the shown score,
 * cognomen, combo, kill and play counts, the play history appended to Games.es3, and the OK
 * button's move to the entry scene.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>Tests that reach a scene with a run's Datas, as the scenes hand it on through their SceneLoader.</summary>
    public abstract class RunTest : GameTest
    {
        /// <summary>Changes the Datas the current scene's SceneLoader holds, then loads scene with it.</summary>
        protected static Datas Load(string scene, Action<Datas> change = null)
        {
            // The same instance carries on to the next scene, so changes made before loading are
            // what that scene sees.
            var datas = UnityEngine.Object.FindAnyObjectByType<SceneLoader>().datas;
            change?.Invoke(datas);
            SceneManager.LoadScene(scene);
            // Two frames let the loaded scene's objects start before the test reads them.
            Engine.Frames(2);
            return datas;
        }

        /// <summary>Runs frames (a little real time each, for the network) until done holds.</summary>
        protected static void Until(Func<bool> done)
        {
            var clock = Stopwatch.StartNew();
            while (!done())
            {
                // Fails the test after 15 s of real time instead of looping forever.
                Assert.True(clock.Elapsed.TotalSeconds < 15, "timed out");
                // The short sleep gives network replies time to arrive between frames.
                Thread.Sleep(2);
                Engine.Frame();
            }
        }
    }

    public class ResultTests : RunTest
    {
        /// <summary>
        /// Reports whether the search finds anything at the path; Any is false when it finds
        /// nothing.
        /// </summary>
        private static bool Active(string path) => Engine.FindByPath(path, false).Any();

        [Fact]
        public void TheResultShowsTheRunAndCountsTodaysPlaysOfThisName()
        {
            Start();
            // Only today's plays under the same name count: yesterday's Alice and today's Bob are
            // skipped, today's Alice counts, and this run makes it the second play.
            var yesterday = DateTime.Now.AddDays(-1);
            ES3.Save("MyNames", new[] { "Alice", "Bob", "Alice" }, "Games.es3");
            ES3.Save("MyScores", new[] { 10, 20, 30 }, "Games.es3");
            ES3.Save("MyPlayDates", new[] { yesterday, DateTime.Now, DateTime.Now }, "Games.es3");
            Load("ResultScene", d =>
            {
                d.userName = "Alice";
                d.score = 40000;
                // The max combo is the largest of 3, 12 and 5. Kills total 4 + 2 + 1 = 7, and
                // Frog, which is never set, shows ×0.
                d.comboCounts.AddRange(new[] { 3, 12, 5 });
                (d.killCounts["Spider"], d.killCounts["Golem"], d.killCounts["Itounus"]) = (4, 2, 1);
            });

            Assert.Equal("Alice", Text("UserNameText"));
            Assert.Equal("Score: 40000", Text("ScoreText"));
            Assert.Equal("称号: 立派な避け新社会人", Text("CognomenText"));
            Assert.Equal(new Color(0, 128 / 255f, 0), Find<TextMeshProUGUI>("CognomenText").color);
            Assert.Equal("Max Combo: 12", Text("MaxComboText"));
            Assert.Equal("×4", Text("NumOfSpiderText"));
            Assert.Equal("×0", Text("NumOfFrogText"));
            Assert.Equal("×1", Text("NumOfItounusText"));
            Assert.False(Active("QuestionImage"));
            Assert.Equal("倒した敵の数: 7匹", Text("NumOfKilledText"));
            Assert.EndsWith("\\n2回目のプレイ", Text("NumOfPlayText"));
            Assert.True(Active("DualRainbowFountain") && Active("DualRainbowFountain (1)"));
            // The run is appended as a fourth entry to each history array.
            Assert.Equal(new[] { "Alice", "Bob", "Alice", "Alice" }, ES3.Load<string[]>("MyNames", "Games.es3"));
            Assert.Equal(40000, ES3.Load<int[]>("MyScores", "Games.es3")[3]);
            Assert.Equal(4, ES3.Load<DateTime[]>("MyPlayDates", "Games.es3").Length);
        }

        /// <summary>
        /// Each pair is a score just below or at a threshold and the cognomen number it must give;
        /// for example, 1999 gives 0 and 2000 gives 1.
        /// </summary>
        [Theory]
        [InlineData(1999, 0)]
        [InlineData(2000, 1)]
        [InlineData(31999, 3)]
        [InlineData(32000, 4)]
        [InlineData(181999, 8)]
        [InlineData(182000, 9)]
        public void TheCognomenFollowsTheThresholdsAndFountainsStartAt32000(int score, int cognomenNo)
        {
            Start();
            var datas = Load("ResultScene", d => (d.score, d.locale) = (score, LocaleManager.LocaleManager.Locale.En));
            var scores = Example.Build.Asset<Scores>();
            Assert.Equal(cognomenNo, datas.cognomenNo);
            // With the English locale, the cognomen text comes from the second list in the Scores
            // asset.
            Assert.Equal("Cognomen: " + scores.cognomens[1][cognomenNo], Text("CognomenText"));
            Assert.Equal(score >= 32000, Active("DualRainbowFountain"));
            // No Itounus killed: the question image hides it; the first play today in English.
            Assert.False(Active("Itounus"));
            Assert.Equal("？", Text("QuestionText"));
            Assert.Equal("Num of killed: 0 animal", Text("NumOfKilledText"));
            Assert.EndsWith("\\n1 times play", Text("NumOfPlayText"));
        }

        [Fact]
        public void OkLoadsTheEntryWithTheSameDatas()
        {
            Start();
            var datas = Load("ResultScene", d => d.userName = "Carol");
            // OK moves to the entry scene with the same Datas, so the name set here shows there.
            Do("click OKButton", "wait 2.5");
            Assert.Equal("EntryScene", Scene);
            Assert.Same(datas, UnityEngine.Object.FindAnyObjectByType<Entry.EntryDirector>().datas);
            Assert.Equal("Carol", Text("UserNameText"));
        }
    }
}
