/*
 * Drives the player character from keyboard and mouse input, jumping, collisions, held items and
 * health. FixedUpdate moves the body with direct velocity, while Update handles jump, victory and
 * attack keys and checks the HP gauge for death. OnCollisionEnter routes contacts: enemies and
 * bullets go to OnDamaged, items go to the pick flow, and named stage objects start scripted
 * tweens. Picking an item is split across calls: the collision stores _getObject and starts the
 * pick animation, then OnEquipePicked shows the matching prop and sets equipe. The equipe value
 * indexes every animation-name array, so each animator parameter chosen depends on what is held.
 */
using System.Collections.Generic;
using DG.Tweening;
using LevelGauge;
using UnityEngine;
using UnityEngine.InputSystem;
using VRM;
using AudioManager;

namespace Game
{
    /// <summary>
    /// Animator, Rigidbody, the two colliders, Blinker and VRMLookAtHead are all fetched with
    /// GetComponent at runtime, so they are required on the same GameObject.
    /// </summary>
    [RequireComponent(typeof(Animator))]
    [RequireComponent(typeof(VRMLookAtHead))]
    [RequireComponent(typeof(CapsuleCollider))]
    [RequireComponent(typeof(Blinker))]
    [RequireComponent(typeof(BoxCollider))]
    [RequireComponent(typeof(Rigidbody))]
    public class PlayerController : MonoBehaviour
    {
        // 必要なパラーメータ
        [Header("Assets")]
        [SerializeField] private GameObject propL;
        /// <summary>
        /// Parent transforms whose children are the hand-held prop models; equipping activates the
        /// child whose name matches the picked item's name.
        /// </summary>
        [SerializeField] private GameObject propR;
        /// <summary>
        /// Only layers in this mask are hit when the mouse cursor is raycast for click-to-move.
        /// </summary>
        [SerializeField] private LayerMask _layerMask; // レイキャストの参照するレイヤー
        [SerializeField] private GameDirector gameDirector;
        /// <summary>
        /// Point a discarded item is launched from in Dispose.
        /// </summary>
        [SerializeField] private GameObject itemReleasePos;
        [SerializeField] LevelGauge.LevelGauge hpLevelGauge;
        [SerializeField] private GameObject bloodSprayFXParticle;
        /// <summary>
        /// With the defaults, the ray starts 0.1 above the pivot and runs 0.2 down, so ground up to
        /// 0.1 below the feet counts as grounded.
        /// </summary>
        [SerializeField] private float _rayLength = 0.2f; // 地面判定の長さ
        [SerializeField] private float _rayOffset = 0.1f; // Rayの開始位置の微調整値
        /// <summary>
        /// Applied as an impulse, so the jump height also depends on the Rigidbody mass.
        /// </summary>
        [SerializeField] private float jumpForce = 120; // ジャンプ力
        /// <summary>
        /// Run speed in units per second, because Run multiplies a normalized direction by this
        /// value.
        /// </summary>
        [SerializeField] private float speedMagnification = 4;
        /// <summary>
        /// Impulse strength used in Dispose to throw the previously held item.
        /// </summary>
        [SerializeField] private float disposePower = 5; // 捨てられる力
        // Voice
        private readonly List<Dictionary<string, string>> Voices = new List<Dictionary<string, string>>()
        {
            // VoiceGirl1 
            new Dictionary<string, string>()
            {
                {  "Damaged1", "SE/Player/female1_damaged1" },
                {  "Damaged2", "SE/Player/female1_damaged2" },
                {  "Dead", "SE/Player/female1_dead" },
                {  "Attack1", "SE/Player/female1_attack1" },
                {  "Attack2", "SE/Player/female1_attack2" },
                {  "Attack3", "SE/Player/female1_attack3" }
            },
            // VoiceGirl2
            new Dictionary<string, string>()
            {
                {  "Damaged1", "SE/Player/female2_damaged1" },
                {  "Damaged2", "SE/Player/female2_damaged2" },
                {  "Dead", "SE/Player/female2_dead" },
                {  "Attack1", "SE/Player/female2_attack1" },
                {  "Attack2", "SE/Player/female2_attack2" },
                {  "Attack3", "SE/Player/female2_attack3" }
            },
            // VoiceBoy1
            new Dictionary<string, string>()
            {
                {  "Damaged1", "SE/Player/male1_damaged1" },
                {  "Damaged2", "SE/Player/male1_damaged2" },
                {  "Dead", "SE/Player/male1_dead" },
                {  "Attack1", "SE/Player/male1_attack1" },
                {  "Attack2", "SE/Player/male1_attack2" },
                {  "Attack3", "SE/Player/male1_attack3" },
            },
            // VoiceBoy2
            new Dictionary<string, string>()
            {
                {  "Damaged1", "SE/Player/male2_damaged1" },
                {  "Damaged2", "SE/Player/male2_damaged2" },
                {  "Dead", "SE/Player/male2_dead" },
                {  "Attack1", "SE/Player/male2_attack1" },
                {  "Attack2", "SE/Player/male2_attack2" },
                {  "Attack3", "SE/Player/male2_attack3" },
            },
            // Transparent
            new Dictionary<string, string>()
            {
                {  "Damaged1", "SE/Player/female3_damaged1" },
                {  "Damaged2", "SE/Player/female3_damaged2" },
                {  "Dead", "SE/Player/female3_dead" },
                {  "Attack1", "SE/Player/female3_attack1" },
                {  "Attack2", "SE/Player/female3_attack2" },
                {  "Attack3", "SE/Player/female3_attack3" }
            },
            // Voice1Old
            new Dictionary<string, string>()
            {
                {  "Damaged1", "SE/Player/female1_damaged1" },
                {  "Damaged2", "SE/Player/female1_damaged2" },
                {  "Dead", "SE/Player/female1_dead" },
                {  "Attack1", "SE/Player/female1_attack1" },
                {  "Attack2", "SE/Player/female1_attack2" },
                {  "Attack3", "SE/Player/female1_attack3" }
            } 
        };

