/*
 * Runs the ranking scene. Start plays the BGM, applies the locale strings, schedules the music
 * caption, hides the error text, shows the loading indicator and starts GetRanking. GetRanking
 * fetches JSON from getURL. On success, DisplayRanking turns each entry into a row of seven
 * display strings and hands the rows to the list view, along with the row of the highest id. On
 * failure, an animated error message plays and the scene returns after three seconds. OnDisable
 * kills every tween, including that pending return.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using DG.Tweening;
using HelpSystem;
using Newtonsoft.Json;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Ranking
{
    public class RankingDirector : MonoBehaviour
    {
        [Header("Parameter")]
        public Datas datas = new Datas();
        public string getURL = "https://scoreboard.example/escape_games";

        [Header("Assets")]
        [SerializeField] Configs configs;
        [SerializeField] Scores scores;
        [SerializeField] VALMEBEX.RankingListView rankingListView;
        [SerializeField] MusicInfo.MusicInfo musicInfo;
        [SerializeField] Locales locales;
        [SerializeField] TextMeshProUGUI userNameText;
        [SerializeField] LoadingIndicator loadingIndicator;
        [SerializeField] TextMeshProUGUI networkErrorText;
        [SerializeField] SceneLoader sceneLoader;

        private ShortcutManager _shortcutManager;
        /// <summary>
        /// Key names used to look up a character's display name in configs.characterInfos. The
        /// array is indexed by locale number, like the Locales arrays.
        /// </summary>
        private readonly string[] NameLocale = {
            "jName",
            "eName",
        };

        private void Start()
        {
            // Hands this Datas instance to the scene loader before any return path (the button or
            // the error timeout) can call it.
            sceneLoader.datas = datas;

            // This stays null when the scene has no ShortcutManager. OnScreenshoted checks for
            // that case.
            _shortcutManager = FindAnyObjectByType<ShortcutManager>();

            // BGMを再生（静寂の世界へ／魔王魂）
            AudioManager.BGMManager.Instance.Play("BGM/maou_bgm_piano34");

            userNameText.text = datas.userName;

            // ロケールに応じた表示文字列を設定
            locales.SetLocale((int)datas.locale);

            // 音楽紹介の初期値を設定
            musicInfo.Init(locales.rankingBGMs[(int)datas.locale][(int)MusicInfo.MusicInfo.RankingInfoText.Title], locales.rankingBGMs[(int)datas.locale][(int)MusicInfo.MusicInfo.RankingInfoText.Composer]);

            // 音楽紹介を表示
            DOVirtual.DelayedCall(1, () =>
            {
                // Runs one second after Start. SetLink kills the call if musicInfo's GameObject is
                // destroyed first.
                musicInfo.InOut();
            }).SetLink(musicInfo.gameObject);

            // ネットワークエラーを非表示に設定
            networkErrorText.DOFade(0f, 0f);

            // ロード中を表示
            loadingIndicator.Show();

            // ランキングを取得
            StartCoroutine(GetRanking());
        }

        // ランキングを取得
        private IEnumerator GetRanking()
        {
            // The using declaration disposes the request when the coroutine finishes, on either
            // branch.
            using var request = UnityWebRequest.Get(getURL);
            request.SetRequestHeader("Accept", "application/json");
            yield return request.SendWebRequest();

            // Any result other than Success takes this branch, whether it is a connection,
            // protocol or data-processing error.
            if (request.result != UnityWebRequest.Result.Success)
            {
                Debug.LogError("Failed to get ranking: " + request.error);

                networkErrorText.text = locales.receiveErrorText[(int)datas.locale];
                ShowNetworkError();

                // This call has no SetLink. Only OnDisable's DOTween.KillAll cancels it if the
                // scene is left before three seconds pass.
                DOVirtual.DelayedCall(3, () =>
                {
                    sceneLoader.OnReturnTo();

                });
            }
            else
            {
                Debug.Log("Received Data: " + request.downloadHandler.text);
                DisplayRanking(request.downloadHandler.text);
            }
            // Runs on both branches. On success it runs after the list view has been built.
            loadingIndicator.Hide();
        }

        // ネットワークエラーを表示
        private void ShowNetworkError()
        {
            // Start faded the text to alpha 0. Each character starts at scale 0.7, then rises 30
            // units, fades in and scales to 1 over 0.4 s. Each character's delay is 0.07 s × its
            // index, so the character at i = 9 starts at 0.63 s.
            var animator = new DOTweenTMPAnimator(networkErrorText);
            for (var i = 0; i < animator.textInfo.characterCount; ++i)
            {
                animator.DOScaleChar(i, 0.7f, 0);

                var offset = animator.GetCharOffset(i);
                DOTween.Sequence()
                .Append(animator.DOOffsetChar(i, offset + new Vector3(0, 30, 0), .4f).SetEase(Ease.OutFlash, 2f).SetLink(networkErrorText.gameObject))
                .Join(animator.DOFadeChar(i, 1f, .4f).SetLink(networkErrorText.gameObject))
                .Join(animator.DOScaleChar(i, 1f, .4f).SetEase(Ease.OutBack).SetLink(networkErrorText.gameObject))
                .SetDelay(.07f * i);
            }
        }

        /// <summary>
        /// Newtonsoft maps JSON keys onto these fields by name, so the server's keys must match
        /// name, score, cognomen_no, player_no, difficulty_no, created_at and id.
        /// </summary>
        [Serializable]
        public class EscapeGame
        {
            public string name;
            public int score;
            public int cognomen_no;
            public int player_no;
            public int difficulty_no;
            public string created_at;
            public int id;
        }

        // ランキングを表示
        public void DisplayRanking(string jsonData)
        {
            // jsonData is expected to be a JSON array. An empty array returns before Init, leaving
            // the list view unbuilt.
            List<EscapeGame> escapeGames = JsonConvert.DeserializeObject<List<EscapeGame>>(jsonData);

            // リストが空の場合は処理を抜ける
            if (escapeGames.Count == 0)
            {
                return;
            }

            // rankingItems and ids are filled together, so index i in ids is also row i of the
            // list.
            List<string[]> rankingItems = new();
            List<int> ids = new();
            for (var i = 0; i < escapeGames.Count; i++)
            {
                // The rank label comes from the entry's position in the received order, not from
                // its score: the third entry always shows "3位". cognomen_no and difficulty_no each
                // index both a color table and a text table.
                rankingItems.Add(
                    new string[]{
                        $"{i + 1}位",
                        $"{escapeGames[i].name}",
                        $"{escapeGames[i].score}",
                        $"<color={scores.cognomenColors[escapeGames[i].cognomen_no]}>{scores.cognomens[(int)datas.locale][escapeGames[i].cognomen_no]}</color>", // ロケールに応じて表示する文字列を変更
                        $"{configs.characterInfos[escapeGames[i].player_no][NameLocale[(int)datas.locale]]}", // ロケールに応じて表示する文字列を変更
                        $"<color={configs.difficultyColors[escapeGames[i].difficulty_no]}>{configs.difficultyLevels[escapeGames[i].difficulty_no]}</color>",
                        $"{DateTime.Parse(escapeGames[i].created_at).ToString("yyyy年MM月dd日\nHH時mm分ss秒")}"
                    }
                );
                // After the loop, IndexOf(Max) finds the row holding the largest id. For ids {12,
                // 40, 7}, Max is 40 and the index is 1. On a tie, IndexOf returns the first match.
                ids.Add(escapeGames[i].id);
            }

            // 最大のidに対応するインデックスを取得
            int index = ids.IndexOf(ids.Max());

            // リストビューを生成 最新のids（最大のid）はボタンで選択する
            rankingListView.Init(rankingItems, index);
        }

        public void OnButtonClicked(Button button)
        {
            // Buttons are told apart by their GameObject name. Only "ReturnButton" does anything;
            // any other name falls through silently.
            switch (button.name)
            {
                case "ReturnButton":
                    AudioManager.SEManager.Instance.Play("SE/Cancel4");

                    sceneLoader.OnReturnTo();
                    break;
            }
        }

        // スクリーンショットが撮られた時
        public void OnScreenshoted()
        {
            // ショートカットマネージャーの参照がある場合
            if (_shortcutManager)
            {
                // The file name joins the active scene's name with the local time formatted as
                // yyyyMMdd_HHmmss. The folder is dataDir/userName.
                var dateString = DateTime.Now.ToString("yyyyMMdd_HHmmss");

                var fileName = $"{SceneManager.GetActiveScene().name}_{dateString}";
                var dataPath = $"{datas.dataDir}/{datas.userName}";
                _shortcutManager.TakeScreenshot(dataPath, fileName);
            }
        }

        // 無効化された時
        private void OnDisable()
        {
            // KillAll stops every active DOTween tween, not just this object's. That includes the
            // pending error-return call.
            DOTween.KillAll();
        }
    }
}
