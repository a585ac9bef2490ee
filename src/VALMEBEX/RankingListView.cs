/*
 * Shows a ranking list. Init wraps the rows in a RankingAdapter, which gives RecyclerView the same
 * template for every row. The adapter fills each instance from its string array and highlights the
 * row at latestInfoNo. The view then jumps to that row without animation.
 */
using System.Collections.Generic;
using UnityEngine;

namespace VALMEBEX
{
    public class RankingListView : MonoBehaviour
    {
        [Header("Assets")]
        [SerializeField] private RecyclerView recyclerView;
        [SerializeField] private RankingListItem item;
        private RankingAdapter _rankingAdapter;

        public void Init(List<string[]> rankingInfos, int latInfNo)
        {
            // The row count is copied once here, so rows added to the list later are not shown
            // until a new adapter is built.
            _rankingAdapter = new RankingAdapter(item)
            {
                RankingInfos = rankingInfos,
                latestInfoNo = latInfNo,
                rankingInfosCount = rankingInfos.Count
            };
            recyclerView.SetAdapter(_rankingAdapter);
            // latInfNo is a zero-based index into rankingInfos; outside 0 to Count-1, ScrollTo
            // logs an error and leaves the scroll position unchanged.
            recyclerView.ScrollTo(latInfNo, false);
        }
    }

    internal class RankingAdapter : Adapter
    {
        #region Public Fields

        public int latestInfoNo;
        public int rankingInfosCount;

        #endregion

        private readonly ListItem _item;

        public List<string[]> RankingInfos { get; set; }

        #region Constructors

        public RankingAdapter(ListItem item)
        {
            _item = item;
        }

        #endregion

        #region Public Methods

        public override int GetCount()
        {
            return rankingInfosCount;
        }

        public override ListItem OnCreateView(int position)
        {
            return _item;
        }

        public override void OnBindView(ListItem item, int index)
        {
            var rankingListItem = item as RankingListItem;
            rankingListItem.SetRankingInfos(RankingInfos[index]);
            if (index == latestInfoNo)
            {
                rankingListItem.HighLightInfo();
            }
        }

        #endregion
    }
}
