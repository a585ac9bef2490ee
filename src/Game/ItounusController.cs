/*
 * Drives a gun-carrying enemy that drops onto a Step object and then cycles, by weighted roll,
 * between idling, running and shooting. ChangeMode sets a timer for each mode and FixedUpdate runs
 * it down. A run heads toward a far player or away from a near one, while shooting only keeps the
 * body turned to the player. A step counter triggers a reload animation at a random threshold,
 * OnShoted spawns the bullet, and the trigger volume pushes it away from a player who comes close.
 * After death, touching Step switches off its colliders and gravity.
 */
using AudioManager;
using UnityEngine;
using DG.Tweening;

using System;
using UnityEngine.SceneManagement;

namespace Game
{
    [RequireComponent(typeof(Rigidbody))]
    public class ItounusController : MonoBehaviour
    {
        [Header("Assets")]
        [SerializeField] private GameObject assaultRifle;
        [SerializeField] private GameObject bulletPrefab;
        [Header("Parameter")]
        [SerializeField] private int[] modeWeights = new int[] { 1, 2, 2 };
        [SerializeField] private float searchRange = 3f;
        [SerializeField] private float jumpForce = 5f;
        public bool isDead;
        public float[] idleTimeRanges = new float[] { 0f, 0.5f };
        public float runAccelLength = 200f;
        public float[] runTimeRanges = new float[] { 0f, 1f };
        public float[] shotTimeRanges = new float[] { 0f, 1f };
        public float escapeAccelLength = 0.1f;
        public int hp = 7;
        public float bulletAccelLength = 10f;
        public float bulletDamagePoint = 0.05f;
        public enum Modes
        {
            Wait,
            JumpOff,
            Idle,
            Run,
            Shot,
            Dead,
            Salute
        };
        public Modes mode = Modes.Wait;
        private Rigidbody _rigbody;
        private Animator _animator;
        private float _actionTime;
        private float _elapsedTime;
        private bool _isLanding;
        private bool _initAngle;
        private int _skillPoint;
        private int _skillCount;
        private bool _isExclusion;

        private void Start()
        {
            _animator = GetComponentInChildren<Animator>();
            _rigbody = GetComponent<Rigidbody>();
            // Reload threshold in physics steps. Integer Random.Range yields 100 to 999.
            _skillPoint = UnityEngine.Random.Range(100, 1000);
            //銃器モデルを一部非表示
            var ar223 = assaultRifle.transform.Find("223");
            foreach (Renderer r in ar223.GetComponentsInChildren<Renderer>())
            {
                r.enabled = false;
            }
        }

        private string ShuffleMode()
        {
            // This order must match modeWeights. The name is returned because ChangeMode takes a
            // string.
            var modes = new Modes[] { Modes.Idle, Modes.Run, Modes.Shot };
            var mode = modes[Functions.GetWeightedRandomIndex(modeWeights)];
            return mode.ToString();
        }

        //初期離着陸時
        private void OnCollisionEnter(Collision collision)
        {
            // Only the first touch of an object named Step counts as landing. The tag set at
            // JumpOff stays until one second after this.
            if (collision.gameObject.name == "Step" && !_isLanding)
            {
                _isLanding = true;
                this.ChangeMode(ShuffleMode());
                DOVirtual.DelayedCall(1.0f, () => {this.gameObject.tag = "Itounus";});
            }
        }

