/*
 * Runs the entry and ranking scenes against a ranking server started inside the test process, or
 * against a loopback port where nothing listens. The scenes find the server through the
 * RANKING_URL environment variable. Tests call Serve or NoServer first, and Dispose clears the
 * variable and stops any server so neither carries into later tests. A test passes a run's Datas
 * in with Load, then polls with Until for rows or a logged message before asserting; Until runs
 * frames while the network answers.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using Microsoft.AspNetCore.Builder;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using VALMEBEX;
using Xunit;

namespace Game.Tests
{
    /// <summary>The entry and the ranking, against the ranking server stand-in started in process.</summary>
    public class RankingTests : RunTest
    {
        /// <summary>
        /// Set only by Serve. It stays null in tests that use NoServer or no server at all, which
        /// Dispose allows for.
        /// </summary>
        private WebApplication _server;

        /// <summary>Starts the server stand-in on a free loopback port and points RANKING_URL at it.</summary>
        private string Serve()
        {
            // Port 0 lets the OS choose a free port, and the address actually bound is read back
            // from Urls once the server has started.
            _server = RankingServer.Server.Start("http://127.0.0.1:0");
            var url = _server.Urls.First() + "/escape_games";
            Environment.SetEnvironmentVariable("RANKING_URL", url);
            return url;
        }

        /// <summary>RANKING_URL at a loopback port where nothing listens.</summary>
        private static void NoServer()
        {
            // Binding port 0 reserves a free port just long enough to learn its number; once the
            // listener stops, nothing listens there, so requests fail to connect.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Environment.SetEnvironmentVariable("RANKING_URL", $"http://127.0.0.1:{port}/escape_games");
        }

        public override void Dispose()
        {
            // The environment variable is process-wide, so clearing it here keeps one test's
            // server address out of the next test.
            base.Dispose();
            Environment.SetEnvironmentVariable("RANKING_URL", null);
            _server?.DisposeAsync().AsTask().GetAwaiter().GetResult();
        }

        /// <summary>
        /// Each child of every object named Content is taken as a row; GetComponent returns null
        /// for a child without RankingListItem.
        /// </summary>
        private static RankingListItem[] Rows => Engine.FindByPath("Content", false)
            .SelectMany(c => c.transform.GetChildren()).Select(t => t.GetComponent<RankingListItem>()).ToArray();

        /// <summary>
        /// Texts come in child order, which the tests read as rank, name, score, cognomen,
        /// character, difficulty and date.
        /// </summary>
        private static string[] Cells(Component row) => row.GetComponentsInChildren<TextMeshProUGUI>().Select(t => t.text).ToArray();

        private bool Logged(string text) => Output.ToString().Contains(text);

        [Fact]
        public void EntryPostsTheRunAndTheRankingShowsIt()
        {
            Serve();
            Start();
            // The run details set here are what the entry posts. Cognomen 4, player 2 and Hard
            // come back as the coloured cells of the only row.
            var datas = Load("EntryScene", d =>
                (d.userName, d.score, d.cognomenNo, d.playerNo, d.difficulty) = ("Alice", 40000, 4, 2, Datas.Difficulty.Hard));
            Do("click EntryButton");
            Until(() => Rows.Length > 0);
            Assert.Equal("RankingScene", Scene);
            // The scene change hands the same Datas instance on.
            Assert.Same(datas, UnityEngine.Object.FindAnyObjectByType<Ranking.RankingDirector>().datas);
            Assert.Equal(new[] { "1位", "Alice", "40000", "<color=#008000>立派な避け新社会人</color>", "DK拓哉", "<color=#B03060>Hard</color>" },
                Cells(Rows[0]).Take(6));
        }

        [Fact]
        public void EntryWithoutAServerShowsTheErrorAndReturnsToTheTitle()
        {
            NoServer();
            Start();
            Load("EntryScene");
            // The error text starts fully transparent.
            Assert.Equal(0f, Find<TextMeshProUGUI>("NetworkErrorText").color.a);
            Do("click EntryButton");
            Until(() => Logged("Failed to post ranking"));
            Assert.Equal("ネットワークエラー！データを送信できませんでした…", Text("NetworkErrorText"));
            // The error stays up in EntryScene for at least 2.5 s, and by 4.5 s the game is back
            // on the title.
            Do("wait 2.5");
            Assert.Equal("EntryScene", Scene);
            Do("wait 2");
            Assert.Equal("TitleScene", Scene);
        }

        [Fact]
        public void NoEntryReturnsToTheTitleWithTheRunClearedAndTheChoicesKept()
        {
            Start();
            var datas = Load("EntryScene", d =>
            {
                (d.score, d.playerNo, d.difficulty, d.locale) = (5000, 3, Datas.Difficulty.Easy, LocaleManager.LocaleManager.Locale.En);
                d.comboCounts.Add(3);
                d.killCounts["Frog"] = 2;
            });
            Assert.Equal("No entry\\nReturn to title", Text("NoEntryText"));
            // Declining the entry needs no server. The return clears the score, combos and kills
            // but keeps the character, difficulty and language.
            Do("click NoEntryButton", "wait 2.5");
            Assert.Equal("TitleScene", Scene);
            Assert.Same(datas, UnityEngine.Object.FindAnyObjectByType<Title.TitleDirector>().datas);
            Assert.Equal((0, 0, 0), (datas.score, datas.comboCounts.Count, datas.killCounts.Values.Sum()));
            Assert.Equal((3, Datas.Difficulty.Easy, LocaleManager.LocaleManager.Locale.En), (datas.playerNo, datas.difficulty, datas.locale));
        }

        [Fact]
        public void TheListShowsEveryEntryAndHighlightsAndScrollsToTheNewest()
        {
            var url = Serve();
            using (var http = new HttpClient())
                for (var i = 0; i < 12; i++)
                {
                    // Scores rise with the id, but the newest (id 12) has 1500: the eleventh row of twelve.
                    var json = $"{{\"name\":\"P{i}\",\"score\":{(i < 11 ? 1000 * (i + 1) : 1500)},"
                        + $"\"cognomen_no\":{i % 10},\"player_no\":{i % 6},\"difficulty_no\":{i % 3}}}";
                    // EnsureSuccessStatusCode makes the test fail here if the server rejects a
                    // post.
                    http.PostAsync(url, new StringContent(json, Encoding.UTF8, "application/json")).GetAwaiter().GetResult().EnsureSuccessStatusCode();
                }
            Start();
            Load("RankingScene", d => d.locale = LocaleManager.LocaleManager.Locale.En);
            Until(() => Rows.Length > 0);

            var rows = Rows;
            Assert.Equal(12, rows.Length);
            Assert.Equal("Ranking TOP 100", Text("TitleText"));
            // Row 0 is P10 at 11000. With i = 10, the post loop gave P10 cognomen_no 0, player_no
            // 4 and difficulty_no 1, shown here in English.
            var cells = Cells(rows[0]);
            Assert.Equal(new[] { "1位", "P10", "11000", "<color=#B03060>People who can't avoid poop</color>", "Sato Sasara", "<color=#0000FF>Easy</color>" },
                cells.Take(6));
            Assert.Matches(@"^\d{4}年\d{2}月\d{2}日\n\d{2}時\d{2}分\d{2}秒$", cells[6]);
            // P11's 1500 is beaten by the ten scores from 2000 to 11000, so it ranks eleventh, at
            // index 10.
            Assert.Equal(new[] { "11位", "P11", "1500" }, Cells(rows[10]).Take(3));

            var highlight = new Color(0.7f, 0.7f, 0f, 0.6f);
            // Only the newest post, not the top score, gets the highlight colour.
            Assert.Equal(new[] { 10 }, Enumerable.Range(0, 12).Where(i => rows[i].GetComponent<Image>().color == highlight));
            var content = Find<RectTransform>("Content");
            // The row's top must fall inside the content's scrolled window, and a positive content
            // offset shows that the list was scrolled down to reach it.
            var top = -((RectTransform)rows[10].transform).anchoredPosition.y - 40;
            Assert.InRange(top, content.anchoredPosition.y, content.anchoredPosition.y + 800 - 80);
            Assert.True(content.anchoredPosition.y > 0);
            // The loading indicator is hidden once the rows are in.
            Assert.False(Find<LoadingIndicator>("LoadingIndicator").gameObject.activeSelf);
        }

        [Fact]
        public void AnEmptyListShowsNoRowsAndReturnGoesToTheTitle()
        {
            Serve();
            Start();
            Load("RankingScene");
            // An empty list produces no rows to wait for, so the test waits for the logged raw
            // data instead.
            Until(() => Logged("Received Data: []"));
            Assert.Empty(Rows);
            Assert.Null(Text("NetworkErrorText"));
            // Unlike a failure, an empty list does not return to the title by itself.
            Do("wait 4");
            Assert.Equal("RankingScene", Scene);
            Do("click ReturnButton", "wait 2.5");
            Assert.Equal("TitleScene", Scene);
        }

        [Fact]
        public void TheRankingWithoutAServerShowsTheErrorAndReturnsToTheTitle()
        {
            NoServer();
            Start();
            Load("RankingScene");
            Until(() => Logged("Failed to get ranking"));
            // Without a server, the fetch logs a failure and shows this error for at least 2.5 s,
            // then returns to the title by 4.5 s.
            Assert.Equal("受信時にエラーが起きました", Text("NetworkErrorText"));
            Do("wait 2.5");
            Assert.Equal("RankingScene", Scene);
            Do("wait 2");
            Assert.Equal("TitleScene", Scene);
        }
    }
}
