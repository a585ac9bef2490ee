using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Select
{
    /// <summary>
    /// The select screen's strings for each language. Every array is indexed by locale number:
    /// 0 for Japanese, 1 for English.
    /// </summary>
    public class Locales : MonoBehaviour
    {
        [Header("Assets")]
        [SerializeField] private Configs configs;
        [SerializeField] private TextMeshProUGUI characterNameText;
        [SerializeField] private TextMeshProUGUI characterStatusText;
        [SerializeField] private TextMeshProUGUI characterHobbyText;
        [SerializeField] private TextMeshProUGUI[] operationInfoTexts;
        [SerializeField] private TextMeshProUGUI decisionButtonText;
        [SerializeField] private TextMeshProUGUI cancelButtonText;
        [SerializeField] private TextMeshProUGUI userNameLabelText;

        [Header("Parameter")]
        /// <summary>
        /// Outer index is the locale; each inner array holds the title, then the credit.
        /// </summary>
        public List<string[]> selectBGMs = new()
        {
            new string[] { "陽気な一日", "作曲：（未記入）" },
            new string[] { "A cheerful day", "Composer :\n(not recorded)" },
        };
        /// <summary>
        /// Outer index is the locale, inner index follows SelectDirector's operationInfoTexts:
        /// difficulty choice, then the start.
        /// </summary>
        public List<string[]> operationInfoTextList = new()
        {
            new string[] { "回転マークに乗せて難易度を選択", "決定でゲーム開始 / キャンセルで選び直し" },
            new string[] { "Hover the rotation mark to choose the difficulty", "Decision starts the game / Cancel chooses again" },
        };
        public string[] decisionButtonTexts = { "決定", "Decision" };
        public string[] cancelButtonTexts = { "キャンセル", "Cancel" };
        public string[] userNameLabelTexts = { "名\n前", "Na\nme" };

        /// <summary>
        /// 画面の固定文字列を設定
        /// </summary>
        public void SetSubLocale(int localeNo)
        {
            for (var i = 0; i < operationInfoTexts.Length; i++)
            {
                operationInfoTexts[i].text = operationInfoTextList[localeNo][i];
            }
            decisionButtonText.text = decisionButtonTexts[localeNo];
            cancelButtonText.text = cancelButtonTexts[localeNo];
            userNameLabelText.text = userNameLabelTexts[localeNo];
        }

        /// <summary>
        /// 選ばれたキャラクターの名前・ステータス・趣味を設定
        /// </summary>
        public void SetMainLocale(int localeNo, int playerNo)
        {
            var characterInfo = configs.characterInfos[playerNo];
            characterNameText.text = characterInfo[configs.localeNames[localeNo]];
            characterStatusText.text = characterInfo[configs.localeStatuses[localeNo]];
            characterHobbyText.text = characterInfo[configs.localeHobbies[localeNo]];
        }
    }
}
