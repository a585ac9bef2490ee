/*
 * Drives the character and difficulty selection by hovering the pointer over the left and right
 * arrows and the rotation area, each of which turns a ring while the pointer stays on it. Turn
 * hovers, moves away and waits for the ring to stop, since the decision button cannot be clicked
 * while the ring turns. The tests read the front character's texts, the choices saved in Games.es3
 * and the Datas passed to the game scene.
 */
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SelectTests : GameTest
    {
        /// <summary>
        /// Screen points over the left arrow, the right arrow and the difficulty rotation area; the
        /// centre, 960 540, is used to leave them.
        /// </summary>
        private const string Left = "160 540", Right = "1760 540", Rotation = "400 540";

        private static Select.SelectDirector Director => Object.FindAnyObjectByType<Select.SelectDirector>();

        private string Games => File.ReadAllText(Path.Combine(Persistent, "Games.es3"));

        /// <summary>
        /// Counts objects by name, so a rebuilt ring can be checked by its number of boards.
        /// </summary>
        private static int Active(string name) => Engine.AllObjects(false).Count(g => g.name == name);

        /// <summary>Keeps the pointer over an area for that many scan intervals, then leaves and lets the ring stop.</summary>
        private void Turn(string at, int turns = 1) => Do($"point {at}", $"wait {turns}.05", "point 960 540", "wait 1.1");

        [Fact]
        public void TheSelectBgmIsCredited()
        {
            Start("SelectScene");
            Do("wait 1.3");
            Assert.Equal("陽気な一日", Text("MusicTitleText"));
            Assert.Equal("作曲：（未記入）", Text("MusicArtistText"));
        }

        [Fact]
        public void TheArrowsTurnTheRingAndTheFrontCharacterIsShownInTheLanguage()
        {
            Start();
            // Dropdown index 1 switches the texts to English before the title leads on to
            // selection.
            Do("select LanguageDropdown 1", "click StartButton", "wait 3.5");
            Assert.Equal("Ohajiki Hajiko", Text("CharacterNameText"));

            // The decision waits for the ring to stop.
            Do($"point {Right}", "wait 1.05");
            // Do returns the engine's message when a click finds no usable button; here the ring
            // is still turning.
            Assert.StartsWith("no active, interactable button", Do("click DecisionButton"));
            Do("point 960 540", "wait 1.1");
            Assert.Equal("Yurinya-", Text("CharacterNameText"));
            Assert.Equal("girl : age ?", Text("CharacterStatusText"));
            Assert.Equal("Fashion. Design", Text("CharacterHobbyText"));

            // From Yurinya-, whose playerNo is 5, two Left turns pass 0 and reach 1, so the
            // six-board ring wraps around.
            Turn(Left, 2);
            Assert.Equal("JK Reiko", Text("CharacterNameText"));
            Assert.Equal(1, Director.datas.playerNo);
        }

        [Fact]
        public void DecisionsSaveTheCharacterAndTheDifficultyAndStartTheGame()
        {
            Start("SelectScene");
            Do("wait 1.2");
            Turn(Right);
            Do("click DecisionButton", "wait 1.2");
            Assert.Contains("\"Yurinya-\"", Games);
            // Deciding the character leaves only its board and brings up three difficulty labels.
            Assert.Equal(1, Active("CharaBoard(Clone)"));
            Assert.Equal(3, Active("DifficultyLevelText"));

            // One turn brings the last label, Hard, to the front.
            Turn(Rotation);
            Do("click DecisionButton");
            Assert.Contains("\"DifficultyNo\": 2", Games);
            Assert.Equal("Hard", Text("DifficultyLevelText"));
            Assert.Equal(Datas.Difficulty.Hard, Director.datas.difficulty);
            Do("wait 0.05");
            // The chosen label starts fading out shortly after the decision.
            Assert.True(Find<TextMeshPro>("DifficultyLevelText").alpha < 0.9f);

            Do("wait 2");
            Assert.NotNull(Text("StartInfoText"));
            // A further decision after the start info appears starts the game with the chosen
            // name, number and difficulty.
            Do("click DecisionButton", "wait 3");
            Assert.Equal("GameScene", Scene);
            var datas = Object.FindAnyObjectByType<Game.GameDirector>().datas;
            Assert.Equal(("Yurinya-", 5, Datas.Difficulty.Hard), (datas.playerName, datas.playerNo, datas.difficulty));
        }

        [Fact]
        public void CancelGoesBackToTheRingAndTheNextVisitStartsWithTheSavedChoice()
        {
            Start("SelectScene");
            Do("wait 1.2");
            Turn(Left);
            Do("click DecisionButton", "wait 1.2", "click CancelButton");
            // The ring is being rebuilt: no decision until it stands again.
            Assert.StartsWith("no active, interactable button", Do("click DecisionButton"));
            Do("wait 2.5");
            Assert.Equal("JK麗子", Text("CharacterNameText"));
            // After the rebuild, all six boards are back and the difficulty labels are gone.
            Assert.Equal(6, Active("CharaBoard(Clone)"));
            Assert.Equal(0, Active("DifficultyLevelText"));
            Assert.Equal(1, Active("LeftSendImage"));

            Do("click DecisionButton", "wait 1.2");
            Turn(Rotation);
            Do("click DecisionButton");
            // The reset keeps the saved character and Hard, which the next visit brings to the
            // front.
            Engine.Reset();
            Start("SelectScene");
            Do("wait 1.2");
            Assert.Equal("JK麗子", Text("CharacterNameText"));
            Do("click DecisionButton", "wait 1.2", "click DecisionButton");
            Assert.Equal("Hard", Text("DifficultyLevelText"));
        }
    }
}
