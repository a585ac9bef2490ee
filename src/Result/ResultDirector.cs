/*
 * Builds the result screen from the play data in datas. It shows the chosen character, the name,
 * the score, a cognomen picked from score bands, the max combo and the per-enemy kill counts in
 * the selected language. It then appends this play to the history in Games.es3 and counts the
 * user's plays today. Start does all of this once and ends by starting the presentation with the
 * character routine, the fountains for high scores and the music. The button and screenshot
 * handlers act later, and OnDisable kills every running tween.
 */
using System;
using System.IO;
using System.Linq;
using DG.Tweening;
using HelpSystem;
using LocaleManager;
using MusicInfo;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using AudioManager;
using UnityEngine.SceneManagement;

namespace Result
{
    public class ResultDirector : MonoBehaviour
    {
        #region param
      
        [Header("Assets")]
        [SerializeField] private MusicInfo.MusicInfo musicInfo;
        [SerializeField] private TextMeshProUGUI userNameText;
        [SerializeField] private TextMeshProUGUI scoreText;
        [SerializeField] private TextMeshProUGUI cognomenText;
        [SerializeField] private TextMeshProUGUI numOfPlayText;
        [SerializeField] private TextMeshProUGUI maxComboText;
        [SerializeField] private TextMeshProUGUI numOfStructureText;
        [SerializeField] private TextMeshProUGUI numOfSpiderText;
        [SerializeField] private TextMeshProUGUI numOfFrogText;
        [SerializeField] private TextMeshProUGUI numOfGhostText;
        [SerializeField] private TextMeshProUGUI numOfSkeletonText;
        [SerializeField] private TextMeshProUGUI numOfSnakeText;
        [SerializeField] private TextMeshProUGUI numOfMedusaText;
        [SerializeField] private TextMeshProUGUI numOfGolemText;
        [SerializeField] private TextMeshProUGUI numOfItounusText;
        [SerializeField] private TextMeshProUGUI numOfKilledText;
        [SerializeField] private GameObject itounus;
        [SerializeField] private GameObject questionImage;
        /// <summary>
        /// All fountains are hidden in Start, and Presentation shows them only when the score is
        /// 32000 or more.
        /// </summary>
        [SerializeField] private GameObject[] dualRainbowFountains;
        [SerializeField] private GameObject players;
        [SerializeField] private Configs configs;
        /// <summary>
        /// Supplies the per-locale cognomen names and the hex colour strings, both indexed by the
        /// cognomen number that JudgeScore sets.
        /// </summary>
        [SerializeField] private Scores scores;
        [SerializeField] private SceneLoader sceneLoader;
        [SerializeField] private Locales locales;
        
        [Header("Parameter")] // デフォルト値を入れておくと、メソッドだけ使いたい場合などに安心してテストができる
        [NonSerialized] public Datas datas = new Datas();

        private ShortcutManager _shortcutManager;

        /// <summary>
        /// SetPlayer sets this to the child of players whose name equals datas.playerName, and
        /// Start and Presentation both use it, so one child must match.
        /// </summary>
        private PlayerController _playerController;
        #endregion

