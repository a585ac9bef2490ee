/*
 * Controls one snake enemy that drops in from above, then alternates between idle and move phases
 * of random length, crawling toward its target while moving. Start places it at a random spot
 * within 3.5 units of the origin at height 7, and it applies no force until its first collision
 * marks it as landed. While it moves, the animation speed follows the body's speed. Contact with
 * the player triggers an attack and Hit lowers hp. Death and leaving the view both remove the
 * object.
 */
using DG.Tweening;
using UnityEngine;

namespace Game
{
    [RequireComponent(typeof(Rigidbody))]
    public class SnakeController : MonoBehaviour
    {
        [Header("Assets")]
        [SerializeField]
        private GameObject swordHitParticle;
        [SerializeField]
        private GameObject softFightActionParticle;
        [Header("Parameter")]
        [SerializeField]
        private int[] modeWeights = new int[] { 1, 3 };
        public float[] moveAccelRanges = new float[] { 12, 15 };
        [SerializeField]
        private float moveAnimSpeedRatio = 3f;
        public float[] idleTimeRanges = new float[] { 2, 4 };
        public float[] moveTimeRanges = new float[] { 3, 6 };
        public float damagePoint = 0.05f;
        public int hp = 2;
        /// <summary>
        /// Assigned by SnakeCreator on stages 3 and 4.
        /// </summary>
        public GameObject target = null;
        public bool isDeath = false;
        public enum Modes
        {
            Idle = 0, Move
        }
        public Modes mode = Modes.Idle;
        private float _moveAcceleration;
        private Rigidbody _rigbody;
        private Animator _animator;
        private float _actionTime;
        private bool _isLanding;
        private float _elapsedTime;

        private void Start()
        {
            _rigbody = GetComponent<Rigidbody>();
            _animator = GetComponentInChildren<Animator>();
            Vector2 xz = Random.insideUnitCircle * 3.5f;
            Vector3 position = new Vector3(xz.x, 7f, xz.y);
            // Sets world position and a random yaw, overriding the origin position the creator
            // spawns it at.
            transform.SetPositionAndRotation(position, Quaternion.Euler(0f, Random.Range(0f, 360f), 0f));
        }

        private void ChangeMode()
        {
            Modes[] patternArr = (Modes[])System.Enum.GetValues(typeof(Modes));

            mode = patternArr[Functions.GetWeightedRandomIndex(modeWeights)];

            _elapsedTime = 0f;
            // Resets the speed set during Move so that Idle plays at normal speed.
            _animator.speed = 1f;
            switch (mode)
            {
                case Modes.Idle:
                    _animator.SetBool("isMove", false);
                    _actionTime = UnityEngine.Random.Range(idleTimeRanges[0], idleTimeRanges[1]);
                    break;
                case Modes.Move:
                    _animator.SetBool("isMove", true);
                    _moveAcceleration = UnityEngine.Random.Range(moveAccelRanges[0], moveAccelRanges[1]);
                    _actionTime = UnityEngine.Random.Range(moveTimeRanges[0], moveTimeRanges[1]);
                    break;
            }
        }

        private void FixedUpdate()
        {
            if (isDeath)
            {
                return;
            }

            _elapsedTime += Time.deltaTime;

            switch (mode)
            {
                case Modes.Idle:
                    // This fires even before landing, because _actionTime starts at 0. If Move is
                    // picked in the air, the Move branch fails its landing check and calls
                    // ChangeMode again each step until the snake lands.
                    if (_elapsedTime > _actionTime)
                    {
                        ChangeMode();
                    }
                    break;
                case Modes.Move:
                    if (_elapsedTime <= _actionTime && _isLanding)
                    {
                        // Requires target to be assigned once a landed snake enters Move.
                        Vector3 diff = (target.transform.position - transform.position).normalized;
                        transform.DOLocalRotateQuaternion(Quaternion.LookRotation(diff), 0.2f).SetLink(gameObject);
                        _rigbody.AddForce(_rigbody.mass * _moveAcceleration * diff);
                        // For example, a speed of 0.5 units per second with ratio 3 plays the
                        // animation at 1.5 times normal speed; standing still freezes it.
                        _animator.speed = _rigbody.linearVelocity.magnitude * moveAnimSpeedRatio;
                    }
                    else
                    {
                        ChangeMode();
                    }
                    break;
            }
        }

        private void OnCollisionEnter(Collision collision)
        {
            // Only the first collision counts; later contacts leave the current phase running.
            if (!_isLanding)
            {
                _isLanding = true;
                ChangeMode();
            }
        }

        public void Hit()
        {
            if (isDeath == false)
            {
                AudioManager.SEManager.Instance.Play("SE/Enemy/snake_hiss");
                Instantiate(softFightActionParticle, transform.position, Quaternion.identity, transform.parent.transform);
                // hp is only decremented; this class does not call Death when it reaches zero.
                hp -= 1;
            }
        }

        public void Death()
        {
            if (isDeath == false)
            {
                // No death animation: the snake is removed at once, leaving only the hit effect
                // under its parent. The flag keeps OnBecameInvisible from counting it again.
                isDeath = true;
                Instantiate(swordHitParticle, transform.position, Quaternion.identity, transform.parent.transform);
                Destroy(gameObject);
            }
        }

        private void OnTriggerStay(Collider other)
        {
            if (other.CompareTag("Player") && isDeath == false)
            {
                // Retriggers only after the previous attack state ends and no transition is
                // running, so the hiss and the trigger do not repeat on every physics step of
                // contact.
                if (!_animator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.Attack") && !_animator.IsInTransition(0))
                {
                    AudioManager.SEManager.Instance.Play("SE/Enemy/snake_hiss");
                    _animator.SetTrigger("isAttack");
                }
            }
        }

        private void OnBecameInvisible()
        {
            // A live snake gives its place under the cap back; a killed one already has.
            if (isDeath == false)
            {
                FindAnyObjectByType<GameDirector>().datas.smallEnemyCount--;
            }
            Destroy(gameObject);
        }
    }
}
