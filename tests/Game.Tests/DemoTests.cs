/*
 * Starts the example scenes and drives them as a player would, then checks what they show and log.
 * Each test calls Start with a scene name and feeds Do a list of commands such as wait, point,
 * click, key, hold, type, touch and resize. It reads the outcome through Text, Screen, Output and
 * Find, and Build.Get and Build.Set reach private fields to read or change a scene's setup.
 * Several tests expect Text to give null once a scene has hidden an element.
 */
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class DemoTests : GameTest
    {
        /// <summary>
        /// Counts objects named "Fleck …" whose direct parent has the given name, so that shards of
        /// different breakables are told apart by where they hang.
        /// </summary>
        private static int Flecks(string parent) =>
            Engine.AllObjects(false).Count(g => g.name.StartsWith("Fleck ") && g.transform.parent.name == parent);

        [Fact]
        public void CountDownShowsThreeTwoOneThenStarts()
        {
            Start("DOCountDownDemo");
            Assert.Equal("3", Text("NumberText"));
            Do("wait 1");
            Assert.Equal("2", Text("NumberText"));
            Do("wait 1");
            Assert.Equal("1", Text("NumberText"));
            Assert.DoesNotContain("Game Start!", Output.ToString());
            // Waiting 1.1 seconds rather than 1 carries the clock past the third second with a
            // margin, so the step after "1" has run. Before it, the start message must not have
            // appeared.
            Do("wait 1.1");
            Assert.Null(Text("NumberText"));
            Assert.Equal("スタート", Text("SignText"));
            Assert.Contains("Game Start!", Output.ToString());
        }

        [Fact]
        public void PrintScreenSavesAShotNamedAfterTheScene()
        {
            Start("HelpSystemDemo");
            Do("key PrintScreen");
            // Single fails unless exactly one file was written. The pattern then needs the scene
            // name, "stage1", an eight-digit and a six-digit stamp, and .png.
            var shot = Directory.GetFiles(Path.Combine(Home, "YOUR_DATA", "jalvetor", "Screenshots")).Single();
            Assert.Matches(@"HelpSystemDemo_stage1_\d{8}_\d{6}\.png$", shot);
        }

        [Fact]
        public void PointerMovesDrainTheGaugeAndStillnessRecoversIt()
        {
            Start("LevelGaugeDemo");
            Do("point 960 140", "wait 0.02");
            Assert.Equal("60%", Text("LevelText"));

            // Moving on every frame drains it into danger; once still, it recovers through anxiety to normal.
            for (var i = 0; i < 8; i++) Do("point 0 0", "point 1920 1080");
            Assert.Equal("red, shake on", Text("Watch"));
            // Forty samples taken 0.1 s apart cover four seconds. The yellow state need only show
            // in one of them, while the last sample must be green with the gauge back at 100%.
            var seen = Enumerable.Range(0, 40).Select(_ => { Do("wait 0.1"); return Text("Watch"); }).ToList();
            Assert.Contains("yellow, shake off", seen);
            Assert.Equal("green, shake off", seen.Last());
            Assert.Equal("100%", Text("LevelText"));
        }

        [Fact]
        public void MovesOnFollowingFramesEachTakeTheirWholeDistance()
        {
            Start("LevelGaugeDemo");
            // Three frames in a row each move the pointer 100 pixels up, 300 in all. 79% is
            // expected only if each move counts its whole distance.
            Do("point 960 440", "point 960 340", "point 960 240");
            Assert.Equal("79%", Text("LevelText"));
        }

        [Fact]
        public void AHitDuringRecoveryIsKept()
        {
            Start("LevelGaugeDemo");
            // The director is disabled so that the gauge changes in this test come from the calls
            // below.
            Find<LevelGauge.DemoDirector>("DemoDirector").enabled = false;
            var gauge = Find<LevelGauge.LevelGauge>("LevelGauge");
            gauge.SubtractValue(0.6f);
            Do("wait 0.3");
            gauge.OnRecovery();
            Do("wait 0.6");
            var before = gauge.value;
            gauge.SubtractValue(0.3f);
            Do("wait 2");
            // Two seconds after the hit, the value must stand exactly 0.3 below the value read
            // before it, to three decimals. For example, 0.7 before must give 0.4. So the recovery
            // started earlier may not undo the hit.
            Assert.Equal(before - 0.3f, gauge.value, 3);
        }

        [Fact]
        public void MusicInfoShowsTheSongThenHides()
        {
            Start("MusicInfoDemo");
            Assert.Equal("いつか見上げてた遠い空", Text("MusicTitleText"));
            Assert.Equal("作詞・作曲：やまだ たろう", Text("MusicArtistText"));
            Do("wait 5.6");
            Assert.Null(Text("MusicTitleText"));
        }

        [Fact]
        public void ConfirmedNameIsLogged()
        {
            Start("NameInputManagerDemo");
            Assert.Equal("name field: \"\"", Text("Watch"));
            // The 1.2-second wait after the start click comes before typing into the field. The
            // Watch text above shows the field empty at the start.
            Do("click NameInputManager/StartButton", "wait 1.2", "type NameInputField Alice", "click DecisionButton");
            Assert.Contains("UserName => Alice", Output.ToString());
        }

        [Fact]
        public void YesRaisesReturnToAndTheDirectorLogs()
        {
            Start("ReturnSystemDemo");
            Do("click ReturnSystem/StartButton", "wait 1.2");
            // Opening the panel alone must not log the return message; only the Yes click may.
            Assert.DoesNotContain("シーンのリターン処理", Output.ToString());
            Do("click ReturnSystem/YesButton");
            Assert.Contains("シーンのリターン処理を書いてください。", Output.ToString());
        }

        [Fact]
        public void RecyclerViewListsItemsFromItem0AndAClickScrollsToItem100()
        {
            Start("RecyclerViewExample");
            // Lines holding "pos: ", minus the Watch line, give one line per list position in
            // order, 204 in all. So index 11 and index 203 check each item kind at its own
            // position.
            var texts = Screen().Where(l => l.Contains("pos: ") && !l.Contains("Watch")).ToArray();
            Assert.Equal(204, texts.Length);
            Assert.Equal("SpecialText: pos: 11", texts[11].Trim());
            Assert.Equal("ItemText: pos: 203", texts[203].Trim());
            Assert.Equal("first shown: pos: 0", Text("Watch"));

            Do("click Item(Clone)", "wait 0.6");
            Assert.Equal("first shown: pos: 100", Text("Watch"));
        }

        [Fact]
        public void TurningTheScreenRedrawsTheListWhereItWas()
        {
            Start("RecyclerViewExample");
            Do("click Item(Clone)", "wait 0.6");
            var old = Find<VALMEBEX.MyListItem>("Item(Clone)");
            Do("resize 800 1280", "wait 0.1");
            Assert.Contains("DeviceOrientation: Vertical", Output.ToString());
            // Uses == rather than Assert.Null so that UnityEngine.Object's equality applies, under
            // which a destroyed object compares equal to null. The redraw must replace the old
            // item.
            Assert.True(old == null);
            Assert.Equal(204, Screen().Count(l => l.Contains("Text: pos: ")));
            Assert.Equal("first shown: pos: 100", Text("Watch"));
        }

        [Fact]
        public void AHorizontalGridKeepsItsShapeWhenTheScreenTurns()
        {
            Start("RecyclerViewExample");
            var view = Find<VALMEBEX.RecyclerView>("RecyclerView");
            (view.orientation, view.numColumns) = (VALMEBEX.RecyclerView.Orientation.Horizontal, 3);
            // For a horizontal grid the 3 acts as a row count: FixRedraw gives 204 items / 3 = 68
            // columns. After the turn to portrait it must still be 68, not a count worked out
            // afresh from 68.
            view.FixRedraw();
            Assert.Equal(68, view.numColumns);
            Do("resize 800 1280");
            Assert.Equal(68, view.numColumns);
        }

        [Fact]
        public void AnEmptyHorizontalListGetsOneColumn()
        {
            Start("RecyclerViewExample");
            var view = Find<VALMEBEX.RecyclerView>("RecyclerView");
            view.Clear();
            view.orientation = VALMEBEX.RecyclerView.Orientation.Horizontal;
            // GetCount returns 0, so the view is set up with nothing to show, yet one column is
            // still expected.
            view.SetAdapter(new NoItems());
            Assert.Equal(1, view.numColumns);
        }

        /// <summary>
        /// Adapter with no items; OnCreateView and OnBindView are never expected to produce
        /// anything.
        /// </summary>
        private class NoItems : VALMEBEX.Adapter
        {
            public override int GetCount() => 0;
            public override VALMEBEX.ListItem OnCreateView(int index) => null;
            public override void OnBindView(VALMEBEX.ListItem item, int index) { }
        }

        [Fact]
        public void TheLastShownIndexEndsTheRowAtTheViewportsBottom()
        {
            Start("RecyclerViewExample");
            var view = Find<VALMEBEX.RecyclerView>("RecyclerView");
            view.numColumns = 5;
            view.FixRedraw();
            Find<RectTransform>("Viewport/Content").anchoredPosition = new Vector2(0f, 40f);
            // With five columns, 54 is the last index of the eleventh row (indices 50 to 54). The
            // answer must end a full row rather than stop at whatever item the viewport's bottom
            // edge crosses.
            Assert.Equal(54, view.GetLastViewIndex());
        }

        [Fact]
        public void BreakMeShattersIntoOneFleckPerTriangle()
        {
            Start("BreakablesDemo");
            Do("wait 0.1");
            Assert.Contains("Breaked !!!", Output.ToString());
            // Four flecks means one per triangle of the broken mesh; five seconds later all of
            // them must be gone.
            Assert.Equal(4, Flecks("Breakables"));
            Assert.Null(Find<BreakMe>("BreakMe"));
            Assert.NotNull(Find<Transform>("ParticleObj(Clone)"));
            Do("wait 5");
            Assert.Equal(0, Flecks("Breakables"));
        }

        [Fact]
        public void ASwordHitBreaksAStructureAndScores()
        {
            Start("BreakablesDemo");
            Do("touch Sword Crate");
            // Flecks are counted under Structures, not Breakables, so only the crate's shards
            // count here.
            Assert.Equal(4, Flecks("Structures"));
            Assert.Null(Find<Breaker>("Crate"));
            Assert.Equal("Score: 10", Text("ScoreText"));
        }

        [Fact]
        public void FpsPlayerWalksAtSpeedMoveAndItsShotHitsNothing()
        {
            Start("BreakablesDemo");
            var player = Find<FPSPlayer>("FPSPlayer");
            Do("hold W", "wait 1", "release W");
            // The walk covers 61 frames of 1/60 s each, so a SpeedMove of 6 must give 6.1. Holding
            // S just as long must bring the player back to the origin.
            Assert.Equal(61 * player.SpeedMove / 60f, player.transform.position.magnitude, 3);
            Do("hold S", "wait 1", "release S", "key LeftCtrl");
            Assert.Equal(0f, player.transform.position.magnitude, 3);
            // The LeftCtrl shot hits nothing, and it must not log an exception.
            Assert.DoesNotContain("exception", Output.ToString());
        }

        [Fact]
        public void RecruitmentPanelPagesAndHidesTheButtonAtEachEnd()
        {
            Start("RecruitmentPanelDemo");
            Assert.Null(Text("BackText"));
            Do("click ForwardButton");
            Assert.Equal("image: Recruitment2", Text("Watch"));
            Assert.Equal("Back", Text("BackText"));
            Do("click ForwardButton");
            Assert.Equal("image: Recruitment3", Text("Watch"));
            Assert.Null(Text("ForwardText"));
            // Two Back clicks from page 3 return to page 1, where Back must be hidden again and
            // Forward shown.
            Do("click BackButton", "click BackButton");
            Assert.Equal("image: Recruitment1", Text("Watch"));
            Assert.Null(Text("BackText"));
            Assert.Equal("Forward", Text("ForwardText"));
        }

        [Fact]
        public void FpsPlayerTurnsByTheMouseMoveWhateverTheFrameTime()
        {
            Start("BreakablesDemo");
            Do("point 1060 540");
            // A single pointer move must yield a yaw of exactly 50 degrees whatever the frame's
            // length, so the turn may not be scaled by frame time.
            Assert.Equal(50f, Find<FPSPlayer>("FPSPlayer").transform.eulerAngles.y, 3);
        }

        [Fact]
        public void RecruitmentPanelOfTwoPagesShowsBackOnTheLast()
        {
            Start("RecruitmentPanelDemo");
            var panel = Find<RecruitmentPanel>("RecruitmentPanel");
            // The range [..2] keeps the first two sprites, so one Forward click reaches the last
            // page.
            Build.Set(panel, "recruitmentSprites", Build.Get<Sprite[]>(panel, "recruitmentSprites")[..2]);
            Do("click ForwardButton");
            Assert.Null(Text("ForwardText"));
            Assert.Equal("Back", Text("BackText"));
            Do("click BackButton");
            Assert.Equal("Forward", Text("ForwardText"));
        }

        [Fact]
        public void RaftSwaysAlongXAndPicksANewAmplitudeEachCycle()
        {
            Start("RaftDemo");
            var raft = Find<RaftController>("Raft");
            var amplitude = Build.Get<float>(raft, "_amplitudeX");
            Assert.InRange(amplitude, 1f, 3f);
            Do("wait 3.1");
            // At 3.1 s the raft must be at its peak, no more than 0.01 below the amplitude, with y
            // plus z summing to zero.
            Assert.InRange(raft.transform.position.x, amplitude - 0.01f, amplitude);
            Assert.Equal(0f, raft.transform.position.y + raft.transform.position.z);
            Do("wait 9.6");
            // After 12.7 seconds in all a new cycle has begun, so the stored amplitude must have
            // changed.
            Assert.NotEqual(amplitude, Build.Get<float>(raft, "_amplitudeX"));
        }
    }
}