        #region UnityMethod
        /// <summary>
        /// SetPlayer must run before the character is hidden, and Presentation shows it again.
        /// JudgeScore must come before the cognomen lines that read cognomenNo. SaveMyData must
        /// come before LoadMyNumOfPlay so that today's count includes this play. An empty combo
        /// list is shown as 0 because Max throws on an empty sequence.
        /// </summary>
        private void Start()
        {
            // SceneLoaderにデータを渡す
            sceneLoader.datas = datas;

            // Returns null when the scene has none, and OnScreenshoted then does nothing.
            _shortcutManager = FindAnyObjectByType<ShortcutManager>();
            
            // 言語設定
            locales.SetLocale((int)datas.locale);
            
            // BGM情報
            musicInfo.Init(locales.bgms[(int)datas.locale][0], locales.bgms[(int)datas.locale][1]);
            
            // プレイアブルキャラクター
            SetPlayer();
            
            // プレイアブルキャラクターの非表示
            _playerController.gameObject.SetActive(false);
            
            // ユーザー名
            userNameText.text = datas.userName;

            // Dual Rainbow Fountain
            foreach (var fountain in dualRainbowFountains)
                fountain.SetActive(false);

            // スコア
            scoreText.text = $"Score: {datas.score}";
            
            // 称号判定
            JudgeScore();
            
            // 称号
            var cognomenLabels = new []{ "称号", "Cognomen" };
            // The cognomen is indexed first by locale and then by cognomen number; for example, a
            // score of 32000 gives cognomenNo 4, so the English locale shows "Cognomen: " followed
            // by scores.cognomens[1][4].
            cognomenText.text = cognomenLabels[(int)datas.locale] + ": " + scores.cognomens[(int)datas.locale][datas.cognomenNo];
            // The hex string for the same cognomen number is converted to the text colour.
            cognomenText.color = ColorEx.HexToRGBA(scores.cognomenColors[datas.cognomenNo]);
            
            // 最大コンボ数
            if (datas.comboCounts.Count > 0)
                maxComboText.text = $"Max Combo: {datas.comboCounts.Max()}";
            else
                maxComboText.text = $"Max Combo: 0";
            
            // 各グリップ数と合計
            numOfStructureText.text = $"×{datas.killCounts["Structure"]}";
            numOfSpiderText.text = $"×{datas.killCounts["Spider"]}";
            numOfFrogText.text = $"×{datas.killCounts["Frog"]}";
            numOfGhostText.text = $"×{datas.killCounts["Ghost"]}";
            numOfSkeletonText.text = $"×{datas.killCounts["Skeleton"]}";
            numOfSnakeText.text = $"×{datas.killCounts["Snake"]}";
            numOfMedusaText.text = $"×{datas.killCounts["Medusa"]}";
            numOfGolemText.text = $"×{datas.killCounts["Golem"]}";

            // With a zero count the Itounus figure stays hidden, the question image is shown in
            // its place and the count text is left unchanged.
            if (datas.killCounts["Itounus"] >= 1)
            {
                itounus.SetActive(true);
                questionImage.SetActive(false);
                numOfItounusText.text = $"×{datas.killCounts["Itounus"]}";
            }
            else
            {
                itounus.SetActive(false);
                questionImage.SetActive(true);
            }
            
            // Every one of the nine keys must exist, because the dictionary indexer throws
            // KeyNotFoundException for a missing key; for example, 3 structures, 5 spiders and
            // zero of the rest give 8.
            var numOfAllKilled = datas.killCounts["Structure"] +
                                 datas.killCounts["Spider"] +
                                 datas.killCounts["Frog"] +
                                 datas.killCounts["Ghost"] +
                                 datas.killCounts["Skeleton"] + 
                                 datas.killCounts["Snake"] +
                                 datas.killCounts["Medusa"] + 
                                 datas.killCounts["Golem"] +
                                 datas.killCounts["Itounus"];

            // Only Jp and En set this text. Any other locale leaves it unchanged.
            if (datas.locale == LocaleManager.LocaleManager.Locale.Jp)
                numOfKilledText.text = $"倒した敵の数: {numOfAllKilled}匹";
            else if (datas.locale == LocaleManager.LocaleManager.Locale.En)
                numOfKilledText.text = $"Num of killed: {numOfAllKilled} animal";
            
            // プレイヤーの名前、スコア、プレイした日時を保存
            SaveMyData();
            
            // プレイ回数
            if (datas.locale == LocaleManager.LocaleManager.Locale.Jp)
                numOfPlayText.text = $"{System.DateTime.Now.Date:yyyy年M月d日}\n{LoadMyNumOfPlay()}回目のプレイ"; 
            else if (datas.locale == LocaleManager.LocaleManager.Locale.En)
                numOfPlayText.text = $"{System.DateTime.Now.Date:yyyy, M, d}\n{LoadMyNumOfPlay()} times play";

            // 演出
            Presentation();
        }

        #endregion
        
        #region プライベートメソッド
        /// <summary>
        /// プレイアブルキャラクターの取得
        /// </summary>
        private void SetPlayer()
        {
            // Hides every child whose name differs from datas.playerName; if two children share
            // that name, both stay active and the later one becomes _playerController.
            foreach (var child in Functions.GetChildren(players.transform))
            {
                if (child.name != datas.playerName)
                    child.gameObject.SetActive(false);
                else
                    _playerController = child.GetComponent<PlayerController>();
            }
        }

        /// <summary>
        /// 称号判定
        /// </summary>
        private void JudgeScore()
        {
            // The bands neither overlap nor leave gaps, so exactly one line assigns: 52000 falls
            // in [52000, 77000) and gives 5, 182000 and above give 9, and a negative score gives
            // 0.
            if (datas.score < 2000) datas.cognomenNo = 0;
            if (datas.score >= 2000 && datas.score < 7000) datas.cognomenNo = 1;
            if (datas.score >= 7000 && datas.score < 17000) datas.cognomenNo = 2;
            if (datas.score >= 17000 && datas.score < 32000) datas.cognomenNo = 3;
            if (datas.score >= 32000 && datas.score < 52000) datas.cognomenNo = 4;
            if (datas.score >= 52000 && datas.score < 77000) datas.cognomenNo = 5;
            if (datas.score >= 77000 && datas.score < 107000) datas.cognomenNo = 6;
            if (datas.score >= 107000 && datas.score < 142000) datas.cognomenNo = 7;
            if (datas.score >= 142000 && datas.score < 182000) datas.cognomenNo = 8;
            if (datas.score >= 182000) datas.cognomenNo = 9;
        }