        // Animation
        private readonly string[] RunningAnim = { "isRun", "isRunSword", "isRunItem", "isRunItem", "isRunItem", "isRunItem" };
        /// <summary>
        /// These arrays are indexed by (int)equipe, so each must keep one entry per Equipes member,
        /// in the enum's order: Nothing, Sword, Key, FryingPan, Hamburger, Bomb.
        /// </summary>
        private readonly string[] JumpingAnim = { "isJump", "isJumpSword", "isJumpItem", "isJumpItem", "isJumpItem", "isJumpItem" };
        private readonly string[] VictoryAnim = { "isVictory", "isVictorySword", "isVictoryItem", "isVictoryItem", "isVictoryItem", "isVictoryItem" };
        /// <summary>
        /// Only the Sword slot has a parameter name; an empty entry is the signal used in Update,
        /// SetAttack and OnTriggerStay that the current equipment cannot attack.
        /// </summary>
        private readonly string[] AttackAnim = { "", "isAttackSword", "", "", "", "" };
        private readonly string[] DamagedAnim = { "isDamaged", "isDamagedSword", "isDamagedItem", "isDamagedItem", "isDamagedItem", "isDamagedItem" };
        private readonly string[] DeadAnim = { "isDead", "isDeadSword", "isDeadItem", "isDeadItem", "isDeadItem", "isDeadItem" };
        // 他のモジュール参照
        GameObject _getObject;
        /// <summary>
        /// The model in the player's hand, as opposed to _getObject, which is the world object that
        /// was picked up; Drop and Dispose need both to swap one for the other.
        /// </summary>
        GameObject _equipedObject;
        /// <summary>
        /// Looked up by name once in Start; Dispose aims thrown items toward its horizontal
        /// position.
        /// </summary>
        GameObject _ground;

        // 他クラス呼び出し用パラメータ
        [Header("Parameter")]
        public bool isUsedEquipe = false; // 装備を使用したかの真偽値
        /// <summary>
        /// Cleared while picking an item, riding the step tween or being blown away; FixedUpdate
        /// skips all movement while it is false.
        /// </summary>
        public bool isMovable = true; // 移動できるか
        /// <summary>
        /// Set once death is processed; it stops movement and all collision handling in
        /// OnCollisionEnter and OnTriggerStay.
        /// </summary>
        public bool isAscension = false; // 昇天しているか
        public Equipes equipe; // 装備してある装備品

        /// <summary>
        /// Records whether keyboard input drove movement this step, so mouse steering runs only
        /// when it did not.
        /// </summary>
        private bool _isMoveKeyInput;
        private Animator _animator;
        private Rigidbody _rb;
        private bool _isGrounded;
        /// <summary>
        /// True from an attack start until SetAttack(0) or the end of BlowAway; it blocks a new
        /// attack from starting.
        /// </summary>
        private bool _isAttacked;
        private bool _isDead;
        /// <summary>
        /// Accumulates time spent in attack, damage or pick states; FixedUpdate forces the player
        /// back to Stand after 2 seconds.
        /// </summary>
        private float _elapsedTime; // タイマー
        /// <summary>
        /// Set while touching a Stage or Structure collider that the short ground ray misses, such
        /// as an edge, so the player can still move and jump there.
        /// </summary>
        private bool _isExFloating; // 擬似滞空状態

