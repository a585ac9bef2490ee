/*
 * Handles hits from the sword's trigger collider. On contact with a tagged structure or enemy, the
 * target's hit method runs while its hp is above zero; at zero the target is scored, killed and
 * counted in the game director's Datas. Kills within a half-second window are gathered. When the
 * window expires, Update reports a combo to Scoring if more than one target fell, then clears the
 * window. The collider starts disabled, so it must be enabled elsewhere before any hit registers.
 */
using System.Collections.Generic;
using AudioManager;
using UnityEngine;

namespace Game
{
    [RequireComponent(typeof(BoxCollider))]
    public class Sword : MonoBehaviour
    {
        [Header("Assets")]
        [SerializeField] private GameDirector gameDirector;
        [SerializeField] private Scoring.Scoring scoring;

        /// <summary>
        /// 攻撃ヒット0.5秒後に得点計算
        /// </summary>
        private float _elapsedTime;

        /// <summary>
        /// 得点計算の時間計測のフラグ
        /// </summary>
        private bool _isTimer;

        /// <summary>
        /// スコアの変数
        /// </summary>
        private int _point;

        private void Start()
        {
            GetComponent<BoxCollider>().enabled = false;
        }

        private void Update()
        {
            // Nothing is timed until a tagged contact sets _isTimer.
            if (!gameObject.activeSelf || !_isTimer) return;

            // 時間が経過していく
            _elapsedTime += Time.deltaTime;

            // 時間が観測時間を超過し、かつフラグが立っているとき
            if (_elapsedTime > 0.5f)
            {
                // 複数ヒットしている場合
                if (_targetNames.Count > 1)
                {
                    scoring.SetCombo(_targetNames.Count, _point, _targetPositions);
                }

                // Clearing everything here means the next tagged contact opens a fresh window
                // starting from zero.
                _targetNames.Clear();
                _targetPositions.Clear();
                _point = 0; // スコアのリセット
                _isTimer = false;
                _elapsedTime = 0;
            }
        }

        // モンスター名と位置情報
        private readonly List<string> _targetNames = new();
        private readonly List<Vector3> _targetPositions = new();

        /// <summary>
        /// スコア計算
        /// </summary>
        /// <param name="go">標的</param>
        private void OnKilled(GameObject go)
        {
            // A kill that arrives after _elapsedTime has passed 0.5 s but before Update closes the
            // window is neither recorded nor scored.
            if (_elapsedTime <= 0.5f)
            {
                // リストに追加
                _targetNames.Add(go.tag);
                _targetPositions.Add(go.transform.position);
                // とりあえず加点していく
                _point += scoring.SetScore(go.tag, go.transform.position);
            }
        }

