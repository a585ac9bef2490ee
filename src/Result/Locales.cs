/*
 * Holds the two-language label strings for the result screen and writes one language's entries
 * into the assigned text fields. Every string array and every pair in the music list is indexed by
 * the same locale number, so SetLocale and any reader of bgms must pass the same index.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Result
{
    public class Locales : MonoBehaviour
    {
        #region param
        [Header("Assets")]
        [SerializeField] private TextMeshProUGUI titleText;
        [SerializeField] private TextMeshProUGUI numOfKilledText;
        [SerializeField] private TextMeshProUGUI structureText;
        [SerializeField] private TextMeshProUGUI spiderText;
        [SerializeField] private TextMeshProUGUI frogText;
        [SerializeField] private TextMeshProUGUI ghostText;
        [SerializeField] private TextMeshProUGUI skeletonText;
        [SerializeField] private TextMeshProUGUI snakeText;
        [SerializeField] private TextMeshProUGUI medusaText;
        [SerializeField] private TextMeshProUGUI golemText;
        [SerializeField] private TextMeshProUGUI itounusText;
        [SerializeField] private TextMeshProUGUI numOfPlayText;
        [SerializeField] private TextMeshProUGUI userNameLabelText;
        
        [Header("Parameter")]
        public string[] titleTexts = { "結果発表", "Results" };
        public string[] structureTexts = { "ストラクチャー", "Structure" };
        public string[] spiderTexts = { "スパイダー", "Spider" };
        public string[] frogTexts = { "フロッグ", "Frog" };
        public string[] ghostTexts = { "ゴースト", "Ghost" };
        public string[] skeletonTexts = { "スケルトン", "Skeleton" };
        public string[] snakeTexts = { "スネーク", "Snake" };
        public string[] medusaTexts = { "メデューサ", "Medusa" };
        public string[] golemTexts = { "ゴーレム", "Golem" };
        public string[] itounusTexts = { "イトウヌス", "Itounus" };
        /// <summary>
        /// The embedded newline stacks this label onto two short lines.
        /// </summary>
        public string[] userNameLabelTexts = { "名\n前", "Na\nme" };
        /// <summary>
        /// Each inner array is one locale's pair: element 0 is the track title and element 1 the
        /// composer credit, both read by the result director for the music info panel.
        /// </summary>
        public List<string[]> bgms = new()
        {
            new string[] { "頑張った今日", "作曲：魔王魂（山田太郎）" },
            new string[] { "I worked hard today, ", "Composer :\nMaouDamashi(Yamada Taro)"},
        };
        #endregion

        #region publicメソッド
        /// <summary>
        /// Overwrites eleven labels with entry localeNo of their matching arrays, reading no other
        /// state, so calling it again with another number switches the language.
        /// </summary>
        public void SetLocale(int localeNo)
        {
            titleText.text = titleTexts[localeNo];
            structureText.text = structureTexts[localeNo];
            spiderText.text = spiderTexts[localeNo];
            frogText.text = frogTexts[localeNo];
            ghostText.text = ghostTexts[localeNo];
            skeletonText.text = skeletonTexts[localeNo];
            snakeText.text = snakeTexts[localeNo];
            medusaText.text = medusaTexts[localeNo];
            golemText.text = golemTexts[localeNo];
            itounusText.text = itounusTexts[localeNo];
            userNameLabelText.text = userNameLabelTexts[localeNo];
        }
        #endregion
    }
}
