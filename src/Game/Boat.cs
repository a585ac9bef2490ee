using DG.Tweening;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// The ship of stage 5. It sails in from offshore to where it was placed, and after the last
    /// stage it sails back out with the player aboard, which clears the game.
    /// </summary>
    public class Boat : MonoBehaviour
    {
        [Header("Assets")]
        [SerializeField] private GameDirector gameDirector;

        [Header("Parameter")]
        [SerializeField] private Vector3 offshoreOffset = new(0f, 0f, 30f);
        [SerializeField] private float sailingTime = 5f;
        [SerializeField] private float escapeDelay = 2f;

        private Vector3 _berthPosition;

        private void Awake()
        {
            _berthPosition = transform.position;
        }

        /// <summary>
        /// 沖から島へ入港する
        /// </summary>
        public void Sailing()
        {
            transform.position = _berthPosition + offshoreOffset;
            transform.DOMove(_berthPosition, sailingTime).SetEase(Ease.InOutCubic).SetLink(gameObject);
        }

        /// <summary>
        /// プレイヤーを乗せて島から脱出し、ゲームクリアへ
        /// </summary>
        public void EscapeIsland()
        {
            // The wait lets the player wave first; the player rides along as a child of the boat.
            transform
                .DOMove(_berthPosition + offshoreOffset, sailingTime)
                .SetDelay(escapeDelay)
                .SetEase(Ease.InOutCubic)
                .SetLink(gameObject)
                .OnComplete(gameDirector.OnGameCleared);
        }
    }
}