        private void OnTriggerEnter(Collider other)
        {
            // タイマーのフラグを立てる
            if (other.CompareTag("Structure") ||
                other.CompareTag("Spider") ||
                other.CompareTag("Frog") ||
                other.CompareTag("Ghost") ||
                other.CompareTag("Skeleton") ||
                other.CompareTag("Snake") ||
                other.CompareTag("Medusa") ||
                other.CompareTag("Golem") ||
                other.CompareTag("Itounus"))
            {
                _isTimer = true;
            }

            switch (other.tag)
            {
                case "Structure":
                    // Headstones take hits until their hp is used up. Any other Structure breaks
                    // on first contact through a JustBreak broadcast, and DontRequireReceiver lets
                    // it pass silently when no component handles that message.
                    if (other.name.Contains("Headstone"))
                    {
                        var headstone = other.GetComponent<HeadstoneController>();
                        if (headstone != null && headstone.isBreaked == false)
                        {
                            // hp is checked before hitting, so a target dies only on a contact
                            // that finds its hp already at 0 or below; whatever Hit does to hp
                            // takes effect on the next contact.
                            if (headstone.hp > 0)
                            {
                                headstone.Hit();
                            }
                            else
                            {
                                OnKilled(other.gameObject);
                                headstone.Break();
                                gameDirector.datas.killCounts["Structure"]++;
                            }
                        }
                    }
                    else
                    {
                        OnKilled(other.gameObject);
                        other.BroadcastMessage("JustBreak", SendMessageOptions.DontRequireReceiver);
                        gameDirector.datas.killCounts["Structure"]++;
                    }

                    break;

                case "Spider":
                    var spider = other.GetComponent<SpiderController>();
                    if (spider != null && spider.isDeath == false)
                    {
                        if (spider.hp > 0)
                        {
                            spider.Hit();
                        }
                        else
                        {
                            OnKilled(other.gameObject);
                            spider.Death();
                            gameDirector.datas.killCounts["Spider"]++;
                            // Small enemies also lower smallEnemyCount when killed.
                            gameDirector.datas.smallEnemyCount--;
                        }
                    }

                    break;

                case "Frog":
                    var frog = other.GetComponent<FrogController>();
                    if (frog != null && frog.isDead == false)
                    {
                        if (frog.hp > 0)
                        {
                            frog.Hit();
                        }
                        else
                        {
                            OnKilled(other.gameObject);
                            frog.Dead();
                            gameDirector.datas.killCounts["Frog"]++;
                            gameDirector.datas.smallEnemyCount--;
                        }
                    }

                    break;

                case "Ghost":
                    var ghost = other.GetComponent<GhostController>();
                    if (ghost != null && ghost.isDead == false)
                    {
                        if (ghost.hp > 0)
                        {
                            ghost.Hit();
                        }
                        else
                        {
                            OnKilled(other.gameObject);
                            ghost.Dead();
                            gameDirector.datas.killCounts["Ghost"]++;
                            gameDirector.datas.smallEnemyCount--;
                        }
                    }

                    break;

                case "Skeleton":
                    var skeleton = other.GetComponent<SkeletonController>();
                    if (skeleton != null && skeleton.isDeath == false)
                    {
                        if (skeleton.hp > 0)
                        {
                            skeleton.Hit();
                        }
                        else
                        {
                            OnKilled(other.gameObject);
                            skeleton.Death();
                            gameDirector.datas.killCounts["Skeleton"]++;
                            gameDirector.datas.smallEnemyCount--;
                        }
                    }

                    break;

                case "Snake":
                    var snake = other.GetComponent<SnakeController>();
                    if (snake != null && snake.isDeath == false)
                    {
                        if (snake.hp > 0)
                        {
                            snake.Hit();
                        }
                        else
                        {
                            OnKilled(other.gameObject);
                            snake.Death();
                            gameDirector.datas.killCounts["Snake"]++;
                            gameDirector.datas.smallEnemyCount--;
                            // Snake is the only small enemy that also notifies
                            // gameDirector.OnKilled, in addition to lowering smallEnemyCount.
                            gameDirector.OnKilled();
                        }
                    }

                    break;

                case "Medusa":
                    var medusa = other.GetComponent<MedusaController>();
                    if (medusa != null && medusa.isDead == false)
                    {
                        if (medusa.hp > 0)
                        {
                            // Medusa's non-lethal reaction is Hurt rather than Hit.
                            medusa.Hurt();
                        }
                        else
                        {
                            OnKilled(other.gameObject);
                            medusa.Dead();
                            gameDirector.datas.killCounts["Medusa"]++;
                            gameDirector.OnKilled();
                        }
                    }

                    break;

                case "Golem":
                    var golem = other.GetComponent<GolemController>();
                    // The hurt sound plays on every Golem contact, before the null and death
                    // checks, so it is heard even when the golem is already dead.
                    SEManager.Instance.Play("SE/Enemy/Medusa/rpg_commonBeat_hurt_03");
                    if (golem != null && golem.isDeath == false)
                    {
                        if (golem.hp > 0)
                        {
                            golem.Hit();
                        }
                        else
                        {
                            OnKilled(other.gameObject);
                            golem.Death();
                            gameDirector.datas.killCounts["Golem"]++;
                            gameDirector.OnKilled();
                        }
                    }

                    break;

                case "Itounus":
                    var itounus = other.GetComponent<ItounusController>();
                    if (itounus != null && itounus.isDead == false)
                    {
                        if (itounus.hp > 0)
                        {
                            itounus.Hit();
                        }
                        else
                        {
                            OnKilled(other.gameObject);
                            itounus.Dead();
                            gameDirector.datas.killCounts["Itounus"]++;
                            gameDirector.OnKilled();
                        }
                    }

                    break;
            }
        }
    }
}
