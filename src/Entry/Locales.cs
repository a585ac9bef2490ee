/*
 * Sets the four entry-screen labels from parallel string arrays indexed by locale number. In each
 * array, index 0 holds the Japanese text and index 1 the English, so every array needs an entry
 * for any locale that is passed in.
 */
using UnityEngine;

namespace Entry
{
    public class Locales : MonoBehaviour
    {
        [Header("Assets")]
        [SerializeField] private TMPro.TextMeshProUGUI entryText;
        [SerializeField] private TMPro.TextMeshProUGUI noEntryText;
        [SerializeField] private TMPro.TextMeshProUGUI networkErrorText;
        [SerializeField] private TMPro.TextMeshProUGUI userNameLabelText;

        [Header("Parameter")]
        public string[] entryTexts = { "ランキングに\r\nエントリーする", "Enter\r\nthe ranking" };
        public string[] noEntryTexts = { "エントリーせず\r\nタイトルに戻る", "No entry\r\nReturn to title" };
        public string[] networkErrorTexts = { "ネットワークエラー！データを送信できませんでした…", "Network error! Data could not be sent..." };
        public string[] userNameLabelTexts = { "名\r\n前", "Na\r\nme" };

        /// <summary>
        /// A localeNo outside the array bounds throws IndexOutOfRangeException at the first
        /// assignment, before any label changes.
        /// </summary>
        public void SetLocale(int localeNo)
        {
            entryText.text = entryTexts[localeNo];
            noEntryText.text = noEntryTexts[localeNo];
            networkErrorText.text = networkErrorTexts[localeNo];
            userNameLabelText.text = userNameLabelTexts[localeNo];
        }
    }
}
