/*
 * Drives one skeleton enemy through a random cycle of idle, run, walk and stand phases, each
 * lasting a random time from its range, and chases the player in the moving phases. Start raises
 * it from a magic circle by growing it from zero scale. FixedUpdate advances the phase timer and a
 * separate skill counter that fires the skill trigger at random intervals. Hit only plays feedback
 * and lowers hp. Death starts the death animation and halts all behaviour, and OnDeathed leaves
 * the soul effect and removes the object.
 */
using DG.Tweening;
using UnityEngine;

namespace Game
{
    [RequireComponent(typeof(Rigidbody))]
    public class SkeletonController : MonoBehaviour
    {
        [Header("Assets")]
        [SerializeField]
        private GameObject softFightActionParticle;
        [SerializeField]
        private GameObject soulExplosionParticle;
        [SerializeField]
        private GameObject magicCircleSimpleParticle;
        [Header("Parameter")]
        [SerializeField]
        private int[] modeWeights = new int[] { 1, 1, 1, 1 };
        public float runAccelLength = 10f;
        public float walkAccelLength = 7f;
        /// <summary>
        /// Each time range is a {min, max} pair in seconds for Random.Range; SkeletonCreator
        /// replaces these with per-difficulty arrays.
        /// </summary>
        public float[] idleTimeRanges = new float[] { 0, 2 };
        public float[] runTimeRanges = new float[] { 0, 3 };
        public float[] walkTimeRanges = new float[] { 0, 3 };
        public float[] standTimeRanges = new float[] { 0, 2 };
        public float damagePoint = 0.04f;
        public int hp = 6;
        public bool isDeath = false;
        public enum Modes
        {
            Idle = 0, Run, Walk, Stand
        }
        public Modes mode = Modes.Idle;
        private Rigidbody _rigbody;
        private Animator _animator;
        private float _actionTime;
        private float _elapsedTime;

        private int _skillPoint;
        private int _skillCount;

        private void Start()
        {
            _animator = GetComponentInChildren<Animator>();
            _rigbody = GetComponent<Rigidbody>();

            // Number of fixed steps before the first skill; the integer Random.Range excludes its
            // maximum, giving 100 to 999.
            _skillPoint = Random.Range(100, 1000);

            // Parented to the skeleton's parent rather than the skeleton, so the circle does not
            // take part in the scale-up below; this requires the skeleton to have a parent.
            GameObject magicCircle = Instantiate(magicCircleSimpleParticle, transform.position, Quaternion.identity, transform.parent.transform);
            magicCircle.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
            magicCircle.transform.DOMoveY(1f, 2f).SetLink(magicCircle);

            Vector3 originScale = transform.localScale;
            transform.localScale = Vector3.zero;
            transform.DOScale(originScale, 5f).SetLink(gameObject);
        }

        public void ChangeMode()
        {
            Modes[] patternArr = new Modes[] { Modes.Idle, Modes.Run, Modes.Walk, Modes.Stand };

            // FixedUpdate clears the previous phase's animator bool before calling this, and Idle
            // sets none, so at most one of isRun, isWalk and isStand is true after each change.
            mode = patternArr[Functions.GetWeightedRandomIndex(modeWeights)];

            _elapsedTime = 0f;

            switch (mode)
            {
                case Modes.Idle:
                    _actionTime = Random.Range(idleTimeRanges[0], idleTimeRanges[1]);
                    break;
                case Modes.Run:
                    _actionTime = Random.Range(runTimeRanges[0], runTimeRanges[1]);
                    _animator.SetBool("isRun", true);
                    break;
                case Modes.Walk:
                    _actionTime = Random.Range(walkTimeRanges[0], walkTimeRanges[1]);
                    _animator.SetBool("isWalk", true);
                    break;
                case Modes.Stand:
                    _actionTime = Random.Range(standTimeRanges[0], standTimeRanges[1]);
                    _animator.SetBool("isStand", true);
                    break;
            }
        }

