/*
 * Runs a five-stage game in one scene. At Start it keeps only the chosen player and sinks every
 * stage's object groups by depthY. It also snapshots score, kill and combo counts for retries,
 * then calls ChangeStage. Each stage raises its groups and shows an animated title, then a task
 * text, then starts a countdown; OnCountDownEnded starts music, enemy creators and the Update
 * timer. The stage ends through OnGameEnded (stage 1 timeout, a clear callback, or player death),
 * which after chained delays shows clear or game-over text. A clear lowers the groups and advances
 * stageNo; game over shows buttons that retry from the snapshot or load the result scene.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

namespace Game {
    /// <summary>
    /// Every serialized reference below is read with no null check, so the scene must wire all of
    /// them in the inspector.
    /// </summary>
    public class GameDirector : MonoBehaviour {
        [Header("Assets")]
        [SerializeField] private TextMeshProUGUI gameInfoText;
        [SerializeField] private TextMeshProUGUI taskText;
        [SerializeField] private TextMeshProUGUI remainingTimeText;
        [SerializeField] private TextMeshProUGUI userNameText;
        /// <summary>
        /// Object groups for each stage. Start adds the five arrays to _sets in stage order, so
        /// _sets[stageNo - 1] picks a stage's groups.
        /// </summary>
        [SerializeField] private GameObject[] stage1Sets;
        [SerializeField] private GameObject[] stage2Sets;
        [SerializeField] private GameObject[] stage3Sets;
        [SerializeField] private GameObject[] stage4Sets;
        [SerializeField] private GameObject[] stage5Sets;
        /// <summary>
        /// Switched on while groups move up or down and switched off once the 3-second move ends.
        /// </summary>
        [SerializeField] private GameObject surface;
        [SerializeField] private GameObject players;
        /// <summary>
        /// StartCountDown is called only at the end of ShowTaskText, after the task text has faded
        /// out.
        /// </summary>
        [SerializeField] private DOCountDown.DOCountDown doCountDown;
        [SerializeField] private Heatmaps.Heatmaps heatmaps;
        [SerializeField] private MusicInfo.MusicInfo musicInfo;
        [SerializeField] private SpiderCreator spiderCreator;
        [SerializeField] private FrogCreator frogCreator;
        [SerializeField] private GhostCreator ghostCreator;
        [SerializeField] private SkeletonCreator skeletonCreator;
        [SerializeField] private SnakeCreator snakeCreator;
        [SerializeField] private BossCreator bossCreator;
        [SerializeField] private Boat boat;
        [SerializeField] private GameObject seaWater;
        [SerializeField] private GameObject step;
        [SerializeField] private GameObject items;
        [SerializeField] private ArrowSignController arrowSignController;
        [SerializeField] private GameObject invertMesh;
        [SerializeField] private GameObject operationPanel;
        [SerializeField] private Configs configs;
        [SerializeField] private SceneLoader sceneLoader;
        [SerializeField] private Locales locales;
        /// <summary>
        /// When true, OnCountDownEnded starts no music and calls no creator Run or MakeBoss, but
        /// the timer and heatmap logging still start.
        /// </summary>
        [SerializeField] private bool silentDebug;
        
        [Header("Parameter")]
        [SerializeField] private float[] limitTimes = { 60f, 90f, 120f, 150f, 60f };
        /// <summary>
        /// Vertical distance the groups are sunk and raised. A group authored at y = 0 is put at y
        /// = -4.2 in Start and tweened back to 0 in ChangeStage.
        /// </summary>
        [SerializeField] private float depthY = 4.2f;

        /// <summary>
        /// The same instance is handed to sceneLoader in Start. Its locale, cast to int, indexes
        /// every locales and configs table used here.
        /// </summary>
        [System.NonSerialized] public Datas datas = new ();
        /// <summary>
        /// One-based stage number that indexes limitTimes, _sets and the task texts. OnStageCleared
        /// advances it, and OnGameOvered and OnGameCleared set it back to 1.
        /// </summary>
        [Range(1, 5)] public int stageNo = 1;

        /// <summary>
        /// Screen-space pointer positions added once per frame while _isCoordLogger is set.
        /// ShowHeatmaps copies them, then OnGameEnded clears the list.
        /// </summary>
        private readonly System.Collections.Generic.List<Vector2> _coords = new ();
        private readonly System.Collections.Generic.List<GameObject[]> _sets = new ();
        private HelpSystem.ShortcutManager _shortcutManager;
        private PlayerController _playerController;
        private float _elapsedTime;
        /// <summary>
        /// Starts true, so Update counts no time until OnCountDownEnded clears it.
        /// </summary>
        private bool _isTimerStop = true;
        private bool _isCoordLogger;
        /// <summary>
        /// The three _pre fields hold the score, kill counts and combo counts at the start of the
        /// current stage. OnRetryGame copies them back into datas.
        /// </summary>
        private int _preScore;
        private System.Collections.Generic.Dictionary<string, int> _preKillCounts;
        private System.Collections.Generic.List<int> _preComboCounts = new ();
        /// <summary>
        /// Set by OnPlayerDead. The delayed steps of OnGameEnded read it when they run, so it picks
        /// the game-over branch even if the end sequence had already started.
        /// </summary>
        private bool _isPlayerDied;
        /// <summary>
        /// Lets only the first OnGameEnded call of a stage schedule the end sequence. ChangeStage
        /// clears it for the next stage.
        /// </summary>
        private bool _isDuplicateEnd;
        /// <summary>
        /// Holds the same array object as the stage's entry in _sets, so anything done to its
        /// elements is seen through _sets too.
        /// </summary>
        private GameObject[] _currentSets;
        /// <summary>
        /// Only stored and returned through the getter and setter below.
        /// </summary>
        private bool _isBombFireable;
        
        private void Start()
        {
            // Raises DOTween's pool to 800 tweeners and 200 sequences. The title and task texts
            // create several tweens and a sequence per character, all running at once.
            DOTween.SetTweensCapacity(800, 200);

            // Gives sceneLoader the same Datas object, so changes made here are seen there.
            sceneLoader.datas = datas;

            _shortcutManager = FindAnyObjectByType<HelpSystem.ShortcutManager>();
            locales.SetLocale((int)datas.locale);
            userNameText.text = datas.userName;
            
            // The order of the adds fixes the stage mapping: index 0 is stage 1, up to index 4 for
            // stage 5.
            _sets.Add(stage1Sets);
            _sets.Add(stage2Sets);
            _sets.Add(stage3Sets);
            _sets.Add(stage4Sets);
            _sets.Add(stage5Sets);

            // Scenery for later stages starts hidden. ChangeStage case 5 shows the sea and step
            // and hides invertMesh, and OnKilled shows the arrow sign after the stage 5 boss dies.
            seaWater.SetActive(false);
            step.SetActive(false);
            invertMesh.SetActive(true);
            arrowSignController.transform.parent.gameObject.SetActive(false);
            boat.gameObject.SetActive(false);

            // Freezes the Chickens and Fances groups before they are sunk: animators are turned
            // off and rigidbodies made kinematic, so physics does not fight the position change.
            InitSets("Chickens", true);
            InitSets("Fances", true);
            // Every group of every stage is sunk by depthY, including stage 1's, so ChangeStage
            // can raise the current stage's groups back to their authored height.
            foreach (var sets in _sets) {
                foreach (var set in sets) {
                    set.transform.position = new Vector3(set.transform.position.x, set.transform.position.y - depthY, set.transform.position.z);
                }
            }

            SetPlayer();
            taskText.gameObject.SetActive(false);
            surface.SetActive(false);
            operationPanel.SetActive(false);
            
            // Copies the inspector stage into datas, so other readers of datas see the starting
            // stage.
            datas.stageNo = stageNo;
            // First snapshot for retry. OnStageCleared takes a new one after each clear. Each copy
            // is a new container, so later kills do not change the snapshot.
            _preScore = datas.score;
            _preKillCounts = new System.Collections.Generic.Dictionary<string, int>(datas.killCounts);
            _preComboCounts = new System.Collections.Generic.List<int>(datas.comboCounts);
            
            ChangeStage();
        }

        private void SetPlayer()
        {
            // Only the child named datas.playerName stays active and supplies _playerController.
            // If no child matches, _playerController stays null.
            foreach (var player in Functions.GetChildren(players.transform)) {
                if (player.name != datas.playerName) {
                    player.gameObject.SetActive(false);
                } else {
                    _playerController = player.GetComponent<PlayerController>();
                }
            }
        }

        private void EnemyCreatorDisableAll()
        {
            // Runs at the start of every stage and when the Golem is made, so only the creators
            // that stage enables afterwards stay on.
            spiderCreator.Stop();
            frogCreator.Stop();
            ghostCreator.Stop();
            snakeCreator.Stop();
            spiderCreator.enabled = false;
            frogCreator.enabled = false;
            ghostCreator.enabled = false;
            skeletonCreator.enabled = false;
            snakeCreator.enabled = false;
        }
        
        /// <summary>
        /// 指定したセットの動きを無効/有効化
        /// </summary>
        /// <param name="setName">セット名</param>
        /// <param name="isInit">有効/無効化</param>
        private void InitSets(string setName, bool isInit)
        {
            // Searches stage3Sets only. With isInit true, child animators are turned off and
            // rigidbodies made kinematic. With false, animators turn on, a "Pyramid" child is
            // destroyed and rigidbodies become dynamic. If no group has the name, for example
            // after its array entry was nulled, nothing happens.
            GameObject set = FindByName(setName, stage3Sets);
            if (set != null) {
                foreach (Transform child in set.transform) {
                    if (child.TryGetComponent(out Animator anim)) {
                        anim.enabled = !isInit;
                    }
                    if (child.name == "Pyramid" && !isInit) {
                        Destroy(child.gameObject);
                    }
                    if (child.TryGetComponent(out Rigidbody rb)) {
                        rb.isKinematic = isInit;
                        if (setName == "Fances" && !isInit) {
                            // Each Fances child is pushed outward from the group's centre. A child
                            // at offset (2, 0, 0) gets direction (1, 0, 0) and an impulse of 5
                            // along x.
                            Vector3 pushingDir = (child.transform.position - set.transform.position).normalized;
                            rb.AddForce(5f * pushingDir, ForceMode.Impulse);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first non-null element whose name matches, or null when none does. Null
        /// elements are skipped, so arrays partly cleared by OnStageCleared are still searched.
        /// </summary>
        private GameObject FindByName(string name, GameObject[] gameObjects)
        {
            foreach (GameObject go in gameObjects) {
                if (go != null && go.name == name) {
                    return go;
                }
            }
            return null;
        }

        private void ChangeStage()
        {
            // Resets per-stage state first, so a late OnGameEnded from the previous stage cannot
            // block this stage's end.
            _isDuplicateEnd = false;
            datas.smallEnemyCount = 0;
            // Shows the full limit before the timer runs. For stage 2, limitTimes[1] = 90 is
            // formatted as " 90.00" followed by the locale's suffix.
            remainingTimeText.text = locales.remainingTimeTexts[(int)datas.locale][0] 
                                  + ":" + string.Format(" {0:F2}{1}", limitTimes[stageNo - 1], locales.remainingTimeTexts[(int)datas.locale][1]);
            
            EnemyCreatorDisableAll();
            
            // Creators are only enabled here. Their Run calls wait for OnCountDownEnded, except
            // stage 4's skeleton creator, which is restarted at once. Stage 5 enables no creator;
            // its boss is made when the countdown ends.
            switch (stageNo) {
                case 1:
                    spiderCreator.enabled = true;
                    frogCreator.enabled = true;
                    break;
                case 2:
                    ghostCreator.enabled = true;
                    // In stage 2 the ghost creator gets the full 90 seconds.
                    ghostCreator.limitTime = limitTimes[stageNo - 1];
                    ghostCreator.Init("key_gold");
                    skeletonCreator.enabled = true;
                    break;
                case 3:
                    snakeCreator.enabled = true;
                    break;
                case 4:
                    spiderCreator.enabled = true;
                    frogCreator.enabled = true;
                    ghostCreator.enabled = true;
                    ghostCreator.limitTime = limitTimes[stageNo - 1] * 0.3f;
                    ghostCreator.Init("Bomb");
                    skeletonCreator.enabled = true;
                    skeletonCreator.Restart();
                    snakeCreator.enabled = true;
                    break;
                case 5:
                    seaWater.SetActive(true);
                    step.SetActive(true);
                    invertMesh.SetActive(false);
                    break;
            }

            // Stage 1 reads _sets[0] and stage 5 reads _sets[4]. A stageNo outside 1 to 5 would
            // fail here and at limitTimes.
            _currentSets = _sets[stageNo - 1];
            
            surface.SetActive(true);
            foreach (GameObject set in _currentSets) {
                // Raises each group by depthY over 3 seconds. SetLink kills the tween if the group
                // is destroyed while it moves.
                set.transform
                    .DOMoveY(set.transform.position.y + depthY, 3f)
                    .SetEase(Ease.InOutCubic)
                    .SetLink(set)
                    .OnComplete(() => {
                        // On stage 3, the frying pan and hamburger are moved under items once
                        // their group is up. When the group is lowered later they are no longer
                        // its children and stay in place. Find only looks at direct children, and
                        // this runs once for each stage 3 group.
                        if (stageNo == 3) {
                            var fryingPanSet = set.transform.Find("FryingPanSet");
                            if (fryingPanSet) {
                                fryingPanSet.SetParent(items.transform);
                            }
                            var hamburger = set.transform.Find("Hamburger");
                            if (hamburger) {
                                hamburger.SetParent(items.transform);
                            }
                            // The chickens are unfrozen only after the raise, so their animation
                            // and physics start at the final height.
                            InitSets("Chickens", false);
                        }
                    });
            }

            // The 3-second delay matches the raise tween. The title is then shown with id 0, whose
            // follow-up fades it out and calls ShowTaskText.
            DOVirtual.DelayedCall(3f, () => {
                surface.SetActive(false);
                string stageText = null;
                switch (stageNo) {
                    case 1:
                    case 2:
                    case 3:
                        stageText = $"{locales.stageNoTexts[(int)datas.locale]}{stageNo}";
                        break;
                    case 4:
                        // The null-coalescing operator turns a missing locale entry into an empty
                        // title.
                        stageText = locales.lastStageTexts[(int)datas.locale] ?? "";
                        break;
                    case 5:
                        stageText = locales.omakeStageTexts[(int)datas.locale] ?? "";
                        // The boat starts sailing as the stage 5 title appears.
                        boat.gameObject.SetActive(true);
                        boat.Sailing();
                        break;
                }
                ShowGameInfoText(stageText, 0);
            });
        }

        /// <summary>
        /// Reveals the text character by character, then runs a follow-up chosen by id: 0 starts
        /// the task text, 1 calls OnStageCleared, 2 shows the retry/end panel. With an empty string
        /// no sequence is built, so the follow-up never runs.
        /// </summary>
        private void ShowGameInfoText(string info, int id)
        {
            gameInfoText.alpha = 0f;
            gameInfoText.text = info;
            gameInfoText.gameObject.SetActive(true);
            
            // Each character i starts edge-on (turned 90 degrees about y) with full alpha. It
            // turns face-on over 0.4 seconds starting at 0.4 * i, holds 1 second, then flashes
            // pale yellow twice over 0.4 seconds. A keyboard sound plays as each character starts.
            var animator = new DOTweenTMPAnimator(gameInfoText);
            for (var i = 0; i < animator.textInfo.characterCount; i++) {
                DOVirtual.DelayedCall(0.4f * i, () => {
                    AudioManager.SingletonMonoBehaviour<AudioManager.SEManager>.Instance.Play("SE/Keyboard");
                });
                animator.DORotateChar(i, Vector3.up * 90f, 0f);
                animator.DOFadeChar(i, 1f, 0f);

                var seq = DOTween.Sequence();
                seq.Append(
                    animator.DORotateChar(i, Vector3.zero, 0.4f)
                );
                seq.AppendInterval(1f);
                seq.Append(
                    animator.DOColorChar(i, new Color(1f, 1f, 0.8f), 0.2f).SetLoops(2, LoopType.Yoyo)
                );
                seq.SetDelay(0.4f * i);
                // Only the last character's sequence gets the callback, since it finishes last.
                // With 5 characters it starts at 1.6 seconds and ends at 1.6 + 0.4 + 1 + 0.4 = 3.4
                // seconds.
                if (i == animator.textInfo.characterCount - 1) {
                    seq.OnComplete(() => {
                        switch (id) {
                            case 0:
                                gameInfoText
                                    .DOFade(0f, 0.5f)
                                    .SetLink(gameInfoText.gameObject)
                                    .OnComplete(() => {
                                        gameInfoText.gameObject.SetActive(false);
                                        gameInfoText.text = "";
                                        ShowTaskText();
                                    });
                                break;
                            case 1:
                                // ゲームクリア
                                OnStageCleared();
                                break;
                            case 2:
                                // ゲームオーバー
                                operationPanel.SetActive(true);
                                break;
                        }
                    });
                }
                seq.Play();
            }   
        }

        /// <summary>
        /// Starts the BGM track, then fades in this stage's task text from
        /// configs.taskTexts[locale][stageNo - 1]. Each character hops with a delay of 0.15 * i.
        /// When all hops end the text fades out and the countdown starts.
        /// </summary>
        private void ShowTaskText()
        {
            // BGM再生
            AudioManager.SingletonMonoBehaviour<AudioManager.BGMManager>.Instance.Play("BGM/MusMus-JGL-010a");
            
            taskText.alpha = 0f;
            taskText.text = configs.taskTexts[(int)datas.locale][stageNo - 1];
            taskText.gameObject.SetActive(true);
            
            taskText
                .DOFade(1f, 0.5f)
                .OnComplete(() => {
                    var animator = new DOTweenTMPAnimator(taskText);
                    // All character sequences are joined into one parent, so its OnComplete fires
                    // after the last character. With 10 characters that is 1.35 + 0.2 + 1 = 2.55
                    // seconds after the fade-in.
                    var seq = DOTween.Sequence();
                    seq.SetLoops(1);
                    var addTime = 0.2f;
                    for (var i = 0; i < animator.textInfo.characterCount; i++) {
                        var upDown = DOTween.Sequence()
                            .Append(animator.DOOffsetChar(i, animator.GetCharOffset(i) + new Vector3(0f, 30f, 0f), addTime).SetEase(Ease.OutFlash, 2f))
                            .Join(animator.DOScaleChar(i, 1.2f, addTime).SetEase(Ease.OutFlash, 2f))
                            .Join(animator.DORotateChar(i, Vector3.forward * -360f, addTime, RotateMode.FastBeyond360).SetEase(Ease.OutFlash))
                            .Join(animator.DOColorChar(i, Color.yellow, addTime * 0.5f).SetLoops(2, LoopType.Yoyo))
                            .AppendInterval(1f)
                            .SetDelay(0.15f * i);
                        seq.Join(upDown);
                        if (i == animator.textInfo.characterCount - 1) {
                            seq
                                .OnComplete(() => {
                                    taskText
                                        .DOFade(0f, 0.5f)
                                        .SetLink(taskText.gameObject)
                                        .OnComplete(() => {
                                            taskText.gameObject.SetActive(false);
                                            taskText.text = "";
                                            doCountDown.StartCountDown();
                                        });
                                });
                        }
                    }
                });
        }

        /// <summary>
        /// Starts the stage clock, then (unless silentDebug is set) the stage music, the music
        /// caption after 1 second, and that stage's creators or boss. Each Play is skipped while
        /// any BGM is still playing, including the track ShowTaskText started.
        /// </summary>
        public void OnCountDownEnded()
        {
            _isTimerStop = false;
            if (!silentDebug) {
                switch (stageNo) {
                    case 1:
                        if (!AudioManager.SingletonMonoBehaviour<AudioManager.BGMManager>.Instance.IsPlaying()) {
                            AudioManager.SingletonMonoBehaviour<AudioManager.BGMManager>.Instance.Play("BGM/maou_bgm_neorock80", 1f, 0f, 1f, true, false);
                        }
                        musicInfo.Init(locales.gameBGM1s[(int)datas.locale][0], locales.gameBGM1s[(int)datas.locale][1]);
                        DOVirtual.DelayedCall(1f, () => {
                            musicInfo.InOut();
                        });
                        
                        spiderCreator.Run();
                        frogCreator.Run();
                        break;
                    case 2:
                        if (!AudioManager.SingletonMonoBehaviour<AudioManager.BGMManager>.Instance.IsPlaying()) {
                            AudioManager.SingletonMonoBehaviour<AudioManager.BGMManager>.Instance.Play("BGM/maou_bgm_neorock80", 1f, 0f, 1f, true, false);
                        }

                        musicInfo.Init(locales.gameBGM1s[(int)datas.locale][0], locales.gameBGM1s[(int)datas.locale][1]);
                        DOVirtual.DelayedCall(1f, () => {
                            musicInfo.InOut();
                        });
                        
                        ghostCreator.Run();
                        break;
                    case 3:
                        if (!AudioManager.SingletonMonoBehaviour<AudioManager.BGMManager>.Instance.IsPlaying()) {
                            AudioManager.SingletonMonoBehaviour<AudioManager.BGMManager>.Instance.Play("BGM/maou_bgm_neorock80", 1f, 0f, 1f, true, false);
                        }

                        musicInfo.Init(locales.gameBGM1s[(int)datas.locale][0], locales.gameBGM1s[(int)datas.locale][1]);
                        DOVirtual.DelayedCall(1f, () => {
                            musicInfo.InOut();
                        });
                        
                        snakeCreator.Run();
                        break;
                    case 4:
                        if (!AudioManager.SingletonMonoBehaviour<AudioManager.BGMManager>.Instance.IsPlaying()) {
                            AudioManager.SingletonMonoBehaviour<AudioManager.BGMManager>.Instance.Play("BGM/maou_bgm_neorock83", 1f, 0f, 1f, true, false);
                        }

                        musicInfo.Init(locales.gameBGM2s[(int)datas.locale][0], locales.gameBGM2s[(int)datas.locale][1]);
                        DOVirtual.DelayedCall(1f, () => {
                            musicInfo.InOut();
                        });
                        
                        // Stage 4 runs all four creators that have Run calls. Its skeleton creator
                        // was already restarted in ChangeStage.
                        spiderCreator.Run();
                        frogCreator.Run();
                        ghostCreator.Run();
                        snakeCreator.Run();
                        break;
                    case 5:
                        if (!AudioManager.SingletonMonoBehaviour<AudioManager.BGMManager>.Instance.IsPlaying()) {
                            AudioManager.SingletonMonoBehaviour<AudioManager.BGMManager>.Instance.Play("BGM/maou_bgm_neorock79", 1f, 0f, 1f, true, false);
                        }

                        musicInfo.Init(locales.gameBGM3s[(int)datas.locale][0], locales.gameBGM3s[(int)datas.locale][1]);
                        DOVirtual.DelayedCall(1f, () => {
                            musicInfo.InOut();
                        });
                        
                        // Stage 5 has no creators; the boss is made as soon as the countdown ends.
                        MakeBoss();
                        break;
                }
            }
            // Pointer logging for heatmaps depends only on datas.isHeatmap, not on silentDebug.
            if (datas.isHeatmap) {
                _isCoordLogger = true;
            }
        }

        private void Update()
        {
            if (!_isTimerStop) {
                _elapsedTime += Time.deltaTime;
                // Remaining time is the stage limit minus elapsed time. After 90.01 seconds in
                // stage 2 it is clamped to 0 and the timeout branch runs.
                var remainingTime = limitTimes[stageNo - 1] - _elapsedTime;
                if (remainingTime <= 0f) {
                    remainingTime = 0f;
                    // A stage 1 timeout counts as surviving and goes down the clear path. In later
                    // stages the timeout tells the player controller that the player died. Setting
                    // _isTimerStop afterwards makes this branch run once.
                    switch (stageNo) {
                        case 1:
                            OnGameEnded();
                            break;
                        case 2:
                        case 3:
                        case 4:
                        case 5:
                            _playerController.OnDead();
                            break;
                    }
                    _isTimerStop = true;
                }
                remainingTimeText.text = locales.remainingTimeTexts[(int)datas.locale][0] 
                                       + ":" + string.Format(" {0:F2}{1}", remainingTime, locales.remainingTimeTexts[(int)datas.locale][1]);
            }
            if (_isCoordLogger) {
                var currentPointer = UnityEngine.InputSystem.Pointer.current;
                // Pointer.current can be null when no pointer device exists, so nothing is logged
                // then.
                if (currentPointer != null) {
                    var mousePos = currentPointer.position.ReadValue();
                    _coords.Add(mousePos);
                }
            }
        }

        /// <summary>
        /// Schedules the end of a stage. After 1 second the clock stops and logging ends. After 3
        /// seconds a surviving player poses. After 5 seconds the heatmap shows and the music fades.
        /// After 8 seconds the clear or game-over text appears.
        /// </summary>
        private void OnGameEnded()
        {
            // The flag is set right after scheduling, not inside the delay, so calls made during
            // the 1-second wait are ignored.
            if (!_isDuplicateEnd) {
                DOVirtual.DelayedCall(1f, () => {
                    // Stage 1 needs no stop here because Update already stopped the clock on
                    // timeout. Other stages can end early through a clear callback.
                    if (stageNo != 1) {
                        _isTimerStop = true;
                    }
                    _elapsedTime = 0f;
                    _isCoordLogger = false;
                    
                    if (!_isPlayerDied) {
                        // Only stages 1 to 3 stop creators here. Stage 4's creators were disabled
                        // when the Golem was made.
                        switch (stageNo) {
                            case 1:
                                spiderCreator.Stop();
                                frogCreator.Stop();
                                break;
                            case 2:
                                ghostCreator.Stop();
                                skeletonCreator.Stop();
                                break;
                            case 3:
                                snakeCreator.Stop();
                                break;
                        }

                        DOVirtual.DelayedCall(2f, () => {
                            _playerController.SetVictory();
                        });
                    }

                    DOVirtual.DelayedCall(4f, () => {
                        if (datas.isHeatmap) {
                            ShowHeatmaps();
                        }

                        _coords.Clear();
                        
                        if (!_isPlayerDied) {
                            AudioManager.SingletonMonoBehaviour<AudioManager.BGMManager>.Instance.FadeOut(3f);
                        }
                        
                        DOVirtual.DelayedCall(3f, () => {
                            if (!_isPlayerDied) {
                                string infoText;
                                // Stage 5 shows the game-clear text; earlier stages show the
                                // stage-clear text. Both use id 1, so OnStageCleared follows.
                                if (stageNo == 5) {
                                    infoText = locales.gameClearTexts[(int)datas.locale];
                                }
                                else {
                                    infoText = locales.stageClearTexts[(int)datas.locale];
                                }
                                ShowGameInfoText(infoText, 1);
                            } else {
                                var infoText = locales.gameOverTexts[(int)datas.locale];
                                ShowGameInfoText(infoText, 2);
                                // On game over the current music fades for 1 second before the
                                // game-over track starts.
                                AudioManager.SingletonMonoBehaviour<AudioManager.BGMManager>.Instance.FadeOut(1f, () => {
                                    AudioManager.SingletonMonoBehaviour<AudioManager.BGMManager>.Instance.Play("BGM/game-over1");
                                });
                            }
                        });
                    });
                });
                _isDuplicateEnd = true;
            }
        }

        private void ShowHeatmaps()
        {
            // The list is copied because OnGameEnded clears _coords right after this call. The
            // screen size is passed as a width and height array.
            if (_coords.Count != 0) {
                var hmCoords = new System.Collections.Generic.List<Vector2>(_coords);
                heatmaps.SetHeatmaps(hmCoords, new []{Screen.width, Screen.height}, true, true, false);
            }
        }

        public void OnPlayerDamaged()
        {
        }

        public void OnPlayerDead()
        {
            // Calls Salute on the stage 5 boss before the end sequence starts.
            if (stageNo == 5) {
                bossCreator.Salute();
            }
            // Set before OnGameEnded, so even the first scheduled step sees the death.
            _isPlayerDied = true;
            OnGameEnded();
        }

        private void OnStageCleared()
        {
            // New snapshot, so a retry in the next stage restores the totals reached at this
            // clear.
            _preScore = datas.score;
            _preKillCounts = new System.Collections.Generic.Dictionary<string, int>(datas.killCounts);
            _preComboCounts = new System.Collections.Generic.List<int>(datas.comboCounts);
            heatmaps.Init();
            gameInfoText
                .DOFade(0f, 0.5f)
                .OnComplete(() => {
                    surface.SetActive(true);
                    // Freezes the Fances again so their rigidbodies follow the lowering tween
                    // instead of simulating.
                    InitSets("Fances", true);
                    foreach (var set in _currentSets) {
                        set.transform
                            .DOMoveY(set.transform.position.y - depthY, 3f)
                            .SetEase(Ease.InOutCubic)
                            .SetLink(set)
                            .OnComplete(() => {
                                // Nulls every entry of the stage's array. Because it is the same
                                // array held in _sets, the stage's entries there become null too.
                                System.Array.Clear(_currentSets, 0, _currentSets.Length);
                                surface.SetActive(false);
                            });
                    }

                    // Loose pieces under BreakedObjs sink with the groups and are destroyed when
                    // their tween ends. GameObject.Find only finds active objects.
                    if (GameObject.Find("BreakedObjs")) {
                        foreach (var breakedObj in Functions.GetChildren(GameObject.Find("BreakedObjs").transform)) {
                            breakedObj
                                .DOMoveY(breakedObj.position.y - depthY, 3f)
                                .SetEase(Ease.InOutCubic)
                                .SetLink(breakedObj.gameObject)
                                .OnComplete(() => {
                                    Destroy(breakedObj.gameObject);
                                });
                        }
                    }

                    DOVirtual.DelayedCall(3f, () => {
                        gameInfoText.gameObject.SetActive(false);
                        gameInfoText.text = "";
                        stageNo++;
                        datas.stageNo = stageNo;
                        
                        // Ends the run once stageNo passes the number of task texts. With five
                        // texts, clearing stage 5 makes stageNo 6, which is greater than 5, so the
                        // ending plays instead of ChangeStage.
                        if (stageNo > configs.taskTexts[(int)datas.locale].Length) {
                            _playerController.SetWaveHands();
                            boat.EscapeIsland();
                        } else {
                            ChangeStage();    
                        }
                    });
                });
        }

        /// <summary>
        /// ゲームオーバー
        /// </summary>
        private void OnGameOvered()
        {
            // Resets both stage fields before leaving. The result scene loads through FadeManager
            // with a 1-second fade if an object of that name exists, and loads directly otherwise.
            stageNo = 1;
            datas.stageNo = 1;
            if (GameObject.Find("FadeManager") != null) {
                FadeManager.Instance.LoadScene("ResultScene", 1f);
            } else {
                UnityEngine.SceneManagement.SceneManager.LoadScene("ResultScene");
            }
        }

        /// <summary>
        /// ゲームクリア
        /// </summary>
        public void OnGameCleared()
        {
            // Same reset and loading pattern as OnGameOvered, but it loads the ending scene.
            stageNo = 1;
            datas.stageNo = 1;
            if (GameObject.Find("FadeManager") != null) {
                FadeManager.Instance.LoadScene("EndingScene", 1f);
            } else {
                UnityEngine.SceneManagement.SceneManager.LoadScene("EndingScene");
            }
        }

        /// <summary>
        /// ステージ２クリア条件（宝箱獲得）
        /// </summary>
        public void OnTreasureBoxOpend()
        {
            // Clear callbacks for stages 2 to 5 all go to OnGameEnded with _isPlayerDied false, so
            // they take the clear path unless the player has died.
            OnGameEnded();
        }

        /// <summary>
        /// ステージ３クリア条件（目玉焼き）
        /// </summary>
        public void OnCookingEnd()
        {
            OnGameEnded();
        }

        /// <summary>
        /// ステージ４クリア条件（ゴーレム倒す）
        /// </summary>
        public void OnGolemDestroyed()
        {
            OnGameEnded();
        }

        /// <summary>
        /// ステージ５クリア条件（船長に会う）
        /// </summary>
        public void OnGetOnBoat()
        {
            // Stops the arrow blink that OnKilled started after the stage 5 boss died.
            arrowSignController.StopBlink();
            OnGameEnded();
        }

        /// <summary>
        /// 敵を倒した際、その敵に応じたイベントを実行
        /// </summary>
        public void OnKilled()
        {
            // Kill events change stage progress only while the sword is equipped. The kill counts
            // are expected to contain every key read below.
            if (_playerController.equipe == PlayerController.Equipes.Sword) {
                switch (stageNo) {
                    // アイテム
                    case 3:
                        // Stage 3 checks total snake kills, not kills since the stage started.
                        // MakeBoss is called again on each sword kill while the threshold is met
                        // and no Medusa has been killed.
                        if (datas.killCounts["Snake"] >= bossCreator.GetMedusaAppearCondition() 
                            && datas.killCounts["Medusa"] == 0) {
                            MakeBoss();
                        }

                        // Once one Medusa has been killed, the fences are released and pushed
                        // outward by InitSets.
                        if (datas.killCounts["Medusa"] == 1) {
                            InitSets("Fances", false);
                            Debug.Log("目玉焼き作ろう！");
                        }
                        break;
                    // ボス１
                    case 4:
                        var conditions = bossCreator.GetGolemAppearConditions();
                        // Stage 4 counts kills made in this stage, total minus snapshot. For
                        // example 30 spiders in total with a snapshot of 12 gives 18, which must
                        // reach conditions["Spider"]. The same holds for each type, and no Golem
                        // may have been killed yet.
                        if (datas.killCounts["Spider"] - _preKillCounts["Spider"] >= conditions["Spider"]
                            && datas.killCounts["Frog"] - _preKillCounts["Frog"] >= conditions["Frog"]
                            && datas.killCounts["Ghost"] - _preKillCounts["Ghost"] >= conditions["Ghost"] 
                            && datas.killCounts["Skeleton"] - _preKillCounts["Skeleton"] >= conditions["Skeleton"] 
                            && datas.killCounts["Snake"] - _preKillCounts["Snake"] >= conditions["Snake"]
                            && datas.killCounts["Golem"] == 0) {
                            var hides = Functions.GetChildren(items.transform);
                            var isInstanced = false;
                            // At most one Golem is made per kill, and only while the bomb a ghost
                            // dropped still lies active under items.
                            foreach (var hide in hides) {
                                if (hide.gameObject.activeSelf && hide.name == "Bomb" && !isInstanced) {
                                    MakeBoss();
                                    isInstanced = true;
                                }
                            }
                        }
                        if (datas.killCounts["Golem"] == 1) {
                            Debug.Log("ゴーレムぶっ倒しました！？");
                        }
                        break;
                    // イトウヌス
                    case 5:
                        // After one kill of the stage 5 boss, the arrow sign is shown and starts
                        // blinking; OnGetOnBoat stops it.
                        if (datas.killCounts["Itounus"] == 1) {
                            Debug.Log("イトウヌスをカチ殺しました！");
                            arrowSignController.transform.parent.gameObject.SetActive(true);
                            arrowSignController.StartBlink();
                        }
                        break;
                }
            }
        }

        public void MakeBoss()
        {
            // Stage 3 makes Medusa and stops the snake creator. Stage 4 makes the Golem and
            // disables all creators. Stage 5 makes its boss with the other creators untouched.
            // Stages 1 and 2 return without a boss.
            BossCreator.BossTypes bossType;
            switch (stageNo) {
                case 3:
                    bossType = BossCreator.BossTypes.Medusa;
                    snakeCreator.Stop();
                    bossCreator.Init(bossType);
                    break;
                case 4:
                    bossType = BossCreator.BossTypes.Golem;
                    EnemyCreatorDisableAll();
                    bossCreator.Init(bossType);
                    break;
                case 5:
                    bossType = BossCreator.BossTypes.Itonus;
                    bossCreator.Init(bossType);
                    break;
                default:
                    return;
            }
        }

        public GameObject[] GetCurrentSets()
        {
            // Returns the live array, not a copy. Its entries are null after OnStageCleared has
            // lowered the stage.
            return _currentSets;
        }

        public bool GetIsBombFireable()
        {
            return _isBombFireable;
        }

        public void SetIsBombFireable(bool isBombFireable)
        {
            _isBombFireable = isBombFireable;
        }

        public void OnButtonClicked(UnityEngine.UI.Button button)
        {
            // The button is made non-interactable first, so a second click cannot start a second
            // scene load. Actions are picked by the button's GameObject name; any other name only
            // disables the button.
            button.interactable = false;
            switch (button.name) {
                case "RetryButton":
                    AudioManager.SingletonMonoBehaviour<AudioManager.SEManager>.Instance.Play("SE/Decision29");
                    OnRetryGame();
                    break;
                case "EndButton":
                    AudioManager.SingletonMonoBehaviour<AudioManager.SEManager>.Instance.Play("SE/Cancel4");
                    OnGameOvered();
                    break;
            }
        }

        private void OnRetryGame()
        {
            // Restores the stage-start snapshot as new containers, so the snapshot itself is not
            // changed by play after the reload.
            datas.score = _preScore;
            datas.killCounts = new System.Collections.Generic.Dictionary<string, int>(_preKillCounts);
            datas.comboCounts = new System.Collections.Generic.List<int>(_preComboCounts);
            if (AudioManager.SingletonMonoBehaviour<AudioManager.BGMManager>.Instance.IsPlaying()) {
                AudioManager.SingletonMonoBehaviour<AudioManager.BGMManager>.Instance.FadeOut(1f);
            }

            // Reloads the game scene through FadeManager when an object of that name exists,
            // otherwise directly.
            if (GameObject.Find("FadeManager") != null) {
                FadeManager.Instance.LoadScene("GameScene", 1f);
            } else {
                UnityEngine.SceneManagement.SceneManager.LoadScene("GameScene");
            }
        }

        public void OnScreenshoted()
        {
            // Works only if a ShortcutManager was found in Start. The file name is the active
            // scene name, an underscore and the local time as yyyyMMdd_HHmmss, saved under
            // datas.dataDir plus the user name.
            if (_shortcutManager) {
                var now = System.DateTime.Now;
                var timestamp = now.ToString("yyyyMMdd_HHmmss");
                var fileName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + "_" + timestamp;
                var saveDir = datas.dataDir + "/" + datas.userName;
                _shortcutManager.TakeScreenshot(saveDir, fileName);
            }
        }

        private void OnDisable()
        {
            // Kills every DOTween tween without completing it, not just this object's. Pending
            // delayed calls, such as the OnGameEnded chain, therefore never fire after this object
            // is disabled.
            DOTween.KillAll(false);
        }
    }
}
