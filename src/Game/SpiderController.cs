/*
 * Controls one spider enemy that falls from a random spot above the arena. After its first
 * collision it walks toward the player for the rest of its life, with an acceleration chosen once
 * in Start, and the walking animation's speed follows the body's speed. Touching the player plays
 * one of two attacks at random, and Hit lowers hp. Death silences the spider and broadcasts
 * JustBreak to its hierarchy without destroying it, while leaving the view destroys it.
 */
using UnityEngine;
using DG.Tweening;

namespace Game
{
    [RequireComponent(typeof(Rigidbody))]
    [RequireComponent(typeof(Animator))]
    public class SpiderController : MonoBehaviour
    {
        [Header("Parameter")]
        [SerializeField]
        private float walkAnimSpeedRatio = 5f;
        public float[] walkAccelRanges = new float[] { 12, 15 };
        public float damagePoint = 0.01f;
        public int hp = 1;
        public bool isDeath = false;
        public enum Modes
        {
            Idle = 0, Walk, WalkBack
        }
        public Modes mode = Modes.Idle;
        private float _walkAcceleration;
        private Rigidbody _rigbody;
        private Animator _animator;
        private bool _isLanding;

        private void Start()
        {
            _rigbody = GetComponent<Rigidbody>();
            _animator = GetComponent<Animator>();

            // Start runs after SpiderCreator assigns walkAccelRanges, so the value comes from the
            // difficulty's range; the float Random.Range can return either end.
            _walkAcceleration = Random.Range(walkAccelRanges[0], walkAccelRanges[1]);

            Vector2 xz = Random.insideUnitCircle * 3.5f;

            Vector3 position = new Vector3(xz.x, 7f, xz.y);
            transform.SetPositionAndRotation(position, Quaternion.Euler(0f, Random.Range(0f, 360f), 0f));
        }

        private void FixedUpdate()
        {
            if(isDeath)
            {
                return;
            }

            // Idle and WalkBack apply no force; the spider stays in Idle until it lands.
            if (mode == Modes.Walk)
            {
                GameObject player = GameObject.FindGameObjectWithTag("Player");
                if (player)
                {
                    Vector3 diff = (player.transform.position - transform.position).normalized;
                    transform.DOLocalRotateQuaternion(Quaternion.LookRotation(diff), 0.2f).SetLink(gameObject);
                    _rigbody.AddForce(_rigbody.mass * _walkAcceleration * diff);
                    // With ratio 5, a speed of 0.4 units per second plays the animation at double
                    // speed.
                    _animator.speed = _rigbody.linearVelocity.magnitude * walkAnimSpeedRatio;
                }
            }
        }

        private void OnCollisionEnter(Collision collision)
        {
            // Only the first collision switches to Walk, and nothing in this class changes mode
            // afterwards.
            if (mode != Modes.Walk && !_isLanding)
            {
                _isLanding = true;
                _animator.SetBool("isWalk", true);
                mode = Modes.Walk;
            }
        }
        
        public void Hit()
        {
            if(isDeath == false)
            {
                AudioManager.SEManager.Instance.Play("SE/Enemy/ani_ta_kasakasa01a");
                hp -= 1;
            }
        }

        public void Death()
        {
            if (isDeath == false)
            {
                isDeath = true;
                AudioManager.SEManager.Instance.Play("SE/Enemy/attack6");
                // Sent to this object and all its children; DontRequireReceiver avoids an error
                // when no component handles JustBreak.
                gameObject.BroadcastMessage("JustBreak", SendMessageOptions.DontRequireReceiver);
            }
        }

        private void OnTriggerStay(Collider other)
        {
            if (other.CompareTag("Player") && isDeath == false)
            {
                var info = _animator.GetCurrentAnimatorStateInfo(0);
                if (!info.IsName("Base Layer.Attack1") && !info.IsName("Base Layer.Attack2") && !_animator.IsInTransition(0))
                {
                    AudioManager.SEManager.Instance.Play("SE/Enemy/ani_ta_kasakasa01a");
                    // The integer Random.Range excludes 2, so each attack has an even chance.
                    int value = UnityEngine.Random.Range(0, 2);
                    if (value == 0)
                    {
                        _animator.SetTrigger("isAttack1");
                    }
                    else if (value == 1)
                    {
                        _animator.SetTrigger("isAttack2");
                    }
                }
            }
        }
        
        private void OnBecameInvisible()
        {
            // A live spider gives its place under the cap back; a killed one already has.
            if (isDeath == false)
            {
                FindAnyObjectByType<GameDirector>().datas.smallEnemyCount--;
            }
            Destroy(gameObject);
        }
    }
}