        private void FixedUpdate()
        {
            if(isDeath)
            {
                return;
            }
            // Inside FixedUpdate Time.deltaTime is the fixed step length. Because mode starts as
            // Idle with _actionTime 0, the first step already exceeds it and picks the first real
            // phase.
            _elapsedTime += Time.deltaTime;

            GameObject player = null;
            if(mode == Modes.Run || mode == Modes.Walk)
            {
                // Looked up each step. If no object has the tag, the phase still counts down its
                // time but applies no force.
                player = GameObject.FindGameObjectWithTag("Player");
            }
            switch(mode)
            {
                case Modes.Idle:
                    if(_elapsedTime > _actionTime)
                    {
                        ChangeMode();
                    }
                    break;
                case Modes.Run:
                    if(_elapsedTime <= _actionTime)
                    {
                        if (player)
                        {
                            Vector3 diff = (player.transform.position - transform.position).normalized;
                            transform.DOLocalRotateQuaternion(Quaternion.LookRotation(diff), 0.2f).SetLink(gameObject);
                            _rigbody.AddForce(_rigbody.mass * runAccelLength * diff);
                        }
                    }
                    else
                    {
                        _animator.SetBool("isRun", false);
                        ChangeMode();
                    }
                    break;
                case Modes.Walk:
                    if (_elapsedTime <= _actionTime)
                    {
                        if (player)
                        {
                            Vector3 diff = (player.transform.position - transform.position).normalized;
                            transform.DOLocalRotateQuaternion(Quaternion.LookRotation(diff), 0.2f).SetLink(gameObject);
                            // Unlike Run, this force is not multiplied by mass, so walkAccelLength
                            // acts as a raw force.
                            _rigbody.AddForce(walkAccelLength * diff);
                        }
                    }
                    else
                    {
                        _animator.SetBool("isWalk", false);
                        ChangeMode();
                    }
                    break;
                case Modes.Stand:
                    if (_elapsedTime > _actionTime)
                    {
                        _animator.SetBool("isStand", false);
                        ChangeMode();
                    }
                    break;
            }

            // _skillCount is tested before it is incremented, so with _skillPoint 300 the trigger
            // fires on the 302nd step; the counter then restarts at 0 and becomes 1 on that same
            // step.
            if(_skillCount > _skillPoint)
            {
                _animator.SetTrigger("isSkill");
                _skillCount = 0;
                _skillPoint = Random.Range(100, 1000);
            }
            _skillCount++;
        }
        
        public void Hit()
        {
            if(isDeath == false)
            {
                AudioManager.SEManager.Instance.Play("SE/Enemy/zombie_voice_1");
                Instantiate(softFightActionParticle, transform.position, Quaternion.identity, transform.parent.transform);
                string[] animArr = new string[] { "isDamage", "isKnockback" };
                // Weights 3 and 1 go with isDamage and isKnockback respectively. hp is only
                // decremented here; this class never calls Death when it reaches zero.
                _animator.SetTrigger(animArr[Functions.GetWeightedRandomIndex(new int[] { 3, 1 })]);
                hp -= 1;
            }
        }

        public void Death()
        {
            if(isDeath == false)
            {
                AudioManager.SEManager.Instance.Play("SE/Enemy/zombie_voice_2");
                // Once set, isDeath stops FixedUpdate, Hit and attack triggers, and makes a second
                // Death call do nothing.
                isDeath = true;
                _animator.SetTrigger("isDeath");
            }
        }

        public void OnDeathed()
        {
            // The effect is parented to the skeleton's parent so it outlives the destroyed
            // skeleton.
            Instantiate(soulExplosionParticle, transform.position, Quaternion.identity, transform.parent.transform);
            Destroy(gameObject);
        }

        private void OnTriggerStay(Collider other)
        {
            if (other.gameObject.CompareTag("Player") && isDeath == false)
            {
                // Retriggers only after the previous attack state has ended and no transition is
                // running, so staying in contact does not queue a trigger every physics step.
                if (!_animator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.Attack") && !_animator.IsInTransition(0))
                {
                    _animator.SetTrigger("isAttack");
                }
            }
        }

        private void OnBecameInvisible()
        {
            Destroy(gameObject);
        }
    }
}