        // Start is called before the first frame update
        void Start()
        {
            // Must be fetched before Unequipping runs below, because it plays an animator state.
            _animator = GetComponent<Animator>(); // コンポーネントの取得
            _rb = GetComponent<Rigidbody>();
            _ground = GameObject.Find("Ground");

            Unequipping();
        }

        /// <summary>
        /// Hides every prop child in both hands and clears the held-item references, giving the
        /// empty-handed starting state.
        /// </summary>
        public void Unequipping()
        {
            var childrenR = Functions.GetChildren(propR.transform);
            var childrenL = Functions.GetChildren(propL.transform);

            foreach (Transform child in childrenR)
            {
                child.gameObject.SetActive(false);
            }

            foreach (Transform child in childrenL)
            {
                child.gameObject.SetActive(false);
            }

            _getObject = null;
            _equipedObject = null;
            equipe = Equipes.Nothing;

            _animator.Play("Base Layer.Stand");
        }

        /// <summary>
        /// Puts the picked world object back at the player's feet without any force, unlike
        /// Dispose, which throws it; equipe becomes Nothing even when nothing was held.
        /// </summary>
        void Drop()
        {
            if(_getObject != null && _equipedObject != null)
            {
                _equipedObject.SetActive(false);
                _getObject.SetActive(true);
                _getObject.transform.position = transform.position;
            }
            equipe = Equipes.Nothing;
        }

        void FixedUpdate()
        {
            AnimatorStateInfo currentState = _animator.GetCurrentAnimatorStateInfo(0);

            // While one of these locking animations plays, movement is suppressed; if the state
            // lasts 2 seconds or more (accumulated from Time.deltaTime, which is the fixed step
            // inside FixedUpdate), the held item is dropped and Stand is forced.
            if (
                currentState.IsName("Base Layer.AttackSword") || 
                currentState.IsName("Base Layer.Damaged") ||
                currentState.IsName("Base Layer.DamagedSword") ||
                currentState.IsName("Base Layer.DamagedItem") ||
                currentState.IsName("Base Layer.PickItem") ||
                currentState.IsName("Base Layer.PickSword")
            )
            {
                _elapsedTime += Time.deltaTime;
                if (_elapsedTime >= 2)
                {
                    Drop();
                    _animator.Play("Base Layer.Stand");
                }
                else
                {
                    // Returning here skips all movement below for this physics step.
                    return;
                }
            }
            else
            {
                // Leaving the locking states resets the timer, so each stay in a locking state
                // gets its own 2-second limit.
                if(_elapsedTime != 0)
                {
                    _elapsedTime = 0;
                }
            }

            if (!isAscension && isMovable)
            {
                _isGrounded = CheckGrounded(); // 　指定のレイヤー情報を取得
                if (_isGrounded || _isExFloating)
                {
                    // キーボードのキー入力情報を取得
                    float h = Input.GetAxis("Horizontal");
                    float v = Input.GetAxis("Vertical");

                    Vector3 direction = new Vector3(h, 0, v);
                    // The threshold filters small analog values; for example h = 0.3 and v = 0.3
                    // give a magnitude of about 0.42 and start running, while 0.2 and 0.2 (about
                    // 0.28) stop the player.
                    if (direction.magnitude > 0.4f)
                    {
                        _isMoveKeyInput = true;
                        Run(direction);
                    }
                    else
                    {
                        _isMoveKeyInput = false;
                        SetRun(false);
                    }

                    // キー操作で移動していない場合のみ、マウスカーソルの座標検出を行う
                    if (!_isMoveKeyInput)
                    {
                        // マウスカーソルのレイキャストが当たったGameObjectの情報を入れる箱
                        RaycastHit hit;
                        Pointer mousePointer = Pointer.current;
                        if (mousePointer != null)
                        {
                            Vector2 mousePosition = mousePointer.position.ReadValue ();
                            // The cursor ray is tested only against _layerMask, and its hit point
                            // becomes a horizontal direction from the player.
                            if (Physics.Raycast(Camera.main.ScreenPointToRay(mousePosition), out hit, Mathf.Infinity, _layerMask))
                            {
                                direction = new Vector3(
                                    hit.point.x - transform.position.x,
                                    0,
                                    hit.point.z - transform.position.z);
                            
                                // A larger dead zone than the keyboard's keeps the player from
                                // jittering once it reaches the clicked point; within 0.6 units it
                                // stops.
                                if (direction.magnitude > 0.6f)
                                {
                                    Run(direction);
                                }
                                else
                                {
                                    SetRun(false);
                                }
                            }
                            else
                            {
                                // A cursor that hits nothing in the mask sets the whole velocity,
                                // vertical part included, to zero.
                                _rb.linearVelocity = Vector3.zero;
                            }
                        }
                    }
                }
            }
        }

