/*
 * Drives a golem enemy through a timed state machine. It waits inert, rises when
 * ChangeMode("Rise") is called, then alternates between idling and walking, either toward the
 * player or in a random direction. FixedUpdate runs down a per-mode timer that ChangeMode resets
 * and rolls, and pushes the rigidbody while walking. When the player is in its trigger it starts
 * an attack animation and arms a one-shot knockback, applied on the next collision. Hits lower hp.
 * After Death, a player carrying a bomb inside the trigger can set it off, which breaks the golem
 * apart and reports to GameDirector.
 */
using AudioManager;
using UnityEngine;
using DG.Tweening;

namespace Game
{
    [RequireComponent(typeof(BoxCollider))]
    [RequireComponent(typeof(Rigidbody))]
    public class GolemController : MonoBehaviour
    {
        [Header("Parameter")]
        [SerializeField] private int[] modeWeights = new int[] { 3, 1 };
        public bool isDeath;
        public float walkingAccelLength = 13f;
        public float[] idleTimeRanges = new float[] { 0f, 4f };
        public float[] walkTimeRanges = new float[] { 0f, 6f };
        public float damagePoint = 0.07f;
        public float boundsPower = 210f;
        public int hp = 12;
        public enum Modes
        {
            Wait,
            Rise,
            Idle,
            ChaseWalk,
            FreeWalk,
            Death,
            Destruction
        };
        /// <summary>
        /// Wait, Rise, Death and Destruction have no branch in FixedUpdate. The golem stays in them
        /// until ChangeMode is called or, for Death, until the bomb branch moves it on.
        /// </summary>
        public Modes mode = Modes.Wait;
        private Rigidbody _rigbody;
        private Animator _animator;
        private float _actionTime;
        private float _elapsedTime;
        private bool _isAttack;

        // Start is called before the first frame update
        void Start()
        {
            _animator = GetComponentInChildren<Animator>();
            _rigbody = GetComponent<Rigidbody>();
            InitCollider(true);
            // The golem stays kinematic until Rise, so forces and collisions do not move it while
            // it waits.
            _rigbody.isKinematic = true;
        }

        /// <summary>
        /// Every collider other than the root BoxCollider is always switched on. The value only
        /// turns that root box on or off.
        /// </summary>
        private void InitCollider(bool value)
        {
            var triggerCollider = GetComponent<BoxCollider>();
            var childrenColliders = GetComponentsInChildren<Collider>();
            foreach (Collider childColider in childrenColliders)
            {
                if (childColider != triggerCollider)
                {
                    childColider.enabled = true;
                }
            }
            if (value)
            {
                triggerCollider.enabled = true;
            }
            else
            {
                triggerCollider.enabled = false;
            }
        }

        public void ChangeMode(string modeName)
        {
            // Enum.Parse throws for a name that is not a Modes member. The timer restarts for
            // every mode, including modes with no case below.
            mode = (Modes)System.Enum.Parse(typeof(Modes), modeName);
            _elapsedTime = 0f;
            switch (mode)
            {
                case Modes.Rise:
                    _animator.SetTrigger("isRise");
                    // Rising switches off the root box and hands the body over to physics.
                    InitCollider(false);
                    _rigbody.isKinematic = false;
                    break;
                case Modes.Idle:
                    _actionTime = Random.Range(idleTimeRanges[0], idleTimeRanges[1]);
                    _animator.SetBool("isWalk", false);
                    break;
                case Modes.ChaseWalk:
                    _actionTime = Random.Range(walkTimeRanges[0], walkTimeRanges[1]);
                    _animator.SetBool("isWalk", true);
                    break;
                case Modes.FreeWalk:
                    // The 1 s turn tween runs while FixedUpdate is already pushing along
                    // transform.forward, so the path curves toward the new heading.
                    transform.DORotate(new Vector3(0, Random.Range(0f, 360f), 0), 1f, RotateMode.Fast).SetLink(this.gameObject);
                    _actionTime = Random.Range(walkTimeRanges[0], walkTimeRanges[1]);
                    _animator.SetBool("isWalk", true);
                    break;
            }
        }

        //ins:ChaseWalkFreeWalk -> out:ChaseWalkFreeWalk Idle
        //ChaseWalkFreeWalk:ins -> out:Idle
        //Idle:ins -> out:ChaseWalkFreeWalk
        //Killed -> out:Killed
        private void FixedUpdate()
        {
            if (isDeath)
            {
                return;
            }
            // Inside FixedUpdate, Time.deltaTime returns the fixed step, so the timer counts
            // physics-time seconds.
            _elapsedTime += Time.deltaTime;
            switch (mode)
            {
                case Modes.Idle:
                    if (_elapsedTime > _actionTime)
                    {
                        var idx = Functions.GetWeightedRandomIndex(modeWeights);
                        if (idx == 0)
                        {
                            ChangeMode("ChaseWalk");
                        }
                        else if (idx == 1)
                        {
                            ChangeMode("FreeWalk");
                        }
                    }
                    break;
                case Modes.ChaseWalk:
                    // The player is looked up by tag on every physics step. If there is none, the
                    // golem stands still until its timer runs out.
                    var player = GameObject.FindGameObjectWithTag("Player");
                    if (_elapsedTime <= _actionTime)
                    {
                        if (player)
                        {
                            var dir = (player.transform.position - transform.position).normalized;
                            transform.DOLocalRotateQuaternion(Quaternion.LookRotation(dir), 0.3f).SetLink(this.gameObject);
                            // Scaling by mass gives an acceleration of walkingAccelLength whatever
                            // the rigidbody's mass.
                            _rigbody.AddForce(_rigbody.mass * walkingAccelLength * dir);
                        }
                    }
                    else
                    {
                        ChangeMode("Idle");
                    }
                    break;
                case Modes.FreeWalk:
                    if (_elapsedTime <= _actionTime)
                    {
                        var dir = transform.forward.normalized;
                        _rigbody.AddForce(_rigbody.mass * walkingAccelLength * dir);
                    }
                    else
                    {
                        ChangeMode("Idle");
                    }
                    break;
            }
        }

