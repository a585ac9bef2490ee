/*
 * Controls a frog enemy that climbs out of a hole and then acts through a weighted random state
 * machine. Start places the frog's parent at a random spot, hides the frog and raises the parent
 * with a tween. When the tween ends, the soil pieces get physics and blink out, the hole is
 * destroyed and the frog is shown again. FixedUpdate then ends Idle and Move on timers and ends
 * Jump from the animator state, and each of these calls ChangeMode. Hit and Dead are called from
 * outside: Hit lowers hp with feedback, while Dead destroys the frog together with its parent.
 */
using System;
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Game
{
    [RequireComponent(typeof(FrogCharacter3))]
    [RequireComponent(typeof(Animator))]
    public class FrogController : MonoBehaviour
    {
        [Header("Assets")]
        [SerializeField]
        private GameObject bloodSprayFXParticle;

        [SerializeField]
        private GameObject softFightActionParticle;

        [Header("Parameter")]
        [SerializeField]
        private int[] modeWeights = { 1, 5, 2 };

        public float[] idleTimeRanges = { 3f, 7f };
        public float[] moveTimeRanges = { 7f, 10f };
        public float damagePoint = 0.02f;
        public int hp = 2;

        private FrogCharacter3 _frogCharacter;
        private Animator _animator;
        private float _actionTime;
        private float _elapsedTime;
        public bool isDead = false;
        public Modes mode;

        public enum Modes
        {
            Idle,
            Jump,
            Move,
        }

        private void Start()
        {
            _frogCharacter = GetComponent<FrogCharacter3>();
            _animator = GetComponent<Animator>();

            // This is a random point within 3.5 units of the world origin in x and z, at height
            // 0.1.
            Vector2 xz = Random.insideUnitCircle * 3.5f;
            Vector3 position = new Vector3(xz.x, 0.1f, xz.y);
            // The first mode is drawn before the frog is hidden. FixedUpdate does not run while
            // the object is inactive, so the mode timer only starts counting once the rise has
            // finished.
            ChangeMode();

            var frogParent = transform.parent.transform;
            gameObject.SetActive(false);
            frogParent.SetPositionAndRotation(
                position,
                Quaternion.Euler(0f, Random.Range(0f, 360f), 0f)
            );
            // The parent rises to y 0.63 over two seconds, and linking the tween to the parent
            // kills it if the parent is destroyed first.
            frogParent
                .DOMoveY(0.63f, 2)
                .SetEase(Ease.OutBack)
                .SetLink(frogParent.gameObject)
                .OnComplete(() =>
                {
                    var soilParent = frogParent.Find("Soils");
                    var soils = Functions.GetChildren(soilParent);

                    foreach (var soil in soils)
                    {
                        soil.gameObject.AddComponent<Rigidbody>();
                        var renderers = soil.GetComponentsInChildren<Renderer>();
                        foreach (var renderer in renderers)
                        {
                            var mats = renderer.materials;
                            foreach (var mat in mats)
                            {
                                DOVirtual.DelayedCall(1f, () =>
                                {
                                    BlendModeUtils.SetBlendMode(mat, BlendModeUtils.Mode.Fade);
                                    // Twenty yoyo loops of 0.1 seconds blink the material for
                                    // about two seconds before the piece is destroyed. An even
                                    // loop count ends back at the starting alpha.
                                    mat
                                        .DOFade(0f, 0.1f)
                                        .SetEase(Ease.OutBack)
                                        .SetLoops(20, LoopType.Yoyo)
                                        .SetLink(soil.gameObject)
                                        .OnComplete(() => { Destroy(soil.gameObject); });
                                }).SetLink(soil.gameObject);
                            }
                        }

                        // This call is scheduled once per soil piece, but each one is linked to
                        // the soil parent, so any not yet run are killed once that parent is
                        // destroyed.
                        DOVirtual.DelayedCall(4f, () => { Destroy(soilParent.gameObject); })
                            .SetLink(soilParent.gameObject);
                    }

                    // These two steps run right after the soil is scheduled, so the frog reappears
                    // while the soil is still falling.
                    Destroy(transform.parent.transform.Find("FrogHole").gameObject);
                    gameObject.SetActive(true);
                });
        }

        private void ChangeMode()
        {
            Modes[] modes = (Modes[])Enum.GetValues(typeof(Modes));
            mode = modes[Functions.GetWeightedRandomIndex(modeWeights)];
            _elapsedTime = 0;
            switch (mode)
            {
                case Modes.Idle:
                    _actionTime = Random.Range(idleTimeRanges[0], idleTimeRanges[1]);
                    break;
                case Modes.Move:
                    _actionTime = Random.Range(moveTimeRanges[0], moveTimeRanges[1]);
                    break;
                case Modes.Jump:
                    _frogCharacter.Jump();
                    break;
            }
        }

        private void FixedUpdate()
        {
            if (isDead)
                return;
            _elapsedTime += Time.deltaTime;
            switch (mode)
            {
                case Modes.Idle:
                    if (_elapsedTime > _actionTime)
                    {
                        ChangeMode();
                    }
                    break;
                case Modes.Move:
                    if (_elapsedTime <= _actionTime)
                    {
                        var player = GameObject.FindGameObjectWithTag("Player");
                        // Move only steers while an object tagged Player exists. Without one, the
                        // frog waits until its drawn time runs out.
                        if (player)
                        {
                            var direction = (player.transform.position - transform.position)
                                .normalized;
                            // SignedAngle measures about the up axis, from the direction towards
                            // the player to the frog's forward. The second Move argument is the
                            // opposite of the angle's sign, and once the angle is within 15
                            // degrees either way the frog stops and draws a new mode.
                            float angle = Vector3.SignedAngle(
                                direction,
                                transform.forward,
                                Vector3.up
                            );
                            _frogCharacter.Move(0.2f, -1f * Mathf.Sign(angle));
                            if (angle >= -15f && angle <= 15f)
                            {
                                _frogCharacter.Move(0f, 0f);
                                ChangeMode();
                            }
                        }
                    }
                    else
                    {
                        _frogCharacter.Move(0f, 0f);
                        ChangeMode();
                    }
                    break;
            }

            // Jump has no timer; it ends once layer 0 is playing the clip named "Idle" again. The
            // step that picks Jump is skipped, as the Animator still plays Idle then.
            if (
                mode == Modes.Jump
                && _elapsedTime > 0f
                && _animator.GetCurrentAnimatorClipInfo(0)[0].clip.name == "Idle"
            )
            {
                ChangeMode();
            }
        }

        private void OnTriggerEnter(Collider other)
        {
            // Touching the player only plays the voice and the Eat action, and hp is not changed
            // here.
            if (other.gameObject.CompareTag("Player") && !isDead)
            {
                AudioManager.SEManager.Instance.Play("SE/Enemy/FrogVoice_A");
                _frogCharacter.Eat();
            }
        }

        /// <summary>
        /// Hit lowers hp by one per call and never calls Dead itself, and a frog that is already
        /// dead ignores further hits.
        /// </summary>
        public void Hit()
        {
            if (!isDead)
            {
                AudioManager.SEManager.Instance.Play("SE/Enemy/FrogVoice_A");
                Instantiate(
                    softFightActionParticle,
                    transform.position,
                    Quaternion.identity,
                    transform.parent.parent.transform
                );
                _frogCharacter.Eat();
                hp--;
            }
        }

        public void Dead()
        {
            if (!isDead)
            {
                // isDead is set first, so a second Dead call and any later Hit, trigger or
                // FixedUpdate does nothing.
                isDead = true;
                AudioManager.SEManager.Instance.Play("SE/Enemy/attack7");
                // The particles are parented to the grandparent so that they outlive the parent
                // set destroyed below.
                Instantiate(
                    bloodSprayFXParticle,
                    transform.position,
                    Quaternion.identity,
                    transform.parent.parent.transform
                );
                if (transform.parent.Find("FrogGyro").gameObject)
                {
                    Destroy(transform.parent.Find("FrogGyro").gameObject);
                }
                if (gameObject)
                {
                    // Destroy is deferred to the end of the frame, so transform.parent can still
                    // be read after the frog itself has been marked for destruction.
                    Destroy(gameObject);
                }
                if (transform.parent.gameObject)
                {
                    Destroy(transform.parent.gameObject);
                }
            }
        }

        void OnBecameInvisible()
        {
            // The whole set goes, as in Dead; a live frog also gives its place under the cap back.
            if (!isDead)
            {
                FindAnyObjectByType<GameDirector>().datas.smallEnemyCount--;
            }
            Destroy(transform.parent.gameObject);
        }
    }
}