        void Update()
        {
            // _isDead is set right after OnDead, so death is handled once and every later frame
            // skips input entirely.
            if (!_isDead)
            {
                AnimatorStateInfo currentState = _animator.GetCurrentAnimatorStateInfo(0); // 現在のステート取得のステート取得
                Keyboard keyboard = Keyboard.current;

                _isGrounded = CheckGrounded(); // 　指定のレイヤー情報を取得
                if (keyboard != null)
                {
                    // ジャンプ
                    if (_isGrounded || _isExFloating)
                    {
                        // スペースキーが離された瞬間、ジャンプの動きを行う
                        if (keyboard.spaceKey.wasReleasedThisFrame)
                        {
                            // Triggered on key release rather than press, and only with the ground
                            // ray hit or the floating contact flag set.
                            _rb.AddForce(Vector3.up * jumpForce, ForceMode.Impulse);
                            SetJump();
                        }
                    }

                    // Vキーで勝利のモーションを行う
                    if (keyboard.vKey.wasReleasedThisFrame)
                    {
                        SetVictory();
                    }

                    if (keyboard.enterKey.wasReleasedThisFrame)
                    {
                        // Enter starts an attack only when the current equipment has an attack
                        // parameter (the sword) and no attack is already running or blocked.
                        if (AttackAnim[(int)equipe] != "")
                        {
                            if (!currentState.IsName("Base Layer.AttackSword") && !_isAttacked)
                            {
                                AudioManager.SingletonMonoBehaviour<SEManager>.Instance.Play("SE/sword_swing");
                                SetAttack(1);
                            }
                        }
                    }
                }

                // Polled each frame instead of checked in OnDamaged, so any change that brings the
                // gauge to exactly zero leads to death here.
                if (hpLevelGauge.value == 0)
                {
                    OnDead();
                    _isDead = true;
                }
            }
        }

        /// <summary>
        /// Steering and speed are set together: the facing tweens over 0.2 seconds while the
        /// velocity changes at once, and SetLink ties the tween to this GameObject's lifetime.
        /// </summary>
        private void Run(Vector3 direction)
        {
            direction.Normalize();
            // 入力された方向へ滑らかに向きを変える
            transform.DOLocalRotateQuaternion(Quaternion.LookRotation(direction), 0.2f).SetLink(gameObject);

            // Velocity is replaced, not added, so the vertical component becomes zero because
            // direction has y = 0.
            Vector3 velocity = direction * speedMagnification;
            _rb.linearVelocity = velocity;

            SetRun(true);
        }

        /// <summary>
        /// The run flag name depends on equipe; stopping also zeroes the Rigidbody velocity.
        /// </summary>
        private void SetRun(bool value)
        {
            _animator.SetBool(RunningAnim[(int)equipe], value);
            if (value == false) _rb.linearVelocity = Vector3.zero;
        }

        private void SetJump()
        {
            _animator.SetTrigger(JumpingAnim[(int)equipe]);
        }

        public void SetVictory ()
        {
            _animator.SetTrigger(VictoryAnim[(int)equipe]);
        }

        /// <summary>
        /// Turns the body to face the camera horizontally over 0.5 seconds and aims the VRM head
        /// look-at at the camera before triggering the wave.
        /// </summary>
        public void SetWaveHands ()
        {
            // カメラの方を向く
            Vector3 toCamera = Camera.main.transform.position - transform.position;
            transform.DORotate(Quaternion.LookRotation(new Vector3(toCamera.x, 0f, toCamera.z)).eulerAngles, 0.5f).SetLink(gameObject);

            GetComponent<VRMLookAtHead>().Target = Camera.main.transform;
            GetComponent<VRMLookAtHead>().Head = _animator.GetBoneTransform(HumanBodyBones.Head);

            _animator.SetTrigger("isWaveHands");
        }

