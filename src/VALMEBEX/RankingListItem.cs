/*
 * Ranking row that shows the seven strings of one entry in its text fields and can tint its
 * background Image to mark that entry.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace VALMEBEX
{
    [RequireComponent(typeof(Image))]
    public class RankingListItem : ListItem
    {
        [Header("Assets")]
        [SerializeField] private TextMeshProUGUI orderNoText;
        [SerializeField] private TextMeshProUGUI userNameText;
        [SerializeField] private TextMeshProUGUI scoreText;
        [SerializeField] private TextMeshProUGUI cognomenText;
        [SerializeField] private TextMeshProUGUI playerNameText;
        [SerializeField] private TextMeshProUGUI difficultyText;
        [SerializeField] private TextMeshProUGUI dateTimeText;
        /// <summary>
        /// Index 0 goes to orderNoText, and so on in field order up to index 6 for dateTimeText; an
        /// array with fewer than seven entries throws IndexOutOfRangeException.
        /// </summary>
        public void SetRankingInfos(string[] rankingInfos)
        {
            orderNoText.text = rankingInfos[0];
            userNameText.text = rankingInfos[1];
            scoreText.text = rankingInfos[2];
            cognomenText.text = rankingInfos[3];
            playerNameText.text = rankingInfos[4];
            difficultyText.text = rankingInfos[5];
            dateTimeText.text = rankingInfos[6];
        }
        public void HighLightInfo()
        {
            // A semi-transparent yellow tint; nothing here restores the earlier colour.
            GetComponent<Image>().color = new Color(0.7f, 0.7f, 0f, 0.6f);
        }
    }
}
