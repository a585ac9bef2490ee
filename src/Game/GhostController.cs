/*
 * Controls a flying ghost enemy that fades in, moves through a weighted random state machine and
 * can drop a key or a bomb when killed. Start places the ghost at a random spot, draws the first
 * mode and fades its materials in. FixedUpdate then runs the current mode's timer and physics
 * push, and calls ChangeMode when the time is up. A physics-step counter fires a random idle
 * animation at random intervals, and touching the player starts the attack animation. Hit lowers
 * hp, while Dead, called separately, releases any carried item, blinks the ghost out and destroys
 * it after two seconds.
 */
using System;
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Game
{
    [RequireComponent(typeof(Rigidbody))]
    public class GhostController : MonoBehaviour
    {
        [Header("Assets")]
        [SerializeField]
        private GameObject key;

        [SerializeField]
        private GameObject bomb;

        [Header("Parameter")]
        [SerializeField]
        private int[] modeWeights = { 1, 1, 3, 1 };

        [SerializeField]
        private float flyAnimSpeedRatio = 3f;
        public float[] flyAccelRanges = { 6f, 9f };
        public float[] idleTimeRanges = { 2f, 4f };
        public float[] flyTimeRanges = { 3f, 6f };
        public int[] skillBootRanges = { 1000, 10000 };
        public float damagePoint = 0.03f;
        public int hp = 1;
        private float _flyAcceleration;

        private Rigidbody _rigbody;
        private Animator _animator;
        private float _actionTime;
        private float _elapsedTime;
        private int _skillPoint;
        private int _skillCount;
        public bool isDead;
        public Modes mode;

        public enum Modes
        {
            Idle,
            EscapeFly,
            AgainstFly,
            FreeFly,
        }

        private void Start()
        {
            _rigbody = GetComponent<Rigidbody>();
            _animator = GetComponentInChildren<Animator>();

            Vector2 xz = Random.insideUnitCircle * 3.5f;
            Vector3 position = new Vector3(xz.x, 0.65f, xz.y);
            // ChangeMode sets animator values, so it relies on the _animator fetched above.
            ChangeMode();

            AudioManager.SEManager.Instance.Play("SE/Enemy/ghost_appears");

            transform.SetPositionAndRotation(
                position,
                Quaternion.Euler(0f, Random.Range(0f, 360f), 0f)
            );
            foreach (var renderer in GetComponentsInChildren<Renderer>())
            {
                // Renderers whose parent is named particle are not faded, and that parent object
                // is switched off instead.
                if (renderer.transform.parent.name != "particle")
                {
                    var mats = renderer.materials;
                    foreach (var mat in mats)
                    {
                        // Each material starts fully transparent in Fade mode and is switched back
                        // to Opaque once its half-second fade to alpha 1 ends.
                        BlendModeUtils.SetBlendMode(mat, BlendModeUtils.Mode.Fade);
                        var oldColor = mat.color;
                        var color = new Color(oldColor.r, oldColor.g, oldColor.b, 0f);
                        mat.color = color;
                        mat.DOFade(1, 0.5f)
                            .SetEase(Ease.OutBack)
                            .SetLink(gameObject)
                            .OnComplete(() =>
                            {
                                BlendModeUtils.SetBlendMode(mat, BlendModeUtils.Mode.Opaque);
                            });
                    }
                }
                else
                {
                    renderer.transform.parent.gameObject.SetActive(false);
                }
            }
        }

        private void ChangeMode()
        {
            Modes[] modes = (Modes[])Enum.GetValues(typeof(Modes));
            mode = modes[Functions.GetWeightedRandomIndex(modeWeights)];
            _elapsedTime = 0;
            // Resetting the speed to 1 undoes the velocity-based speed set during flight, so Idle
            // plays at its normal rate.
            _animator.speed = 1f;
            switch (mode)
            {
                case Modes.Idle:
                    _animator.SetBool("isFly", false);
                    _actionTime = Random.Range(idleTimeRanges[0], idleTimeRanges[1]);
                    break;
                case Modes.AgainstFly:
                case Modes.EscapeFly:
                    _animator.SetBool("isFly", true);
                    _flyAcceleration = Random.Range(flyAccelRanges[0], flyAccelRanges[1]);
                    _actionTime = Random.Range(flyTimeRanges[0], flyTimeRanges[1]);
                    break;
                case Modes.FreeFly:
                    transform.rotation = Quaternion.Euler(0f, Random.Range(0f, 360f), 0f);
                    // FreeFly only adds a random heading and then shares the EscapeFly setup: the
                    // fly animation, a drawn acceleration and a drawn duration.
                    goto case Modes.EscapeFly;
            }
        }

        private void FixedUpdate()
        {
            if (isDead)
                return;
            _elapsedTime += Time.deltaTime;
            GameObject player = null;
            // The player is looked up only in the fly modes, once per physics step.
            if (mode == Modes.EscapeFly || mode == Modes.AgainstFly || mode == Modes.FreeFly)
            {
                player = GameObject.FindGameObjectWithTag("Player");
            }
            switch (mode)
            {
                case Modes.Idle:
                    if (_elapsedTime > _actionTime)
                    {
                        ChangeMode();
                    }
                    break;
                case Modes.EscapeFly:
                    if (_elapsedTime <= _actionTime)
                    {
                        if (player)
                        {
                            var direction = (transform.position - player.transform.position)
                                .normalized;
                            // LookRotation(-direction) turns the ghost to face the player while
                            // the force pushes it away. In every fly mode the push therefore runs
                            // along -transform.forward once the turn has settled.
                            transform
                                .DOLocalRotateQuaternion(
                                    Quaternion.LookRotation(-1f * direction),
                                    0.2f
                                )
                                .SetLink(gameObject);
                            _rigbody.AddForce(_rigbody.mass * _flyAcceleration * direction);
                            // The animation speed tracks the actual velocity: at 0.5 units per
                            // second and the default ratio of 3, the animator plays at 1.5.
                            _animator.speed = _rigbody.linearVelocity.magnitude * flyAnimSpeedRatio;
                        }
                    }
                    else
                    {
                        ChangeMode();
                    }

                    break;
                case Modes.AgainstFly:
                    if (_elapsedTime <= _actionTime)
                    {
                        if (player)
                        {
                            var direction = (player.transform.position - transform.position)
                                .normalized;
                            // Here the ghost faces away from the player while being pushed towards
                            // it.
                            transform
                                .DOLocalRotateQuaternion(
                                    Quaternion.LookRotation(-1f * direction),
                                    0.2f
                                )
                                .SetLink(gameObject);
                            _rigbody.AddForce(_rigbody.mass * _flyAcceleration * direction);
                            _animator.speed = _rigbody.linearVelocity.magnitude * flyAnimSpeedRatio;
                        }
                    }
                    else
                    {
                        ChangeMode();
                    }
                    break;
                case Modes.FreeFly:
                    if (_elapsedTime <= _actionTime)
                    {
                        // FreeFly keeps the heading drawn in ChangeMode and pushes along -forward,
                        // matching the other fly modes.
                        var direction = -1f * transform.forward.normalized;
                        _rigbody.AddForce(_rigbody.mass * _flyAcceleration * direction);
                        _animator.speed = _rigbody.linearVelocity.magnitude * flyAnimSpeedRatio;
                    }
                    else
                    {
                        ChangeMode();
                    }
                    break;
            }

            // _skillPoint is never set in Start, so it is 0 and the first trigger fires on the
            // second physics step. After that, the gap is drawn from skillBootRanges, with the
            // maximum excluded.
            if (_skillCount > _skillPoint)
            {
                string[] triggers = { "isLook", "isDance2" };
                var random = Random.Range(0, triggers.Length);
                // The speed is reset so the triggered clip plays at its normal rate, though the
                // next fly step sets it from velocity again.
                _animator.speed = 1f;
                _animator.SetTrigger(triggers[random]);
                _skillCount = 0;
                _skillPoint = Random.Range(skillBootRanges[0], skillBootRanges[1]);
            }

            _skillCount++;
        }

        /// <summary>
        /// Hit only lowers hp and never calls Dead, and a ghost that is already dead ignores
        /// further hits.
        /// </summary>
        public void Hit()
        {
            if (!isDead)
            {
                hp--;
            }
        }

        public void Dead()
        {
            if (!isDead)
            {
                isDead = true;
                _animator.SetTrigger("isHit");
                // A carried key or bomb is released only if it is active. It moves under the Items
                // object and gets a Rigidbody, so it drops and outlives the ghost's destruction.
                if (key.activeSelf)
                {
                    var items = GameObject.Find("Items");
                    key.transform.SetParent(items.transform);
                    key.AddComponent<Rigidbody>();
                }

                if (bomb.activeSelf)
                {
                    var items = GameObject.Find("Items");
                    bomb.transform.SetParent(items.transform);
                    bomb.AddComponent<Rigidbody>();
                }

                foreach (var renderer in GetComponentsInChildren<Renderer>())
                {
                    foreach (var mat in renderer.materials)
                    {
                        BlendModeUtils.SetBlendMode(mat, BlendModeUtils.Mode.Fade);
                        // Twenty yoyo loops of 0.1 seconds blink each material for about two
                        // seconds, matching the delayed Destroy below.
                        mat.DOFade(0f, 0.1f)
                            .SetEase(Ease.OutBack)
                            .SetLoops(20, LoopType.Yoyo)
                            .SetLink(gameObject);
                    }
                }

                DOVirtual.DelayedCall(2f, () => { Destroy(gameObject); });
            }
        }

        private void OnTriggerStay(Collider other)
        {
            if (other.CompareTag("Player") && !isDead)
            {
                // OnTriggerStay runs every physics step while the ghost touches the player, so
                // this check stops isAttack from being set again while the attack state plays or a
                // transition is running.
                if (
                    !_animator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.attack")
                    && !_animator.IsInTransition(0)
                )
                {
                    _animator.SetTrigger("isAttack");
                }
            }
        }

        void OnBecameInvisible()
        {
            // A live ghost gives its place under the cap back; a killed one already has.
            if (!isDead)
            {
                FindAnyObjectByType<GameDirector>().datas.smallEnemyCount--;
            }
            Destroy(gameObject);
        }
    }
}