        /// <summary>
        /// Any non-zero value starts an attack and zero ends it; for example SetAttack(1) sets
        /// _isAttacked, plays a random Attack1 to Attack3 voice (Random.Range upper bound is
        /// exclusive for ints), enables the sword blade collider and sets the animator integer to
        /// 1.
        /// </summary>
        public void SetAttack(int value)
        {
            _isAttacked = System.Convert.ToBoolean(value);
            if (_isAttacked)
            {
                int voice = Random.Range(1, 4);
                // The voice set is selected by the player number, so it must be an index within
                // the six-entry Voices list.
                AudioManager.SingletonMonoBehaviour<SEManager>.Instance.Play(Voices[gameDirector.datas.playerNo][$"Attack{voice}"]);
            }
            if (_equipedObject.name == "Prop_03_GreatSword")
            {
                // The blade's hit box is the sword model's first child, so damage is active only
                // between SetAttack(1) and SetAttack(0).
                _equipedObject.transform.GetChild(0).GetComponent<BoxCollider>().enabled = System.Convert.ToBoolean(value);
            }
            // 装備しているものによってモーションを変える
            if (AttackAnim[(int)equipe] != "")
                _animator.SetInteger(AttackAnim[(int)equipe], value);
        }

        private void SetDamage()
        {
            // Random.Range(1, 3) yields 1 or 2, choosing Damaged1 or Damaged2.
            int voice = Random.Range(1, 3);
            AudioManager.SingletonMonoBehaviour<SEManager>.Instance.Play(Voices[gameDirector.datas.playerNo][$"Damaged{voice}"]);
            _animator.SetTrigger(DamagedAnim[(int)equipe]);
        }

        private void SetDead()
        {
            AudioManager.SingletonMonoBehaviour<SEManager>.Instance.Play(Voices[gameDirector.datas.playerNo]["Dead"]);
            _animator.SetTrigger(DeadAnim[(int)equipe]);
            // On stage 5 the capsule is disabled and the body made kinematic, so the corpse no
            // longer collides or falls.
            if (gameDirector.datas.stageNo == 5)
            {
                GetComponent<CapsuleCollider>().enabled = false;
                _rb.isKinematic = true;
            }
            GetComponent<Blinker>().enabled = false; // まばたきをやめる
            if(equipe == Equipes.Sword)
            {
                // Disables the blade hit box so a held sword cannot deal damage after death.
                _equipedObject.transform.GetChild(0).GetComponent<BoxCollider>().enabled = false;
            }
            // From here on FixedUpdate movement and all collision and trigger reactions are
            // skipped.
            isAscension = true;
        }

        bool CheckGrounded()
        {
            RaycastHit hit;

            // rayを飛ばして地面の判定を行う
            Physics.Raycast(new Ray(transform.position + (Vector3.up * _rayOffset), Vector3.down), out hit, _rayLength);
            // The RaycastHit's collider converts to bool through Unity's object check, so this is
            // true only when the ray hit something within _rayLength.
            return hit.collider;
        }

        /// <summary>
        /// Draws the ground ray in the editor, green when the last check found ground and red
        /// otherwise.
        /// </summary>
        void OnDrawGizmos()
        {
            // 色を変える
            Gizmos.color = _isGrounded ? Color.green : Color.red;

            // rayを描画する
            Gizmos.DrawRay(transform.position + (Vector3.up * _rayOffset), Vector3.down * _rayLength);
        }

        /// <summary>
        /// Plays the death reaction, reports it to the director and switches the HP gauge back to
        /// its normal mode.
        /// </summary>
        public void OnDead()
        {
            SetDead();
            gameDirector.OnPlayerDead();
            hpLevelGauge.SetMode(LevelGauge.LevelGauge.Mode.Normal);
        }

        /// <summary>
        /// Damage is ignored once HP is already zero, so no extra damage voices or director
        /// notifications happen after death.
        /// </summary>
        public void OnDamaged(float damagePoint)
        {
            if(hpLevelGauge.value > 0)
            {
                SetDamage();
                gameDirector.OnPlayerDamaged();
                hpLevelGauge.SubtractValue(damagePoint);
            }
        }
        
        void OnHealing()
        {
            hpLevelGauge.OnRecovery();
        }


        /// <summary>
        /// Leaving a Stage or Structure collider while the ray finds no ground ends the floating
        /// state.
        /// </summary>
        void OnCollisionExit (Collision collision)
        {
            if (!_isGrounded)
            {
                if (collision.gameObject.CompareTag("Stage") || collision.gameObject.CompareTag("Structure"))
                {
                    _isExFloating = false;
                }
            }
        }