        public void Hit()
        {
            // Hits are ignored before the golem rises and after it dies. Here hp is only lowered,
            // with no check for zero.
            if (!isDeath && mode != Modes.Wait)
            {
                SingletonMonoBehaviour<SEManager>.Instance.Play("SE/Enemy/dragon_cry2");
                _animator.SetTrigger("isHit");
                hp--;
            }
        }

        public void Death()
        {
            if (!isDeath)
            {
                isDeath = true;
                SingletonMonoBehaviour<SEManager>.Instance.Play("SE/Enemy/dragon_cry1");
                _animator.SetTrigger("isDeath");
                // The root box is switched back on so that OnTriggerStay can detect the player
                // near the fallen golem.
                InitCollider(true);
                mode = Modes.Death;
            }
        }

        private void OnCollisionEnter(Collision collision)
        {
            if (collision.gameObject.tag == "Player" && _isAttack)
            {
                // The vector runs from this golem's origin to the contact point and is scaled to
                // boundsPower. Clearing _isAttack limits each attack to one knockback.
                var dir = collision.GetContact(0).point - transform.position;
                var impulse = boundsPower * dir.normalized;
                collision.gameObject.GetComponent<PlayerController>().BlowAway(impulse);
                _isAttack = false;
            }
        }

        private void OnTriggerStay(Collider other)
        {
            if (other.gameObject.tag == "Player" && !isDeath)
            {
                var stateInfo = _animator.GetCurrentAnimatorStateInfo(0);
                // A new attack starts only when no attack state is playing and no transition is
                // running. Staying inside the trigger therefore does not restart the animation on
                // every step.
                if (!stateInfo.IsName("Base Layer.Anim_Attack1") &&
                    !stateInfo.IsName("Base Layer.Anim_Attack2") &&
                    !stateInfo.IsName("Base Layer.Anim_Attack_AoE") &&
                    !_animator.IsInTransition(0) && 
                    mode != Modes.Wait && 
                    mode != Modes.Rise)
                {
                    SingletonMonoBehaviour<SEManager>.Instance.Play("SE/Enemy/Medusa/rpg_bos012_attack_01");
                    // Integer Random.Range excludes 3, giving 0, 1 or 2. Only the area attack
                    // skips the punch sound.
                    var i = Random.Range(0, 3);
                    if (i == 0)
                    {
                        SingletonMonoBehaviour<SEManager>.Instance.Play("SE/Enemy/big_punch");
                        _animator.SetTrigger("isAttack1");
                    }
                    else if (i == 1)
                    {
                        SingletonMonoBehaviour<SEManager>.Instance.Play("SE/Enemy/big_punch");
                        _animator.SetTrigger("isAttack2");
                    }
                    else if (i == 2)
                    {
                        _animator.SetTrigger("isAttackAoE");
                    }
                    // Arms the knockback, which OnCollisionEnter applies once.
                    _isAttack = true;
                }
            }
            else if (other.gameObject.tag == "Player" && mode == Modes.Death)
            {
                // As the chest takes the key: the bomb held at the knocked-down golem is used on
                // it, and once used (OnUsedEquipe) it blows the golem to pieces.
                var player = other.GetComponent<PlayerController>();
                var gameDirector = FindAnyObjectByType<GameDirector>();
                if (player.equipe == PlayerController.Equipes.Bomb)
                {
                    gameDirector.SetIsBombFireable(true);
                    player.OnUseEquipe();
                }
                // Moving to Destruction ends this branch, which needs mode Death, so the explosion
                // is handled only once.
                if (player.isUsedEquipe && gameDirector.GetIsBombFireable())
                {
                    player.isUsedEquipe = false;
                    mode = Modes.Destruction;
                    SingletonMonoBehaviour<SEManager>.Instance.Play(SEPath.EXPLOSION082_SHORT);
                    // BroadcastMessage calls JustBreak on this object and all its children.
                    // DontRequireReceiver lets objects that lack the method pass silently.
                    BroadcastMessage("JustBreak", SendMessageOptions.DontRequireReceiver);
                    gameDirector.OnGolemDestroyed();
                }
            }
        }

        public void PlayAttackAoESE()
        {
            SingletonMonoBehaviour<SEManager>.Instance.Play("SE/Enemy/monster_footsteps");
        }

        private void OnBecameInvisible()
        {
            // Unity calls this once no camera renders the object's renderer.
            Destroy(this.gameObject);
        }
    }
}
