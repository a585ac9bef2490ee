/*
 * Scrolls two sea-water objects leftward in a loop. Each cycle moves the first to world x -1000
 * and the second to 0. It then moves the first to x 1000 and swaps the list entries, so the object
 * now at 0 leads the next cycle. StopMoving kills the running sequence, which ends the loop
 * because its completion callback, the only place a new cycle starts, does not run.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

namespace Ending
{
    public class SeaWaterController : MonoBehaviour
    {
        [Header("Assets")]
        [SerializeField] List<GameObject> seaWaters;
        [Header("Parameter")]
        public float commonMoveTime = 20f;

        // 共通の移動シーケンス
        Sequence _commonMoveSeq;

        private void Start()
        {
            // 共通の移動
            CommonMove();
        }

        /// <summary>
        /// 共通の移動ループ
        /// </summary>
        private void CommonMove()
        {
            _commonMoveSeq = DOTween.Sequence();
            // commonMoveTime秒かけて、左→完全に見えなくなる-1000地点へ線形移動
            _commonMoveSeq.Append(seaWaters[0].transform.DOMoveX(-1000, commonMoveTime).SetEase(Ease.Linear).SetLink(seaWaters[0]));
            // 同時に、右→0地点へ線形移動
            _commonMoveSeq.Join(seaWaters[1].transform.DOMoveX(0, commonMoveTime).SetEase(Ease.Linear).SetLink(seaWaters[1]));

            // 再生
            _commonMoveSeq.Play().OnComplete(() =>
            {
                // 左が十分に右から離れているのでリスポーン
                seaWaters[0].transform.position = new Vector3(1000, seaWaters[0].transform.position.y, seaWaters[0].transform.position.z);
                // 左右の位置を入れ替え
                GameObject right = seaWaters[1];
                GameObject left = seaWaters[0];
                seaWaters[0] = right;
                seaWaters[1] = left;
                // ループ
                CommonMove();
            });
        }

        /// <summary>
        /// 停止
        /// </summary>
        public void StopMoving()
        {
            _commonMoveSeq.Kill();
        }
    }
}