        void OnCollisionEnter (Collision collision)
        {
            // Uses the grounded value from the last Update or FixedUpdate, so floating is only set
            // when the ray already missed.
            if (!_isGrounded)
            {
                if (collision.gameObject.CompareTag("Stage") || collision.gameObject.CompareTag("Structure"))
                {
                    _isExFloating = true;
                }
            }

            if (!isAscension)
            {
                AnimatorStateInfo currentState = _animator.GetCurrentAnimatorStateInfo(0); // 現在のステート取得のステート取得
                // Contact damage is skipped while a damage animation plays or any transition runs,
                // which gives a short invulnerability window after each hit.
                if (!currentState.IsName("Base Layer.Damaged") &&
                    !currentState.IsName("Base Layer.DamagedSword") &&
                    !currentState.IsName("Base Layer.DamagedItem") &&
                    !_animator.IsInTransition(0))
                {
                    // Any contact in this window, ground included, resets the velocity before
                    // damage is read.
                    _rb.linearVelocity = Vector3.zero;
                    float damagePoint = 0f;
                    switch (collision.gameObject.tag)
                    {
                        case "Spider":
                            damagePoint = collision.gameObject.GetComponent<SpiderController>().damagePoint;
                            break;
                        case "Frog":
                            damagePoint = collision.gameObject.GetComponent<FrogController>().damagePoint;
                            break;
                        case "Ghost":
                            damagePoint = collision.gameObject.GetComponent<GhostController>().damagePoint;
                            break;
                        case "Skeleton":
                            damagePoint = collision.gameObject.GetComponent<SkeletonController>().damagePoint;
                            break;
                        case "Snake":
                            damagePoint = collision.gameObject.GetComponent<SnakeController>().damagePoint;
                            break;
                        case "Medusa":
                            damagePoint = collision.gameObject.GetComponent<MedusaController>().damagePoint;
                            break;
                        case "Golem":
                            GolemController golem = collision.gameObject.GetComponent<GolemController>();
                            // A live golem outside Destruction mode both damages and knocks the
                            // player back horizontally, away from the first contact point, with an
                            // impulse of boundsPower.
                            if (!golem.isDeath && golem.mode != GolemController.Modes.Destruction)
                            {
                                damagePoint = golem.damagePoint;
                                Vector3 golemNormalized = transform.position - collision.contacts[0].point;
                                golemNormalized.y = 0;
                                Vector3 golemVelocity = golem.boundsPower * golemNormalized.normalized;
                                _rb.AddForce(golemVelocity, ForceMode.Impulse);
                            } else
                            {
                                damagePoint = 0;
                            }
                            break;
                    }
                    // Tags with no case above leave damagePoint at zero, so unknown objects cause
                    // no damage.
                    if (damagePoint != 0)
                    {
                        OnDamaged(damagePoint);
                    }
                }

                // Bullets are handled outside the damage-state check, so they hit even during the
                // damage animation; blood spawns as a child of the player and the bullet is
                // deactivated before Destroy, so it has no further effect this frame.
                if (collision.gameObject.CompareTag("Bullet"))
                {
                    float bulletDamage = collision.gameObject.GetComponent<BulletController>().damagePoint;
                    Vector3 contactPoint = collision.contacts[0].point;
                    Instantiate(bloodSprayFXParticle, contactPoint, Quaternion.identity, this.transform);
                    collision.gameObject.SetActive(false);
                    Destroy(collision.gameObject);
                    if (bulletDamage != 0)
                    {
                        OnDamaged(bulletDamage);
                    }
                }

                if (collision.gameObject.CompareTag("Item"))
                {
                    // A second item touched while a pick animation plays is ignored.
                    if (!currentState.IsName("Base Layer.PickItem") && !currentState.IsName("Base Layer.PickSword"))
                    {
                        isMovable = false;
                        _rb.linearVelocity = Vector3.zero;
                        collision.gameObject.GetComponent<Rigidbody>().linearVelocity = Vector3.zero;
                        // Dispose must run before _getObject is reassigned below, since it throws
                        // away the previously held object through that reference.
                        Dispose();
                        // The player's own BoxCollider is enabled only for the sword pick; key,
                        // frying pan, hamburger and a pickable bomb disable it.
                        BoxCollider boxCollider = GetComponent<BoxCollider>();
                        switch (collision.gameObject.name)
                        {
                            case "Prop_03_GreatSword":
                                boxCollider.enabled = true;
                                _animator.SetTrigger("isPickSword");
                                break;
                            case "key_gold":
                                boxCollider.enabled = false;
                                _animator.SetTrigger("isPickItem");
                                break;
                            case "FryingPanSet":
                                boxCollider.enabled = false;
                                // The spatula in the right hand is hidden during the pan pick and
                                // shown again in OnEquipePicked.
                                propR.transform.Find("Prop_R_Spatula_01").gameObject.SetActive(false);
                                _animator.SetTrigger("isPickItem");
                                break;
                            case "Hamburger":
                                boxCollider.enabled = false;
                                _animator.SetTrigger("isPickItem");
                                break;
                            case "Bomb":
                                // A bomb starts the pick animation only when the director reports
                                // it is not fireable; _getObject is still set below either way.
                                if (!gameDirector.GetIsBombFireable())
                                {
                                    boxCollider.enabled = false;
                                    _animator.SetTrigger("isPickItem");
                                }
                                break;
                        }
                        _getObject = collision.gameObject;
                        // Movement unlocks after 0.5 seconds even if OnEquipePicked has not run
                        // yet.
                        DOVirtual.DelayedCall(0.5f, () => { if (!isMovable) isMovable = true; }); // 持っている間は移動しないように
                    }
                }

                if (collision.gameObject.name == "Step")
                {
                    // The step tween runs only after at least one kill is counted under the
                    // "Itounus" key; otherwise touching the step does nothing here.
                    if(gameDirector.datas.killCounts["Itounus"] >= 1)
                    {
                        isMovable = false;
                        Dispose();
                        _animator.SetBool("isRun", true);
                        Sequence sequence = DOTween.Sequence();
                        sequence.Append(transform.DOMove(collision.gameObject.transform.position, 1f));
                        sequence.Join(transform.DORotate(new Vector3(0, -62, 0), 1f));
                        sequence.Play().OnComplete(() =>
                        {
                            _animator.SetBool("isRun", false);
                            // The launch goes forward and sharply upward: the direction has y = 4
                            // against a unit-scale horizontal forward, is normalized, and is
                            // scaled by mass so the resulting speed change is 6.6 regardless of
                            // mass.
                            _rb.AddForce(_rb.mass * 6.6f * new Vector3(transform.forward.x, 4, transform.forward.z).normalized, ForceMode.Impulse);
                            SetJump();
                        });
                    }
                }

                if (collision.gameObject.name == "single boat")
                {
                    // Parenting to the boat makes the player follow the boat's movement; the short
                    // tween then turns the player and steps back 0.2 units before the director is
                    // told boarding finished.
                    transform.SetParent(collision.gameObject.transform);
                    _animator.SetBool("isRun", true);
                    Sequence sequence = DOTween.Sequence();
                    sequence.Append(transform.DORotate(new Vector3(0, 118, 0), 1f));
                    sequence.Join(transform.DOMove(transform.position - transform.forward.normalized * 0.2f, 1f));
                    sequence.Play().OnComplete(() =>
                    {
                        _animator.SetBool("isRun", false);
                        gameDirector.OnGetOnBoat();
                    });
                }
            }
        }

