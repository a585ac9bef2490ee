/*
 * Opens the treasure box when the player stays in its trigger holding the key. OnTriggerStay asks
 * the player to use the equipped key; once the player's isUsedEquipe flag is set, it starts the
 * bounce animation and clears the flag. An animation event then calls OnTreasureBoxOpend, which
 * forwards to the game director.
 */
using UnityEngine;

namespace Game
{
    public class TreasureBox : MonoBehaviour
    {
        [Header("Assets")]
        [SerializeField] private GameDirector gameDirector;

        /// <summary>
        /// Animatorコンポーネント
        /// </summary>
        private Animator _animator;

        private void Start()
        {
            _animator = GetComponent<Animator>();

            Init();
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public void Init()
        {
            // Start calls this only after caching the Animator, which it needs.
            _animator.SetBool("bounce", false);
        }

        /// <summary>
        /// 開けた時に呼び出し（アニメーションのイベントから）
        /// </summary>
        public void OnTreasureBoxOpend()
        {
            gameDirector.OnTreasureBoxOpend();
        }

        /// <summary>
        /// 宝箱の鍵穴に鍵アイテムを使用する
        /// </summary>
        /// <param name="other"></param>
        private void OnTriggerStay(Collider other)
        {
            if (other.CompareTag("Player"))
            {
                var player = other.GetComponent<PlayerController>();
                if (player.equipe == PlayerController.Equipes.Key)
                {
                    player.OnUseEquipe();
                }

                // The check runs on every physics step the player stays inside, so a use flagged
                // on an earlier step still starts the bounce.
                if (player.isUsedEquipe)
                {
                    _animator.SetBool("bounce", true);
                    player.isUsedEquipe = false;
                }
            }
        }
    }
}