        public void ChangeMode(string modeName)
        {
            mode = (Modes)Enum.Parse(typeof(Modes), modeName);
            _elapsedTime = 0f;
            switch (mode)
            {
                case Modes.JumpOff:
                    this.gameObject.tag = "Untagged";
                    _animator.SetTrigger("isJump");
                    // Worked example: forward (0, 0, 1) gives (0, 2, 1), which normalizes to about
                    // (0, 0.894, 0.447). An impulse of mass times jumpForce changes velocity by
                    // jumpForce times that vector, about (0, 4.47, 2.24) with jumpForce 5.
                    var jumpVector = new Vector3(transform.forward.x, 2.0f, transform.forward.z).normalized;
                    _rigbody.AddForce(_rigbody.mass * jumpForce * jumpVector, ForceMode.Impulse);
                    break;
                case Modes.Idle:
                    // Idle leaves isRun and isShot unchanged. FixedUpdate and Hit clear them
                    // before rolling a new mode.
                    _actionTime = UnityEngine.Random.Range(idleTimeRanges[0], idleTimeRanges[1]);
                    break;
                case Modes.Run:
                    _initAngle = false;
                    _actionTime = UnityEngine.Random.Range(runTimeRanges[0], runTimeRanges[1]);
                    _animator.SetBool("isRun", true);
                    break;
                case Modes.Shot:
                    _actionTime = UnityEngine.Random.Range(shotTimeRanges[0], shotTimeRanges[1]);
                    _animator.SetBool("isShot", true);
                    break;
            }
        }

        //ins:Run -> out:Run
        //otherwise -> out:Idle Run Shot
        //Run:ins -> out:Idle
        //Idle:ins -> out:Idle Run Shot
        //Shot:ins -> out:Idle Run Shot
        //Death -> out:Death
        private void FixedUpdate()
        {
            if (isDead)
            {
                return;
            }
            _elapsedTime += Time.deltaTime;
            switch (mode)
            {
                case Modes.Idle:
                    if (_elapsedTime > _actionTime)
                    {
                        ChangeMode(ShuffleMode());
                    }
                    break;
                case Modes.Run:
                    if (_elapsedTime <= _actionTime)
                    {
                        var player = GameObject.FindGameObjectWithTag("Player");
                        if (player)
                        {
                            // dir is reset to zero on every step and set only when the heading is
                            // picked. The run force is therefore added on that single step, and
                            // later steps add zero.
                            var dir = new Vector3(0, 0, 0);
                            // The heading is picked once per Run and reset whenever a Run begins.
                            if (!_initAngle)
                            {
                                var distance = Vector3.Distance(player.transform.position, this.transform.position);
                                var pDir = (player.transform.position - this.transform.position).normalized;
                                float angle;
                                // Beyond searchRange the heading is within 45 degrees of the
                                // player. Closer in, it is 135 to 225 degrees away, wrapped into
                                // -180..180; for example, a roll of 65 gives 200, which becomes
                                // -160.
                                if (distance > searchRange)
                                {
                                    angle = UnityEngine.Random.Range(-45f, 45f);
                                }
                                else
                                {
                                    angle = 135f + UnityEngine.Random.Range(0f, 90f);
                                    if (angle > 180)
                                    {
                                        angle -= 360;
                                    }
                                }
                                // The animator receives the angle as a fraction of a turn, from
                                // -0.5 to 0.5; -160 becomes about -0.444.
                                _animator.SetFloat("angle", angle / 360f);
                                var lookRot = Quaternion.LookRotation(pDir);
                                // The body turns to face the player while the force moves it along
                                // the rotated direction.
                                transform.DORotate(lookRot.eulerAngles, 1.0f, RotateMode.Fast).SetLink(this.gameObject);
                                dir = RotateVector(pDir, Vector3.up, angle).normalized;
                                _initAngle = true;
                            }
                            _rigbody.AddForce(_rigbody.mass * runAccelLength * dir);
                        }
                    }
                    else
                    {
                        _initAngle = false;
                        _animator.SetBool("isRun", false);
                        ChangeMode(ShuffleMode());
                    }
                    break;
                case Modes.Shot:
                    if (_elapsedTime <= _actionTime)
                    {
                        var player = GameObject.FindGameObjectWithTag("Player");
                        if (player)
                        {
                            var dir = (player.transform.position - this.transform.position).normalized;
                            var lookRot = Quaternion.LookRotation(dir);
                            transform.DORotate(lookRot.eulerAngles, 1.0f, RotateMode.Fast).SetLink(this.gameObject);
                        }
                    }
                    else
                    {
                        _animator.SetBool("isShot", false);
                        ChangeMode(ShuffleMode());
                    }
                    break;
            }

            // The counter advances on every living physics step. A reload waits until the mode is
            // Run or Idle, so one that falls due during Shot fires after the shot ends.
            if (_skillCount > _skillPoint)
            {
                if (mode == Modes.Run || mode == Modes.Idle)
                {
                    _animator.SetTrigger("isReload");
                    _skillCount = 0;
                    _skillPoint = UnityEngine.Random.Range(100, 1000);
                }
            }
            _skillCount++;
        }