        /// <summary>
        /// Launches the previously picked world object from itemReleasePos horizontally toward the
        /// ground object, because the target point is the ground's x and z at the release height;
        /// equipe always becomes Nothing.
        /// </summary>
        void Dispose()
        {
            if( _getObject != null && _equipedObject != null)
            {
                _equipedObject.SetActive(false);
                _getObject.SetActive(true);
                Vector3 ground = new Vector3(_ground.transform.position.x, itemReleasePos.transform.position.y, _ground.transform.position.z);
                _getObject.transform.position = itemReleasePos.transform.position;
                Vector3 normalized = (ground - itemReleasePos.transform.position).normalized;
                _getObject.GetComponent<Rigidbody>().AddForce(normalized * disposePower, ForceMode.Impulse);
            }
            equipe = Equipes.Nothing;
        }

        /// <summary>
        /// Completes a pick started in OnCollisionEnter, so _getObject must already be set; prop
        /// children whose names do not match it are hidden in both hands.
        /// </summary>
        public void OnEquipePicked()
        {
            _getObject.SetActive(false);

            var childrenR = Functions.GetChildren(propR.transform);
            var childrenL = Functions.GetChildren(propL.transform);
            GameObject toBeEquippedR = null;
            GameObject toBeEquippedL = null;

            foreach (Transform child in childrenR)
            {
                if (child.name == _getObject.name)
                {
                    toBeEquippedR = child.gameObject;
                }
                else
                {
                    child.gameObject.SetActive(false);
                }
            }

            foreach (Transform child in childrenL)
            {
                if (child.name == _getObject.name)
                {
                    toBeEquippedL = child.gameObject;
                }
                else
                {
                    child.gameObject.SetActive(false);
                }
            }

            GameObject toBeEquipped = null;

            // Most items use the right-hand match, while the pan set shows the left-hand pan model
            // and restores the spatula; the hamburger also restores HP as it is equipped.
            switch (_getObject.name)
            {
                case "Prop_03_GreatSword":
                    toBeEquipped = toBeEquippedR;
                    equipe = Equipes.Sword;
                    break;
                case "key_gold":
                    toBeEquipped = toBeEquippedR;
                    equipe = Equipes.Key;
                    break;
                case "FryingPanSet":
                    toBeEquipped = propL.transform.Find("Prop_FryingPan").gameObject;
                    propR.transform.Find("Prop_R_Spatula_01").gameObject.SetActive(true);
                    equipe = Equipes.FryingPan;
                    break;
                case "Hamburger":
                    toBeEquipped = toBeEquippedR;
                    equipe = Equipes.Hamburger;
                    OnHealing();
                    break;
                case "Bomb":
                    toBeEquipped = toBeEquippedR;
                    // Hides the bomb model's "particle" child once it is in hand.
                    toBeEquipped.transform.Find("particle").gameObject.SetActive(false); // 軌道
                    equipe = Equipes.Bomb;
                    break;
            }

            // 装備する（現在は武器）
            toBeEquipped.SetActive(true);
            _equipedObject = toBeEquipped;
            isMovable = true;
        }

