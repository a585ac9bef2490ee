/*
 * Runs the ranking-entry screen. Start hands the shared Datas to the scene loader, applies the
 * locale and user name, and hides the error text and the spinner. The entry button builds an
 * EscapeGame record from Datas and posts it as JSON in a coroutine. On success the screen moves to
 * the ranking scene; on failure it animates the network error and returns to the title after a
 * delay. The other button returns without posting, a screenshot hook saves into a per-user folder,
 * and disabling the object kills all DOTween tweens.
 */
using System;
using System.Collections;
using DG.Tweening;
using HelpSystem;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using AudioManager;

namespace Entry
{
    public class EntryDirector : MonoBehaviour
    {
        /// <summary>
        /// エスケープゲーム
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

        [Header("Assets")]
        [SerializeField] private Locales locales;
        [SerializeField] private TMPro.TextMeshProUGUI userNameText;
        [SerializeField] private LoadingIndicator loadingIndicator;
        [SerializeField] private TMPro.TextMeshProUGUI networkErrorText;
        [SerializeField] private SceneLoader sceneLoader;

        [Header("Parameter")]
        public Datas datas = new Datas();
        public string postURL = "https://ranking.example/escape_games";

        private ShortcutManager _shortcutManager;

        private void Start()
        {
            // This gives the loader this director's Datas, so a later return to the title works
            // from the same data.
            sceneLoader.datas = datas;
            _shortcutManager = FindAnyObjectByType<ShortcutManager>();
            // The locale enum is cast to an index into the Locales string arrays, so every locale
            // value must stay within their bounds (0 or 1 with the current arrays).
            locales.SetLocale((int)datas.locale);
            userNameText.text = datas.userName;
            // Fading to alpha 0 over zero seconds hides the error text at once; ShowNetworkError
            // later fades each character back in.
            networkErrorText.DOFade(0, 0);
            loadingIndicator.Hide();
        }

        /// <summary>
        /// ランキング投稿
        /// </summary>
        private void PostRanking()
        {
            loadingIndicator.Show(); // ローディングスピナーを表示

            var escapeGame = new EscapeGame
            {
                name = datas.userName,
                score = datas.score,
                cognomen_no = datas.cognomenNo,
                player_no = datas.playerNo,
                difficulty_no = (int)datas.difficulty
            };
            // The spinner stays visible until the coroutine reaches its final Hide call.
            StartCoroutine(PostRankingCoroutine(escapeGame));
        }

        /// <summary>
        /// ランキング投稿コルーチン
        /// </summary>
        /// <param name="escapeGame">エスケープゲームのデータ</param>
        private IEnumerator PostRankingCoroutine(EscapeGame escapeGame)
        {
            var jsonData = JsonUtility.ToJson(escapeGame);

            // UnityWebRequstでHTTPリクエスト送信の準備
            using var request = new UnityWebRequest(postURL, UnityWebRequest.kHttpVerbPOST);

            // POSTで送信するデータをバイト配列に変換
            var bodyRaw = System.Text.Encoding.UTF8.GetBytes(jsonData);
            request.uploadHandler = new UploadHandlerRaw(bodyRaw);
            request.downloadHandler = new DownloadHandlerBuffer();

            // ヘッダーの設定
            request.SetRequestHeader("Content-Type", "application/json");
            request.SetRequestHeader("Accept", "application/json");

            // 通信開始
            yield return request.SendWebRequest();

            // レスポンスの確認
            if (request.result != UnityWebRequest.Result.Success)
            {
                Debug.LogError($"Failed to post ranking: {request.error}");
                ShowNetworkError();
                // 遅延させてタイトルに遷移
                DOVirtual.DelayedCall(3, () => sceneLoader.OnReturnTo());
            }
            else
            {
                Debug.Log($"Posted successfully: {request.downloadHandler.text}");
                // 遷移
                if (GameObject.Find("FadeManager") != null)
                {
                    FadeManager.Instance.LoadScene("RankingScene", 1f);
                }
                else
                {
                    SceneManager.LoadScene("RankingScene");
                }
            }

            loadingIndicator.Hide();
        }

        /// <summary>
        /// ネットワークエラー用テキストの表示アニメーション
        /// </summary>
        private void ShowNetworkError()
        {
            var textAnimator = new DOTweenTMPAnimator(networkErrorText);

            // Each character is shrunk to 0.7 at once, then over 0.4 s it rises 30 units, fades to
            // full alpha and scales back to 1. Starts are staggered by 0.07 s per index, so
            // character 10 begins at 0.7 s.
            for (var i = 0; i < textAnimator.textInfo.characterCount; i++)
            {
                textAnimator.DOScaleChar(i, 0.7f, 0);
                var offset = textAnimator.GetCharOffset(i);
                DOTween.Sequence().Append(textAnimator.DOOffsetChar(i, offset + new Vector3(0, 30, 0), 0.4f)
                        .SetEase(Ease.OutFlash, 2).SetLink(networkErrorText.gameObject))
                    .Join(textAnimator.DOFadeChar(i, 1, 0.4f).SetLink(networkErrorText.gameObject))
                    .Join(textAnimator.DOScaleChar(i, 1f, 0.4f).SetEase(Ease.OutBack)
                        .SetLink(networkErrorText.gameObject))
                    .SetDelay(0.07f * i);
            }
        }

        /// <summary>
        /// ボタンクリックイベント
        /// </summary>
        /// <param name="button"></param>
        public void OnButtonClicked(Button button)
        {
            // The dispatch is by the button's GameObject name, so a button with any other name
            // does nothing.
            switch (button.name)
            {
                case "EntryButton":
                    SEManager.Instance.Play("SE/Decision29");
                    PostRanking(); // ランキング送信
                    break;
                case "NoEntryButton":
                    SEManager.Instance.Play("SE/Cancel4");
                    sceneLoader.OnReturnTo();
                    break;
            }
        }

        public void OnScreenshoted()
        {
            // The screenshot is skipped when Start found no ShortcutManager in the scene.
            if (_shortcutManager)
            {
                // The timestamp is date digits, an underscore, then time digits, which makes each
                // second's file name distinct.
                var timestamp = DateTime.Now.ToString("yyyyMMdd_HHmmss");
                var fileName = SceneManager.GetActiveScene().name + "_" + timestamp;
                var folderName = datas.dataDir + "/" + datas.userName;
                _shortcutManager.TakeScreenshot(folderName, fileName);
            }
        }

        private void OnDisable()
        {
            // KillAll stops every running tween in the game, not only those started by this
            // screen.
            DOTween.KillAll();
        }
    }
}
