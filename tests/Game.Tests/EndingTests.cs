/*
 * Tests the ending scene by loading it through the example runner, then stepping frames and
 * commands and reading positions. Load reloads the scene with an optional character and with the
 * private adjustTiming field set, which fixes how many seconds the roll lasts. Row heights are
 * measured in viewport space, so on a 1080-high screen the bottom edge is -540, and expected
 * values are built from that and from Span. StaffsDatabase.staffs is a static list, so the one
 * test that edits it puts the entry back in finally.
 */
using System.Linq;
using Ending;
using Example;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class EndingTests : GameTest
    {
        /// <summary>
        /// Looked up on every access because Load reloads the scene, and a cached reference would
        /// keep the first load's director.
        /// </summary>
        private static EndingDirector Director => Object.FindAnyObjectByType<EndingDirector>();
        private static RectTransform Viewport => Find<RectTransform>("Viewport");
        /// <summary>
        /// Child order is what the first test pairs, index by index, with the database entries.
        /// </summary>
        private static Transform[] Rows => Find<RectTransform>("StaffRollPanel").GetChildren();
        /// <summary>A row's centre in the viewport (pivots are centred, so the viewport's centre is 0).</summary>
        private static float Y(Transform row) => Viewport.InverseTransformPoint(row.position).y;
        /// <summary>
        /// World-space x, unlike Y, which is local to the viewport.
        /// </summary>
        private static float X(string name) => Find<Transform>(name).position.x;
        /// <summary>Sum of the intervals: how far the first row's centre stands above the last one's.</summary>
        private static readonly float Span = StaffsDatabase.staffs.Sum(s => s.interval);

        /// <summary>
        /// The example's ending, loaded again as GameScene would hand it the datas, with adjustTiming set so
        /// that the roll lasts `roll` seconds (as a BGM of roll + 4 s would make it).
        /// </summary>
        private void Load(float roll, string player = null)
        {
            // The first load gives a director whose datas can be edited before the reload below.
            Start("EndingScene");
            if (player != null) Director.datas.playerName = player;
            // Sets adjustTiming on the reloaded director as soon as its scene is loaded, before
            // the two frames below are stepped.
            SceneManager.sceneLoaded += (s, m) => { if (s.name == "EndingScene") Build.Set(Director, "adjustTiming", roll); };
            SceneManager.LoadScene("EndingScene");
            Engine.Frames(2);
        }

        [Fact]
        public void OnlyTheChosenCharacterShowsAndTheRollIsBuiltFromTheDatabase()
        {
            Load(40, "JK_Reiko_SD");
            // Only active children count, so the chosen character must be the single one left
            // active.
            Assert.Equal(new[] { "JK_Reiko_SD" }, Find<Transform>("Boat/Players").GetChildren()
                .Where(t => t.gameObject.activeSelf).Select(t => t.name));
            var staffs = StaffsDatabase.staffs;
            var fonts = Build.Get<TMP_FontAsset[]>(Director, "tMP_FontAssets");
            Assert.Equal(staffs.Count, Rows.Length);
            for (var i = 0; i < staffs.Count; i++)
            {
                var text = Rows[i].GetComponent<TextMeshProUGUI>();
                Assert.Equal((staffs[i].name, staffs[i].fontSize), (text.text, text.fontSize));
                // The font is picked by fontNo as an index into the director's private font array.
                Assert.Same(fonts[staffs[i].fontNo], text.font);
                Assert.True(ColorUtility.TryParseHtmlString(staffs[i].fontColor, out var colour) && colour == text.color);
                // The gap between consecutive centres equals the later entry's interval: for
                // example, an interval of 500 puts row i 500 below row i-1.
                if (i > 0) Assert.Equal(staffs[i].interval, Y(Rows[i - 1]) - Y(Rows[i]), 0.01f);
            }

            // The first row starts 40 below the viewport's bottom; the last one ends 40 below its centre.
            Assert.Equal(-540 - 40, Y(Rows[0]), 5f);
            // Halfway through the 40 s roll the last row is halfway between its start and its end.
            // It starts Span below the first row's -580 and ends at -40, which gives (-580 - Span
            // - 40) / 2.
            Do("wait 20");
            Assert.Equal((-580 - Span + -40) / 2, Y(Rows[^1]), 5f);
            Do("wait 20");
            Assert.Equal(-40, Y(Rows[^1]), 0.01f);
        }

        [Fact]
        public void WithNoAudioTheRollIsDoneAtOnceAndResultSceneFollows()
        {
            // A plain Start sets no adjustTiming, and there is no audio.
            Start("EndingScene");
            // A play time of -4 fits the roll + 4 s rule with a length-zero BGM: the roll gets -4
            // s, so the rows are placed at their end at once.
            Assert.Contains("BGM Play Time = -4", Output.ToString());
            Assert.Equal(-40, Y(Rows[^1]), 0.01f);
            Assert.True(Find<Transform>("Stractures").gameObject.activeSelf);
            // 5 s after the roll, then the 1 s fade.
            Do("wait 5.8");
            // 5.8 s and 6.1 s bracket the 5 s wait plus the 1 s fade.
            Assert.Equal("EndingScene", Scene);
            Do("wait 0.3");
            Assert.Equal("ResultScene", Scene);
        }

        [Fact]
        public void AColourThatDoesNotParseLeavesTheRowWhite()
        {
            // Kept so that finally restores the shared static list for later tests.
            var staff = StaffsDatabase.staffs[1];
            try
            {
                // The hex lacks the leading '#' that ColorUtility.TryParseHtmlString needs, so
                // parsing fails.
                StaffsDatabase.staffs[1] = new Staff { name = "x", fontSize = 80, interval = 500, fontColor = "6A9D37" };
                Start("EndingScene");
                // Rebuilt from a red template: the row is still white.
                Build.Get<GameObject>(Director, "staffTextPrefab").GetComponent<TextMeshProUGUI>().color = Color.red;
                // A height change rebuilds the rows, so they are made again from the template that
                // is now red.
                Do("resize 1920 720");
                // White rather than red means the colour is set on the row when parsing fails, not
                // taken from the template.
                Assert.Equal(Color.white, Rows[1].GetComponent<TextMeshProUGUI>().color);
            }
            finally { StaffsDatabase.staffs[1] = staff; }
        }

        [Fact]
        public void NearTheEndTheBoatComesHomeAndTheCameraFollows()
        {
            Load(40);
            var player = Find<Transform>("Players/Ohajiki_Hajiko_SD");
            // At 9.9 s of a 40 s roll the structures are still hidden and the boat waits at x =
            // -130.
            Do("wait 9.9");
            Assert.False(Find<Transform>("Stractures").gameObject.activeSelf);
            Assert.Equal(-130, X("Boat"), 0.01f);
            Assert.InRange(X("SeaWater1"), -500, -490);
            Do("wait 0.2");

            // Between 9.9 s and 10.1 s the structures come back, the player's double among the
            // friends is hidden, and a friend's head turns to the player.
            Assert.True(Find<Transform>("Stractures").gameObject.activeSelf);
            Assert.False(Find<Transform>("Friends/Ohajiki_Hajiko_SD").gameObject.activeSelf);
            var friend = Find<VRM.VRMLookAtHead>("Friends/DK_Takuya_SD");
            Assert.Same(player, friend.Target);
            var sea = X("SeaWater1");
            Do("wait 15");
            // The sea's x is unchanged over 15 s, so the waters have stopped.
            Assert.Equal(sea, X("SeaWater1"));
            // A dot product above 0.99 keeps the friend facing within about 8 degrees of the
            // player.
            Assert.True(Vector3.Dot(friend.transform.forward, (player.position - friend.transform.position).normalized) > 0.99f);
            Assert.InRange(X("Main Camera"), 1, 29);

            Do("wait 15");
            // After the full roll the boat rests at the origin and the camera at x = 30.
            Assert.True((Find<Transform>("Boat").position - Vector3.zero).magnitude < 0.1f);
            Assert.Equal(30, X("Main Camera"), 0.01f);
        }

        [Fact]
        public void SkipLoadsResultSceneAtOnceWithTheSameDatas()
        {
            Start("EndingScene");
            var datas = Director.datas;
            Do("click SkipButton", "wait 1.1");
            Assert.Equal("ResultScene", Scene);
            Assert.Same(datas, GameObject.Find("ResultDirector").GetComponent<Result.ResultDirector>().datas);
        }

        [Fact]
        public void AScreenHeightChangeRebuildsTheRollAtTheSameProgress()
        {
            Load(40);
            Do("wait 10");
            // Progress from where the first row stands: its start is 40 below the bottom, its end Span above the end.
            var before = (Y(Rows[0]) - (-540 - 40)) / (Span + 540);
            Do("resize 1920 720");
            // At 720 high the bottom is -360, so the start is -400 and the travel is Span + 360.
            var after = (Y(Rows[0]) - (-360 - 40)) / (Span + 360);
            Assert.Equal(StaffsDatabase.staffs.Count, Rows.Length);
            Assert.InRange(before, 0.24f, 0.26f);
            Assert.Equal(before, after, 0.001f);
        }

        [Fact]
        public void TheOrcaJumpsAtItsIntervals()
        {
            Load(100);
            var orca = Find<OrcaController>("Orca");
            // The threshold is half a unit below the jump's top, so only frames near the peak
            // count as high.
            var top = orca.transform.position.y + orca.jumpHeight - 0.5f;
            var peaks = new System.Collections.Generic.List<float>();
            var up = false;
            for (var i = 0; i < 60 * 60; i++)
            {
                Engine.Frame();
                var high = orca.transform.position.y > top;
                // Counting only a rising edge records one time per jump, however many frames stay
                // above the threshold.
                if (high && !up) peaks.Add(Time.time);
                up = high;
            }
            // First jump within 5 s (its top 1 s in); then 2 s of jump and a wait of 2 to 10 s.
            Assert.True(peaks.Count >= 5 && peaks[0] < 6.2f);
            // 2 s of jump plus a wait of 2 to 10 s gives gaps of 4 to 12 s, with 0.1 s of slack on
            // each side.
            for (var i = 1; i < peaks.Count; i++) Assert.InRange(peaks[i] - peaks[i - 1], 3.9f, 12.1f);
            var splashes = Engine.AllObjects(false).Count(g => g.name == "BigSplash(Clone)");
            // The range allows two splashes per counted jump, give or take one for a jump cut off
            // at either end of the 3600 frames.
            Assert.InRange(splashes, 2 * peaks.Count - 1, 2 * peaks.Count + 1);
        }

        [Fact]
        public void TheSeaWatersLoopUntilStopped()
        {
            Load(60);
            Do("wait 10");
            // At 10 s, 25 s and 40 s the two waters stand 1000 apart. The last snapshot matches
            // neither earlier one, so they move until stopped.
            Assert.Equal((-500, 500), (X("SeaWater1"), X("SeaWater2")), new Near());
            Do("wait 15");
            Assert.Equal((750, -250), (X("SeaWater1"), X("SeaWater2")), new Near());
            Do("wait 15");
            Assert.Equal((500, -500), (X("SeaWater1"), X("SeaWater2")), new Near());
        }

        private sealed class Near : System.Collections.Generic.IEqualityComparer<(float, float)>
        {
            /// <summary>
            /// Each component may differ by up to 5.
            /// </summary>
            public bool Equals((float, float) a, (float, float) b) => Mathf.Abs(a.Item1 - b.Item1) < 5 && Mathf.Abs(a.Item2 - b.Item2) < 5;
            /// <summary>
            /// A constant hash matters only to hash-based collections. Assert.Equal with a comparer
            /// decides through Equals.
            /// </summary>
            public int GetHashCode((float, float) v) => 0;
        }
    }
}