        /// <summary>
        /// Starts the push motion unless it is already playing or a transition is under way;
        /// isUsedEquipe is cleared until OnUsedEquipe marks the use complete.
        /// </summary>
        public void OnUseEquipe()
        {
            // 装備した武器に応じてモーションを変える
            AnimatorStateInfo currentState = _animator.GetCurrentAnimatorStateInfo(0); // 現在のステート取得のステート取得

            if (!currentState.IsName("Base Layer.Push") && !_animator.IsInTransition(0))
            {
                isUsedEquipe = false;
                _animator.SetTrigger("isPush");
            }
        }

        // 装備を使用後武器をhideにするためのメソッド
        public void OnUsedEquipe()
        {
            // Hides the hand model and leaves the player empty-handed; _getObject is not cleared
            // here.
            _equipedObject.SetActive(false);
            _equipedObject = null;
            equipe = Equipes.Nothing;
            isUsedEquipe = true;
        }

        /// <summary>
        /// Anything with these tags inside the trigger starts an attack automatically, with the
        /// same sword, death and no-repeat checks as the Enter key.
        /// </summary>
        void OnTriggerStay(Collider other)
        {
            if (other.gameObject.CompareTag("Structure") || 
                other.gameObject.CompareTag("Spider") || 
                other.gameObject.CompareTag("Frog") ||
                other.gameObject.CompareTag("Ghost") ||
                other.gameObject.CompareTag("Skeleton") ||
                other.gameObject.CompareTag("Snake") ||
                other.gameObject.CompareTag("Medusa") ||
                other.gameObject.CompareTag("Golem") ||
                other.gameObject.CompareTag("Itounus")
            )
            {
                if (AttackAnim[(int)equipe] != "")
                {
                    if (!isAscension)
                    {
                        AnimatorStateInfo currentState = _animator.GetCurrentAnimatorStateInfo(0); // 現在のアニメーションの取得

                        if (!currentState.IsName("Base Layer.AttackSword") && !_isAttacked)
                        {
                            AudioManager.SingletonMonoBehaviour<SEManager>.Instance.Play("SE/sword_swing");
                            SetAttack(1);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Knocks the player away and, for 2 seconds, both stops movement and blocks attacks
        /// through _isAttacked.
        /// </summary>
        public void BlowAway(Vector3 impulse)
        {
            isMovable = false;
            _isAttacked = true;
            _rb.AddForce(impulse, ForceMode.Impulse);
            DOVirtual.DelayedCall(2f, () => { isMovable = true; _isAttacked = false; });
        }

        // 装備品列挙型
        public enum Equipes
        {
            Nothing,
            Sword,
            Key,
            FryingPan,
            Hamburger,
            Bomb
        }
    }
}
