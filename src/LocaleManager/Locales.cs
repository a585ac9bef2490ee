/*
 * Sets the title text to the entry of titleTexts at the language index passed to OnLocaleChanged,
 * the same kind of int that LocaleManager raises through localeChange.
 */
using LocaleManager;
using TMPro;
using UnityEngine;

namespace LocaleManager
{
    public class Locales : MonoBehaviour
    {
        [Header("Assets")]
        [SerializeField]
        private LocaleManager localeManager;
        [SerializeField]
        private TextMeshProUGUI titleText;


        [Header("Parameter")]
        [SerializeField]
        private string[] titleTexts =
        {
            "とあるゲーム",
            "A Certain Game"
        };


        private void SetLocale(int localeNo)
        {
            // An index outside the array's two entries throws.
            titleText.text = titleTexts[localeNo];
        }


        /// <summary>
        /// 言語が切り替わったときに呼ばれる処理
        /// </summary>
        /// <param name="localeNo">言語の番号</param>
        public void OnLocaleChanged(int localeNo)
        {
            SetLocale(localeNo);
        }

    }
}
