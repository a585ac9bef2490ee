/*
 * Exercises the overlays shared by the scenes by booting, sending keys, clicks and toggles through
 * Do, and waiting out their fades. Dialogs need about 1.2 s to open or close before their text or
 * buttons can be checked. The Help test shows that Time.timeScale drops to 0 only after the
 * overlay has fully faded in. The settings tests read Settings.es3 and Games.es3 in the persistent
 * folder, and one of them resets the engine and starts again to see the saved toggles reapplied.
 */
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The overlays made once at boot: screenshots, help, exit, return, settings, language panel, FPS.</summary>
    public class OverlayTests : GameTest
    {
        /// <summary>
        /// First throws when nothing matches, so the path must be found even while it is hidden;
        /// the result then tells whether it is showing.
        /// </summary>
        private static bool Active(string path) => Engine.FindByPath(path, true).First().activeInHierarchy;

        [Fact]
        public void PrintScreenSavesAPngNamedAfterTheSceneInTheUsersFolder()
        {
            Start();
            Do("key PrintScreen");
            // Single also asserts that the one key press wrote exactly one screenshot.
            var shot = Directory.GetFiles(Path.Combine(Home, "YOUR_DATA", "名無しさん", "Screenshots")).Single();
            Assert.Matches(@"TitleScene_\d{8}_\d{6}\.png$", shot);
        }

        [Fact]
        public void TheTrailKeyDrawsThePointersPathAndTheCursorKeyHidesTheCursor()
        {
            Start();
            Assert.False(Active("MouseLineDrawer"));
            // F3 turns the trail on and F4 hides the cursor. The pointer dwells at 100,100 before
            // moving, so both positions enter the trail.
            Do("key F3", "point 100 100", "wait 0.5", "point 300 200", "key F4");
            var line = Find<HelpSystem.UILineRenderer>("LineRenderer");
            Assert.True(line.gameObject.activeInHierarchy);
            Assert.Equal(2, line.points.Distinct().Count()); // at 100,100 then at 300,200
            Assert.Empty(Engine.Errors);
            Assert.False(Cursor.visible);
            // Pressing both keys again undoes each one, so they act as toggles.
            Do("key F3", "key F4");
            Assert.False(Active("MouseLineDrawer"));
            Assert.True(Cursor.visible);
        }

        [Fact]
        public void HelpPausesOnceShownAndResumesOnClose()
        {
            Start();
            Do("click HelpSystem/StartButton", "wait 0.5");
            Assert.Equal(1f, Time.timeScale); // still fading in
            Do("wait 0.6");
            Assert.Equal("操作説明 / How to play", Text("HelpText"));
            // Time stops only once the fade-in has completed, 1.1 s after the click.
            Assert.Equal(0f, Time.timeScale);
            Do("click HelpSystem/CloseButton");
            // Closing resumes time at once, while the text needs the fade-out before it
            // disappears.
            Assert.Equal(1f, Time.timeScale);
            Do("wait 1.2");
            Assert.Null(Text("HelpText"));
            // F1 opens help just as the start button does, and a second F1 closes it.
            Do("key F1", "wait 1.2");
            Assert.Equal(0f, Time.timeScale);
            Do("key F1", "wait 1.2");
            Assert.Null(Text("HelpText"));
        }

        [Fact]
        public void HelpStartButtonShowsOnlyInItsScenes()
        {
            // The start button's visibility depends on the scene: it is hidden in EntryScene and
            // shown in TitleScene, which is where Start boots by default.
            Start("EntryScene");
            Assert.False(Active("HelpSystem/StartButton"));
            Start();
            Assert.True(Active("HelpSystem/StartButton"));
        }

        [Fact]
        public void ExitAsksNoClosesYesQuits()
        {
            Start();
            Do("click ExitSystem/StartButton", "wait 1.2");
            Assert.StartsWith("ゲームを終了しますか", Text("ExitText"));
            Do("click ExitSystem/NoButton", "wait 1.2");
            Assert.Null(Text("ExitText"));
            Assert.False(Player.Quit);
            // Escape opens the same exit dialog, and only Yes sets the quit flag.
            Do("key Escape", "wait 1.2", "click ExitSystem/YesButton");
            Assert.True(Player.Quit);
        }

        [Fact]
        public void ExitQuitsAtOnceWithoutTheDialogOption()
        {
            Start();
            // With the dialog option off, the start button quits in one click.
            Find<ExitSystem.ExitSystem>("ExitSystem").isButtonOpenDialog = false;
            Do("click ExitSystem/StartButton");
            Assert.True(Player.Quit);
        }

        [Fact]
        public void ReturnClearsTheRunAndLoadsTheTitle()
        {
            Start("SelectScene");
            Assert.True(Active("ReturnSystem/StartButton"));
            // The run's counters are filled in so the return can be seen to clear them.
            var datas = Object.FindAnyObjectByType<SceneLoader>().datas;
            datas.score = 120;
            datas.comboCounts.Add(3);
            datas.killCounts["Frog"] = 2;
            // Yes clears the same Datas in place, and the title scene receives that instance;
            // killCounts keeps its keys with zero counts.
            Do("click ReturnSystem/StartButton", "wait 1.2", "click ReturnSystem/YesButton", "wait 1.5");
            Assert.Equal("TitleScene", Scene);
            Assert.Same(datas, Object.FindAnyObjectByType<Title.TitleDirector>().datas);
            Assert.Equal(0, datas.score);
            Assert.Empty(datas.comboCounts);
            Assert.Equal(0, datas.killCounts["Frog"]);
            Assert.False(Active("ReturnSystem/StartButton"));
            Assert.Null(Text("ReturnText"));
            // The return leaves time running at full speed on the title.
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void SettingTogglesShowTheirObjectsAndAreRestoredAtTheNextStart()
        {
            Start();
            // The default is applied at start and not only when a toggle changes, which is why the
            // counter is already hidden here.
            Assert.False(Active("FPSCounter")); // default off, applied at start
            var console = Find<Canvas>("IngameDebugConsole");
            Assert.False(console.enabled);
            Do("click SettingManager/StartButton", "wait 1.2", "toggle SettingMenu/FPSToggle on", "toggle GazeSliderToggle off");
            Assert.True(Active("FPSCounter"));
            Assert.False(Active("CircleSlider"));
            // DebugMenu's toggles go through its event to SettingMenu.
            Do("toggle DebugMenu/ConsoleToggle on");
            Assert.True(console.enabled);
            // Each toggle change is saved immediately, before any reset.
            var saved = File.ReadAllText(Path.Combine(Persistent, "Settings.es3"));
            Assert.Contains("\"IsFPSToggleOn\": true", saved);
            Assert.Contains("\"IsGazeSliderToggleOn\": false", saved);

            // A reset followed by a new Start reapplies both saved toggles and the console's
            // state.
            Engine.Reset();
            Start();
            Assert.True(Active("FPSCounter"));
            Assert.False(Active("CircleSlider"));
            Assert.True(Find<Canvas>("IngameDebugConsole").enabled);
        }

        [Fact]
        public void InitButtonsAskAndOnlyYesDeletes()
        {
            Start();
            // A dummy key makes Games.es3 exist, so its deletion can be seen.
            ES3.Save("x", 1, "Games.es3");
            Do("click SettingManager/StartButton", "wait 1.2", "click GamesInitButton", "wait 1.2");
            Assert.StartsWith("全てのゲーム情報を消去します", Text("MessageText"));
            Do("click SettingManager/NoButton", "wait 1.2");
            Assert.True(ES3.FileExists("Games.es3"));
            // Yes removes only the games file; the settings file survives until its own button is
            // confirmed.
            Do("click GamesInitButton", "wait 1.2", "click SettingManager/YesButton", "wait 1.2");
            Assert.False(ES3.FileExists("Games.es3"));
            Assert.True(ES3.FileExists("Settings.es3"));
            Do("click SettingsInitButton", "wait 1.2", "click SettingManager/YesButton", "wait 1.2");
            Assert.False(ES3.FileExists("Settings.es3"));
        }

        [Fact]
        public void TheLanguagePanelShowsOnlyOnTheTitle()
        {
            Start("EntryScene");
            Assert.False(Active("LanguagePanel"));
            // F2 opens the return dialog, which leads from EntryScene to the title.
            Do("key F2", "wait 1.2", "click ReturnSystem/YesButton", "wait 2.2");
            Assert.Equal("TitleScene", Scene);
            Assert.Equal("言語", Text("LanguageText"));
            // Leaving the title for SelectScene hides the panel again.
            Do("click TitleCanvas/StartButton", "wait 2.5");
            Assert.Equal("SelectScene", Scene);
            Assert.False(Active("LanguagePanel"));
        }

        [Fact]
        public void TheFpsCounterShowsTheFrameRate()
        {
            Start();
            Do("click SettingManager/StartButton", "wait 1.2", "toggle FPSToggle on", "wait 0.6");
            // The text has two decimals, and the expected value follows from the engine stepping
            // 60 frames per second of game time; the 0.6 s wait gives the counter time to measure.
            Assert.Equal("FPS: 60.00", Text("FPSText"));
        }
    }
}
