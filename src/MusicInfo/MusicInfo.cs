using DG.Tweening;
using Panels;
using TMPro;
using UnityEngine;

namespace MusicInfo
{
    public class MusicInfo : MonoBehaviour
    {
        /// <summary>
        /// Indices of the title and the composer in the locales' BGM tables.
        /// </summary>
        public enum RankingInfoText
        {
            Title,
            Composer
        }

        [Header("Assets")]
        [SerializeField]
        private Panel mainPanel;
        [SerializeField]
        private TextMeshProUGUI titleText;
        [SerializeField]
        private TextMeshProUGUI artistText;


        [Header("Parameter")]
        public float viewTime = 5f; // 表示時間（秒）


        /// <summary>
        /// 初期化処理
        /// </summary>
        /// <param name="title">曲名</param>
        /// <param name="artists">作曲家など</param>
        public void Init(string title, string artists)
        {
            titleText.text  = title;
            artistText.text = artists;
        }


        /// <summary>
        /// Toggles the panel now and once more after viewTime seconds; if it was already showing,
        /// it hides and then reappears.
        /// </summary>
        public void InOut()
        {
            // ON/OFFの切り替え
            mainPanel.SetVisible(!mainPanel.isShowing);

            // N秒後にもう一度 mainPanel を切り替え
            DOVirtual.DelayedCall(viewTime, () => {
                // isShowing is read when the delay ends. SetLink kills the delayed call if the
                // panel's GameObject is destroyed first.
                mainPanel.SetVisible(!mainPanel.isShowing);
            }).SetLink(mainPanel.gameObject);
        }
    }
}
