/*
 * Drives the title scene through the GameTest harness (Start, Do command strings, Text lookups,
 * the Output log) and checks the director's shared datas object: first-start state, the language
 * choice saved to Settings.es3 and read back after an Engine.Reset, name confirmation, the prompt
 * for an unconfirmed edit, and the handoff of the same datas to SelectScene.
 */
using System.IO;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class TitleTests : GameTest
    {
        /// <summary>
        /// Evaluated on each access, so after Engine.Reset and a second Start it finds the director
        /// of the new scene rather than the earlier one.
        /// </summary>
        private static Title.TitleDirector Director => Object.FindAnyObjectByType<Title.TitleDirector>();

        [Fact]
        public void StartShowsTheTitleInJapaneseOnAFirstStart()
        {
            Start();
            Assert.Contains("scene TitleScene", Output.ToString());
            Assert.Equal("とあるゲーム", Text("TitleText"));
            Assert.True(Director.datas.isBooted);
        }

        [Fact]
        public void EnglishIsShownAtOnceAndSavedForTheNextStart()
        {
            Start();
            // Index 1 of the dropdown selects English, and the title text is checked at once,
            // without a restart.
            Do("select LanguageDropdown 1");
            Assert.Equal("A Certain Game", Text("TitleText"));
            Assert.Equal(LocaleManager.LocaleManager.Locale.En, Director.datas.locale);
            Assert.Contains("LocaleNo", File.ReadAllText(Path.Combine(Persistent, "Settings.es3")));

            // Resetting the engine and starting again checks that the language comes back from the
            // saved settings rather than from memory.
            Engine.Reset();
            Start();
            Assert.Equal("A Certain Game", Text("TitleText"));
            Assert.Equal(LocaleManager.LocaleManager.Locale.En, Director.datas.locale);
        }

        [Fact]
        public void AConfirmedNameBecomesTheUserName()
        {
            Start();
            Do("click NameInputManager/StartButton", "wait 1.2", "type NameInputField Alice", "click DecisionButton");
            Assert.Equal("Alice", Director.datas.userName);
        }

        [Fact]
        public void ClosingWithAnUnconfirmedEditAsksFirst()
        {
            Start();
            Do("click NameInputManager/StartButton", "wait 1.2", "type NameInputField Bob", "click NameInputManager/CloseButton", "wait 1.2");
            Assert.StartsWith("名前が変更されています", Text("MessageText"));

            // No keeps the panel open with the edit.
            Do("click NoButton", "wait 1.2");
            Assert.True(Find<NameInputManager.NameInputPanel>("NameInputPanel").gameObject.activeInHierarchy);
            Assert.Equal("Bob", Find<NameInputManager.NameInputPanel>("NameInputPanel").userName);

            // Yes throws the edit away and closes the panel.
            Do("click NameInputManager/CloseButton", "wait 1.2", "click YesButton", "wait 2.5");
            var panel = Find<NameInputManager.NameInputPanel>("NameInputPanel");
            Assert.False(panel.gameObject.activeInHierarchy);
            // Answering Yes clears the panel's pending name and leaves the datas name at its
            // Japanese default.
            Assert.Equal("", panel.userName);
            Assert.Equal("名無しさん", Director.datas.userName);
        }

        [Fact]
        public void TheStartButtonLoadsSelectSceneWithTheSameDatas()
        {
            Start();
            var datas = Director.datas;
            Do("click StartButton", "wait 2.5");
            Assert.Contains("scene SelectScene", Output.ToString());
            // Assert.Same compares references, so SelectDirector must hold the very object the
            // title director had, not a copy.
            Assert.Same(datas, Object.FindAnyObjectByType<Select.SelectDirector>().datas);
        }
    }
}
