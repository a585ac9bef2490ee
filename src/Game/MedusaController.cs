/*
 * Drives a Medusa enemy that appears above the arena, lands, and then alternates by weighted roll
 * between idling and running at the player. Each ChangeMode call rolls the next mode from the
 * enum's values and restarts its timer, which FixedUpdate runs down. A separate step counter
 * triggers an alert animation at random intervals. While the player stays in the trigger, it
 * starts one of two attacks and arms a one-shot knockback, applied on the next collision with the
 * player. Dead spawns fire effects, makes the materials flicker, and removes the object in timed
 * stages.
 */
using AudioManager;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    [RequireComponent(typeof(Rigidbody))]
    public class MedusaController : MonoBehaviour
    {
        [Header("Assets")]
        [SerializeField] private GameObject fireParticle;
        [Header("Parameter")]
        [SerializeField] private int[] modeWeights = new int[] { 1, 3 };
        public bool isDead;
        public float runAccelLength = 12f;
        public float[] idleTimeRanges = new float[] { 0f, 4f };
        public float[] runTimeRanges = new float[] { 0f, 6f };
        /// <summary>
        /// Bounds for the alert interval, in physics steps. Integer Random.Range excludes the upper
        /// value.
        /// </summary>
        public int[] skillBootRanges = new int[]{ 1000, 10000 };
        public float damagePoint = 0.06f;
        public float boundsPower = 180f;
        public int hp = 8;
        public enum Modes
        {
            Idle,
            Run
        };
        public Modes mode = Modes.Idle;
        private Rigidbody _rigbody;
        private Animator _animator;
        private float _actionTime;
        private bool _isLanding;
        private float _elapsedTime;
        private int _skillCount;
        private int _skillPoint;
        private bool _isAttack;

        private void Start()
        {
            _rigbody = GetComponent<Rigidbody>();
            _animator = GetComponentInChildren<Animator>();
            // The spawn point is a random spot within 3.5 units of the origin on the XZ plane, 7
            // units up, with a random yaw.
            var xz = UnityEngine.Random.insideUnitCircle * 3.5f;
            var position = new Vector3(xz.x, 7f, xz.y);
            ChangeMode();
            this.transform.SetPositionAndRotation(position, Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f));
        }

        public void ChangeMode()
        {
            // Enum.GetValues returns the members in value order, so the rolled index maps straight
            // onto Idle and Run.
            var modes = (Modes[])System.Enum.GetValues(typeof(Modes));
            mode = modes[Functions.GetWeightedRandomIndex(modeWeights)];
            _elapsedTime = 0f;
            switch (mode)
            {
                case Modes.Idle:
                    _actionTime = UnityEngine.Random.Range(idleTimeRanges[0], idleTimeRanges[1]);
                    _animator.SetBool("isRun", false);
                    break;
                case Modes.Run:
                    _actionTime = UnityEngine.Random.Range(runTimeRanges[0], runTimeRanges[1]);
                    _animator.SetBool("isRun", true);
                    break;
            }
        }

        //ins:Run -> out:Run
        //Run:ins -> out:Idle
        //Idle:ins -> out:Run Idle
        //Killed -> out:Killed
        private void FixedUpdate()
        {
            if (isDead)
            {
                return;
            }
            // Inside FixedUpdate this is the fixed step, so the timer counts physics-time seconds.
            _elapsedTime += UnityEngine.Time.deltaTime;
            switch (mode)
            {
                case Modes.Idle:
                    if (_elapsedTime > _actionTime)
                    {
                        ChangeMode();
                    }
                    break;
                case Modes.Run:
                    var player = GameObject.FindGameObjectWithTag("Player");
                    if (_elapsedTime <= _actionTime)
                    {
                        if (player)
                        {
                            var dir = (player.transform.position - transform.position).normalized;
                            // Each step restarts a 0.2 s turn toward the player. The force gives
                            // an acceleration of runAccelLength whatever the mass.
                            transform.DOLocalRotateQuaternion(Quaternion.LookRotation(dir), 0.2f).SetLink(this.gameObject);
                            _rigbody.AddForce(_rigbody.mass * runAccelLength * dir);
                        }
                    }
                    else
                    {
                        ChangeMode();
                    }
                    break;
            }

            // _skillPoint starts at 0, so the first alert fires on the second physics step (count
            // 1 > 0). Later intervals come from skillBootRanges.
            if (_skillCount > _skillPoint)
            {
                _animator.SetTrigger("isAlert");
                _skillCount = 0;
                _skillPoint = UnityEngine.Random.Range(skillBootRanges[0], skillBootRanges[1]);
            }
            _skillCount++;
        }

        //初回離着陸時
        private void OnCollisionEnter(Collision collision)
        {
            // The first collision of any kind rolls a fresh mode and timer.
            if (!_isLanding)
            {
                _isLanding = true;
                ChangeMode();
            }
            if (collision.gameObject.tag == "Player" && _isAttack)
            {
                // The push runs from the Medusa's origin to the first contact point and is scaled
                // to boundsPower. It disarms after one use.
                var dir = collision.GetContact(0).point - transform.position;
                var impulse = boundsPower * dir.normalized;
                collision.gameObject.GetComponent<PlayerController>().BlowAway(impulse);
                _isAttack = false;
            }
        }

        /// <summary>
        /// No mode change and no zero check here; hp only goes down.
        /// </summary>
        public void Hurt()
        {
            if (!isDead)
            {
                SingletonMonoBehaviour<SEManager>.Instance.Play("SE/Enemy/Medusa/rpg_commonBeat_hurt_03");
                _animator.SetTrigger("isHurt");
                hp--;
            }
        }

        public void Dead()
        {
            if (!isDead)
            {
                isDead = true;
                SingletonMonoBehaviour<SEManager>.Instance.Play("SE/Enemy/Medusa/rpg_bos012_die_01");
                _animator.SetTrigger("isDead");

                var fires = new List<GameObject> { };
                var gapList = new float[] { 0f, 1f, 2f };
                // Three fires are stacked 0, 1 and 2 units above the body. Only the lowest keeps
                // its FireController enabled.
                for (int i = 0; i < 3; ++i)
                {
                    var p = new Vector3(transform.position.x, transform.position.y + gapList[i], transform.position.z);
                    var fire = Instantiate(fireParticle, p, Quaternion.identity);
                    if (i != 0)
                    {
                        fire.GetComponent<FireController>().enabled = false;
                    }
                    fires.Add(fire);
                }

                foreach (Renderer r in GetComponentsInChildren<Renderer>())
                {
                    foreach (Material m in r.materials)
                    {
                        m.SetBlendMode(BlendModeUtils.Mode.Fade);
                        // Each material fades over 0.1 s and back, for 20 loops, making a 2 s
                        // flicker. The object is hidden after 1 s, before the flicker ends.
                        m.DOFade(0f, 0.1f).SetEase(Ease.InOutCubic).SetLoops(20, LoopType.Yoyo).SetLink(this.gameObject);
                    }
                }

                

                // Timeline: at 1 s the object is deactivated, at 3 s the top fire is destroyed,
                // and at 5 s the middle fire and this object are destroyed. SetLink's default
                // behaviour kills a tween only when its object is destroyed, so these calls keep
                // running while the object is inactive.
                DOVirtual.DelayedCall(1f, () => { 
                    gameObject.SetActive(false);
                    DOVirtual.DelayedCall(2f, () => {
                        Destroy(fires[2]);
                        DOVirtual.DelayedCall(2f, () => {
                            Destroy(fires[1]);
                            Destroy(this.gameObject);
                        }).SetLink(gameObject);
                    }).SetLink(gameObject);
                }).SetLink(gameObject);
            }
        }

        private void OnTriggerStay(Collider other)
        {
            if (other.CompareTag("Player") && !isDead)
            {
                var stateInfo = _animator.GetCurrentAnimatorStateInfo(0);
                // An attack starts only when neither attack state is playing and no transition is
                // running. Integer Random.Range(0, 2) picks 0 or 1.
                if (!stateInfo.IsName("Base Layer.attack") && !stateInfo.IsName("Base Layer.attack2") && !_animator.IsInTransition(0))
                {
                    var i = UnityEngine.Random.Range(0, 2);
                    if (i == 0)
                    {
                        SingletonMonoBehaviour<SEManager>.Instance.Play("SE/Enemy/Medusa/rpg_bos012_hurt_01");
                        _animator.SetTrigger("isAttack");
                    }
                    else if (i == 1)
                    {
                        SingletonMonoBehaviour<SEManager>.Instance.Play("SE/Enemy/Medusa/rpg_bos012_attack_01");
                        _animator.SetTrigger("isAttack2");
                    }
                    // Arms the knockback applied in OnCollisionEnter.
                    _isAttack = true;
                }
            }
        }

        private void OnBecameInvisible()
        {
            Destroy(this.gameObject);
        }
    }
}