        public void OnShoted()
        {
            SingletonMonoBehaviour<SEManager>.Instance.Play("SE/Enemy/Itounus/AR-180_Shot");
            // The bullet is created at the world origin with no rotation. Its speed and damage are
            // set before Init is called.
            var bullet = Instantiate(bulletPrefab, Vector3.zero, Quaternion.identity).GetComponent<BulletController>();
            bullet.bulletAccelLength = bulletAccelLength;
            bullet.damagePoint = bulletDamagePoint;
            bullet.Init();
        }

        private Vector3 RotateVector(Vector3 originalVector, Vector3 axis, float angle)
        {
            // Rotates the vector by angle degrees about the normalized axis.
            return Quaternion.AngleAxis(angle, axis.normalized) * originalVector;
        }

        public void Hit()
        {
            if (!isDead && mode != Modes.Wait)
            {
                SingletonMonoBehaviour<SEManager>.Instance.Play("SE/Enemy/Itounus/men_aa");
                _animator.SetBool("isRun", false);
                _animator.SetBool("isShot", false);
                _animator.SetTrigger("isDamaged");
                // A hit interrupts the current action with a fresh roll and restarts its timer.
                // Here hp is only lowered, with no check for zero.
                ChangeMode(ShuffleMode());
                hp--;
            }
        }

        public void Dead()
        {
            if (!isDead)
            {
                isDead = true;
                SingletonMonoBehaviour<SEManager>.Instance.Play("SE/Enemy/Itounus/men_oo");
                _animator.SetBool("isRun", false);
                _animator.SetBool("isShot", false);
                _animator.SetTrigger("isDead");
                // isDead stops FixedUpdate, so no mode change or reload happens after this.
                mode = Modes.Dead;
            }
        }

        public void Salute()
        {
            _animator.SetBool("isRun", false);
            _animator.SetBool("isShot", false);
            // The salute sound and animation come 1.5 s later. Salute has no branch in FixedUpdate
            // and does not allow the reload, so the enemy stops acting.
            DOVirtual.DelayedCall(1.5f, () => { SingletonMonoBehaviour<SEManager>.Instance.Play("SE/Enemy/Itounus/wara1"); _animator.SetTrigger("isSalute"); });
            mode = Modes.Salute;
        }

        private void OnTriggerStay(Collider other)
        {
            // While the player stays in the trigger, each physics step starts a 0.2 s turn toward
            // them and adds an impulse away, changing velocity by escapeAccelLength per step.
            if (other.gameObject.tag == "Player" && !isDead && mode != Modes.Wait && mode != Modes.JumpOff)
            {
                var dir = (other.transform.position - this.transform.position).normalized;
                var lookRot = Quaternion.LookRotation(dir);
                transform.DORotate(lookRot.eulerAngles, 0.2f, RotateMode.Fast).SetLink(this.gameObject);
                _rigbody.AddForce(_rigbody.mass * escapeAccelLength * -1f * dir, ForceMode.Impulse);
            }
        }

        private void OnCollisionStay(Collision collision)
        {
            // Runs once, on the first contact with Step after dying. With all its colliders and
            // gravity off, the body no longer collides or falls.
            if (collision.gameObject.name == "Step" && isDead && !_isExclusion)
            {
                foreach (Collider c in GetComponentsInChildren<Collider>())
                {
                    c.enabled = false;
                }
                GetComponent<Rigidbody>().useGravity = false;
                _isExclusion = true;
            }
        }

        private void OnBecameInvisible()
        {
            // Unity calls this once no camera renders the object's renderer.
            Destroy(this.gameObject);
        }
    }
}