        /// <summary>
        /// プレイヤーがプレイした回数の取得
        /// </summary>
        /// <returns></returns>
        private int LoadMyNumOfPlay()
        {
            string[] names;
            DateTime[] playDates;
            try {
                // A read failure in either load is treated as an empty history.
                names = ES3.Load("MyNames", "Games.es3", new string[] { });
                playDates = ES3.Load("MyPlayDates", "Games.es3", new DateTime[] { });
            }
            catch
            {
                names = Array.Empty<string>();
                playDates = Array.Empty<DateTime>();
            }
            
            var numOfPlay = 0;
            // Dates are compared as yyyyMMdd strings, so the time of day does not matter.
            var today = DateTime.Now.ToString("yyyyMMdd");
            // Entry i of names and of playDates describe the same play, because SaveMyData appends
            // to them together. It counts entries dated today under this user's name, so a user's
            // third play today yields 3. An empty history yields 1.
            if (names.Length != 0 && playDates.Length != 0)
            {
                for (var i = 0; i < playDates.Length; i++)
                {
                    if (playDates[i].ToString("yyyyMMdd") == today && names[i] == datas.userName)
                        numOfPlay += 1;
                }
                return numOfPlay;
            }
            else
            {
                return 1;
            }
        }

        /// <summary>
        /// プレイヤーの名前、スコア、プレイした日時を保存
        /// </summary>
        private void SaveMyData()
        {
            string[] names;
            int[] scores;
            DateTime[] playDates;
            try {
                // The three keys hold parallel arrays with one entry per play; a key not yet in
                // the file loads as the empty default passed in.
                names = ES3.Load("MyNames", "Games.es3", new string[] { });
                scores = ES3.Load("MyScores", "Games.es3", new int[] { });
                playDates = ES3.Load("MyPlayDates", "Games.es3", new DateTime[] { });
            }
            catch (Exception e)
            {
                // An unreadable history is kept as it is, not saved over with this play alone.
                Debug.LogWarning(e.Message);
                return;
            }

            var nameList = names.ToList();
            var scoreList = scores.ToList();
            var playDateList = playDates.ToList();
            
            // Appending to all three lists together keeps index i pointing at one play across
            // names, scores and dates.
            nameList.Add(datas.userName);
            scoreList.Add(datas.score);
            playDateList.Add(System.DateTime.Now);
            
            // Only IOException is caught here, and it is logged rather than rethrown.
            try {
                ES3.Save("MyNames", nameList.ToArray(), "Games.es3");
                ES3.Save("MyScores", scoreList.ToArray(), "Games.es3");
                ES3.Save("MyPlayDates", playDateList.ToArray(), "Games.es3");
            }
            catch (IOException e)
            {
                Debug.LogWarning(e.Message);
            }
        }
        
        /// <summary>
        /// リザルト時の演出
        /// </summary>
        private void Presentation()
        {
            // Shows the character that Start hid and starts its routine, which ends by destroying
            // it.
            _playerController.gameObject.SetActive(true);
            _playerController.Support();
            // 32000 is also the lowest score that earns cognomen 4.
            if (datas.score >= 32000)
            {
                foreach (var fountain in dualRainbowFountains)
                    fountain.SetActive(true);
            }
            BGMManager.Instance.Play("BGM/maou_bgm_acoustic47");
            // The music info panel appears one second after the track starts.
            DOVirtual.DelayedCall(1.0f, (() =>
            {
                musicInfo.InOut();
            }));
        }
        #endregion
        
        public void OnButtonClicked(Button button)
        {
            // Every button other than the one named OKButton is ignored.
            if (button.name != "OKButton") return;
            if (BGMManager.Instance.IsPlaying()) BGMManager.Instance.FadeOut(1.0f, null);
            // The BGM fade and the scene change start together; FadeManager is used only when a
            // GameObject named FadeManager exists, and otherwise the scene is loaded directly.
            if (GameObject.Find("FadeManager") != null)
               FadeManager.Instance.LoadScene("EntryScene");
            else
            {
                SceneManager.LoadScene("EntryScene");
            }
        }
        
        public void OnScreenshoted()
        {
            if (!_shortcutManager) return;
            
            // 現在の日時情報からファイル名作成
            // The name is precise to the second, so two shots within the same second get the same
            // name.
            var formattedDate = System.DateTime.Now.ToString("yyyyMMdd_HHmmss");
            // The file is named after the active scene plus the date stamp and goes into a folder
            // named after the user under datas.dataDir.
            var fileName = SceneManager.GetActiveScene().name + "_" + formattedDate;
            var dirPath = datas.dataDir + "/" +  datas.userName;
            _shortcutManager.TakeScreenshot(dirPath, fileName);
        }
        
        private void OnDisable()
        {
            // KillAll stops every DOTween tween and delayed call, not only this object's,
            // including the character routine and the delayed music panel call.
            DOTween.KillAll();
        }
    }
}
