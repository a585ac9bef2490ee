/*
 * Holds the ranking screen's fixed UI strings as parallel per-locale arrays. SetLocale copies the
 * entry for one locale number into each linked TextMeshPro label. RankingDirector reads some
 * arrays directly: rankingBGMs, and receiveErrorText by the same locale number.
 */
using System.Collections.Generic;

using DG.Tweening;
using TMPro;
using UnityEngine;

namespace Ranking
{
    public class Locales : MonoBehaviour  
    {
        [Header("Assets")]
        [SerializeField] TextMeshProUGUI titleText;
        [SerializeField] TextMeshProUGUI returnButtonText;
        [SerializeField] TextMeshProUGUI orderNoText;
        [SerializeField] TextMeshProUGUI userNameText;
        [SerializeField] TextMeshProUGUI scoreText;
        [SerializeField] TextMeshProUGUI cognomenText;
        [SerializeField] TextMeshProUGUI playerNameText;
        [SerializeField] TextMeshProUGUI difficultyText;
        [SerializeField] TextMeshProUGUI dateTimeText;
        [SerializeField] TextMeshProUGUI userNameLabelText;

        /// <summary>
        /// Every array below is indexed by the locale number: entry 0 is Japanese and entry 1 is
        /// English. Each array must keep that order and hold an entry for every locale number in
        /// use.
        /// </summary>
        [Header("Parameter")]
        public string[] titleTexts = {
            "ランキング TOP 100",
            "Ranking TOP 100"
        };

        /// <summary>
        /// The "\n" breaks make the button label render as a column of short lines rather than one
        /// row.
        /// </summary>
        public string[] returnButtonTexts = {
            "戻\nる",
            "Re\ntu\nrn",
        };

        /// <summary>
        /// These labels are split with "\r\n" instead of the "\n" used for the return button, so
        /// they wrap the same way.
        /// </summary>
        public string[] userNameLabelTexts = {
            "名\r\n前",
            "Na\r\nme"
        };

        /// <summary>
        /// Each inner array is [title, composer]. RankingDirector reads these two slots through
        /// MusicInfo.RankingInfoText.Title and Composer, so their order must match that enum.
        /// </summary>
        public List<string[]> rankingBGMs = new() {
            new string[] { "静寂の世界へ", "作曲：魔王魂（森田交一）" },
            new string[] { "Be enveloped in silence", "Composer :\nMaouDamashi(Morita Kouichi)" }
        };

        public string[] sendErrorText = {
            "送信時にエラーが起きました",
            "An error occurred when sending.",
        };

        public string[] receiveErrorText = {
            "受信時にエラーが起きました",
            "An error occurred when receiving.",
        };
        
        public string[] orderNoTexts = {
            "順位",
            "No",
        };
        
        public string[] userNameTexts = {
            "名前",
            "Name",
        };
        
        public string[] scoreTexts = {
            "得点",
            "Score",
        };

        public string[] cognomenTexts = {
            "称号",
            "Cognomen",
        };

        public string[] playerNameTexts = {
            "キャラ名",
            "CharaName",
        };

        public string[] difficultyTexts = {
            "難易度",
            "Difficulty",
        };

        public string[] dateTimeTexts = {
            "日付",
            "DateTime",
        };

        // ロケールに応じて表示する文字列を設定
        public void SetLocale(int localeNo)
        {
            // localeNo must be 0 or 1. Any other value throws IndexOutOfRangeException at this
            // first lookup, before any label changes.
            titleText.text = titleTexts[localeNo];

            returnButtonText.text = returnButtonTexts[localeNo];

            orderNoText.text = orderNoTexts[localeNo];
            userNameText.text = userNameTexts[localeNo];
            scoreText.text = scoreTexts[localeNo];
            cognomenText.text = cognomenTexts[localeNo];
            playerNameText.text = playerNameTexts[localeNo];
            difficultyText.text = difficultyTexts[localeNo];
            dateTimeText.text = dateTimeTexts[localeNo];
            userNameLabelText.text = userNameLabelTexts[localeNo];
        }
    }

}
