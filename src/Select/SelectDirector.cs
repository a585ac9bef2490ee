/*
 * Drives a two-stage selection screen: first a ring of character boards, then a ring of difficulty
 * labels. While the pointer hovers over an arrow image, the current ring turns one slot at a time.
 * Each ring keeps three parallel lists of objects, per-slot paths and config indices, in which
 * list position equals slot, and the entry in slot 0 (angle −90°) is read as the current choice.
 * Decision clicks step Mode from Character to Difficulty to Starting, saving each pick with ES3
 * and finally loading GameScene. Cancel destroys everything and Init rebuilds both rings from the
 * saved values, while _isWaiting and the buttons' interactable states block input during
 * animations.
 */
using Coffee.UIEffects;
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


namespace Select
{
    public class SelectDirector : MonoBehaviour
    {
        [Header("Assets"), SerializeField]
        private GameObject charaBoardPrefab;

        [SerializeField] private GameObject targetPlane;
        [SerializeField] private GameObject difficultyTextPrefab;
        [SerializeField] private GameObject starParticlePrefab;
        [SerializeField] private GameObject operationInfoPanel;
        [SerializeField] private Image[] lrSendImages;
        [SerializeField] private Image doRotationImage;
        [SerializeField] private Image targetArrowImage;
        [SerializeField] private TextMeshProUGUI userNameText;
        [SerializeField] private MusicInfo.MusicInfo musicInfo;
        [SerializeField] private Locales locales;
        [SerializeField] private Configs configs;
        [SerializeField] private TextMeshProUGUI[] operationInfoTexts;
        [SerializeField] private Button cancelButton;
        [SerializeField] private Button decisionButton;
        [SerializeField] private SceneLoader sceneLoader;

        [Header("Parameter")]
        public global::Datas datas = new();

        /// <summary>
        /// Seconds of hover time needed for one single-slot turn; the hover time is summed in
        /// _scanTime.
        /// </summary>
        public float scanInterval = 1.0f;

        public float boardScaleRatio = 1.0f;
        /// <summary>
        /// The board ring is an ellipse with x radius 4.5 and z radius 3, tilted so that y = 1.5 −
        /// z·sin 30°. Slot 0 at −90° therefore lands at (0, 3, −3).
        /// </summary>
        private const float boardRadiusA = 4.5f;
        private const float boardRadiusB = 3.0f;
        private const float boardDegInclined = 30.0f;
        private const float boardYPosDiff = 1.5f;

        /// <summary>
        /// These three lists stay in step: entry i of each describes slot i.
        /// _characterBoardIndexs[i] is the config index of the board in slot i, and
        /// _characterBoardPaths[i] is the arc a board in slot i follows on the next turn.
        /// </summary>
        private readonly List<GameObject> _characterBoards = new();
        private readonly List<Vector3[]> _characterBoardPaths = new();
        private readonly List<int> _characterBoardIndexs = new();
        /// <summary>
        /// Counts the board tweens that have finished in the current turn; when it reaches the
        /// board count, the turn is complete.
        /// </summary>
        private int _rotatedCharacterBoardCount;

        /// <summary>
        /// The difficulty ring is an ellipse standing in the y–z plane, with y radius 4 and z
        /// radius 1 around z = 12, and x = 0.707·y − 7. Slot 0 lands at (−7, 0, 11).
        /// </summary>
        private const float difficultyRadiusA = 1.0f;
        private const float difficultyRadiusB = 4.0f;
        private const float difficultyScaleRatio = 1.0f;
        private const float difficultyDegInclined = -45.0f;
        private const float difficultyXPosDiff = -7.0f;
        private const float difficultyYPosDiff = 0.0f;
        private const float difficultyZPosDiff = 12.0f;

        private readonly List<GameObject> _difficultyTexts = new();
        private readonly List<Vector3[]> _difficultyTextPaths = new();
        private readonly List<int> _difficultyTextIndexs = new();
        private int _rotatedDifficultyTextCount;

        /// <summary>
        /// Set to 1 for turns started from lrSendImages[1] and to 0 for lrSendImages[0].
        /// ReverseRotateCharacterBoards also reads it to learn how the paths are currently laid
        /// out.
        /// </summary>
        private int _currentScanDirection = 1;

        private HelpSystem.ShortcutManager _shortcutManager;

        private enum Mode { Character, Difficulty, Starting }

        private Mode _mode = Mode.Character;

        private float _scanTime;

        /// <summary>
        /// While true, Update ignores hovering, so no ring turns during a stage change.
        /// </summary>
        private bool _isWaiting;

        private void Start()
        {
            sceneLoader.datas = datas;

            _shortcutManager = FindAnyObjectByType<HelpSystem.ShortcutManager>();

            AudioManager.BGMManager.Instance.Play("BGM/youki_na_ichinichi");

            musicInfo.Init(locales.selectBGMs[(int)datas.locale][0], locales.selectBGMs[(int)datas.locale][1]);

            // Shows the music info one second after the scene starts.
            DOVirtual.DelayedCall(1.0f, () =>
            {
                musicInfo.InOut();
            });

            userNameText.text = datas.userName;

            locales.SetSubLocale((int)datas.locale);

            Init();
        }

        /// <summary>
        /// Builds both rings, restores the last saved player and difficulty, and turns each ring so
        /// that choice sits in slot 0. Start calls it, and Cancel calls it again, which works only
        /// because FullClear has emptied every list first.
        /// </summary>
        private void Init()
        {
            MakeCharacterBoards();

            MakeDifficultyTexts();

            string playerName;

            int difficultyNo;

            // A saved value wins. When the key is missing, ES3.Load returns the current datas
            // value passed as the default, and any exception falls back to that same value.
            try
            {
                playerName = ES3.Load("PlayerName", "Games.es3", datas.playerName);

                difficultyNo = ES3.Load("DifficultyNo", "Games.es3", (int)datas.difficulty);
            }
            catch
            {
                playerName = datas.playerName;

                difficultyNo = (int)datas.difficulty;
            }

            datas.playerName = playerName;

            datas.difficulty = (global::Datas.Difficulty)difficultyNo;

            // This lookup depends on playerName having been assigned just above.
            datas.playerNo = GetPlayerNumber();

            cancelButton.gameObject.SetActive(false);

            // Stays off until the turns below finish and their completion callback enables it.
            decisionButton.interactable = false;

            // The paths were just made for forward turns, so the turns below must go forward even
            // when the left arrow was used last.
            _currentScanDirection = 1;

            // With 4 characters and playerNo 1, three forward turns carry board 1 from slot 1 to
            // slot 4 mod 4 = 0. With playerNo 0 the ring makes a full circle of 4 turns.
            for (var i = 0; i < configs.characterInfos.Count - datas.playerNo; i++)
            {
                RotateCharacterBoards();
            }

            // With 3 levels and difficulty 1, two turns bring label 1 from slot 1 to slot 3 mod 3
            // = 0.
            for (var i = 0; i < configs.difficultyLevels.Length - (int)datas.difficulty; i++)
            {
                RotateDifficultyTexts();
            }

            targetPlane.SetActive(false);

            doRotationImage.gameObject.SetActive(false);

            operationInfoTexts[0].gameObject.SetActive(true);

            operationInfoTexts[1].gameObject.SetActive(false);

            operationInfoPanel.SetActive(false);

            _scanTime = 0.0f;

            _mode = Mode.Character;

            _isWaiting = false;
        }

        /// <summary>
        /// Linear search on each entry's name. When several entries match, the last one wins, and 0
        /// is returned when none match, so an unknown saved name selects the first character.
        /// </summary>
        private int GetPlayerNumber()
        {
            var playerNo = 0;

            for (var i = 0; i < configs.characterInfos.Count; i++)
            {
                if (configs.characterInfos[i]["name"] == datas.playerName)
                {
                    playerNo = i;
                }
            }

            return playerNo;
        }

        /// <summary>
        /// Creates one board per character, with its material loaded by name from Resources. Each
        /// slot i gets a path of (int)(360/N) points one degree apart, starting at slot i's angle,
        /// so a board following it stops just short of slot i+1. Example with N = 4: slot 1's path
        /// runs from 0° to 89°.
        /// </summary>
        private void MakeCharacterBoards()
        {
            if (configs.characterInfos.Count == 0)
            {
                return;
            }

            var angleDiv = 360f / configs.characterInfos.Count;

            var radInclined = boardDegInclined * Mathf.Deg2Rad;

            for (var i = 0; i < configs.characterInfos.Count; i++)
            {
                var charaBoard = Instantiate(charaBoardPrefab);

                var mat = Resources.Load("Images/Materials/characterBoards/" + configs.characterInfos[i]["name"], typeof(Material)) as Material;

                charaBoard.GetComponent<MeshRenderer>().material = mat;

                // The cast truncates the slot angle, so with 7 boards each path has 51 points and
                // covers 50°.
                var path = new Vector3[(int)angleDiv];

                for (var j = 0; j < path.Length; j++)
                {
                    // Subtracting 90 puts slot 0 where sin is −1, giving the most negative z.
                    var angle = ((angleDiv * i) + j - 90) * Mathf.PI / 180f;

                    var xPos = boardRadiusA * Mathf.Cos(angle) * boardScaleRatio;

                    var zPos = boardRadiusB * Mathf.Sin(angle) * boardScaleRatio;

                    var yPos = -1 * zPos * Mathf.Sin(radInclined) + boardYPosDiff;

                    path[j] = new Vector3(xPos, yPos, zPos);
                }

                charaBoard.transform.position = path[0];

                _characterBoardIndexs.Add(i);

                _characterBoards.Add(charaBoard);

                _characterBoardPaths.Add(path);
            }
        }

        /// <summary>
        /// Builds the label ring on the same per-slot path scheme as the boards. All labels stay
        /// hidden until SetDifficultySelect shows them.
        /// </summary>
        private void MakeDifficultyTexts()
        {
            var angleDiv = 360f / configs.difficultyLevels.Length;

            var radInclined = difficultyDegInclined * Mathf.Deg2Rad;

            for (var i = 0; i < configs.difficultyLevels.Length; i++)
            {
                var difficultyText = Instantiate(difficultyTextPrefab);

                difficultyText.name = "DifficultyLevelText";

                var path = new Vector3[(int)angleDiv];

                for (var j = 0; j < path.Length; j++)
                {
                    var angle = ((angleDiv * i) + j - 90) * Mathf.PI / 180f;

                    var zPos = difficultyRadiusA * Mathf.Sin(angle) * difficultyScaleRatio + difficultyZPosDiff;

                    var yPos = difficultyRadiusB * Mathf.Cos(angle) * difficultyScaleRatio + difficultyYPosDiff;

                    var xPos = -1 * yPos * Mathf.Sin(radInclined) + difficultyXPosDiff;

                    path[j] = new Vector3(xPos, yPos, zPos);
                }

                // RotateDifficultyTexts later looks this text up in difficultyLevels to get the
                // level index back.
                difficultyText.GetComponent<TextMeshPro>().text = configs.difficultyLevels[i];

                difficultyText.transform.position = path[0];

                _difficultyTextIndexs.Add(i);

                _difficultyTexts.Add(difficultyText);

                _difficultyTextPaths.Add(path);

                _difficultyTexts[i].SetActive(false);
            }
        }

        /// <summary>
        /// Re-lays the paths for the opposite direction. Each array is reversed so it runs from the
        /// next slot back to slot i, and then the list is shifted. Example with N = 4, switching
        /// from 1 to 0: [P0,P1,P2,P3] becomes [rev P3, rev P0, rev P1, rev P2], so the board in
        /// slot 1 follows rev P0 back to slot 0. Switching from 0 to 1 undoes this.
        /// </summary>
        private void ReverseRotateCharacterBoards()
        {
            // パスを逆にする
            foreach (var path in _characterBoardPaths)
            {
                Array.Reverse(path);
            }

            // パスリスト
            if (_currentScanDirection == 1)
            {
                // 最後尾のパスを取得
                var lastPath = _characterBoardPaths.Last();

                _characterBoardPaths.Remove(lastPath);

                _characterBoardPaths.Insert(0, lastPath);
            }
            else if (_currentScanDirection == 0)
            {
                // 1番目のパスを取得
                var firstPath = _characterBoardPaths[0];

                // パスを末尾に挿入
                if (_characterBoardPaths.Remove(firstPath))
                {
                    _characterBoardPaths.Insert(_characterBoardPaths.Count, firstPath);
                }
            }
        }

        /// <summary>
        /// Starts one 1-second tween per board along its slot's path, then reorders the lists at
        /// once, so they already describe the finished turn. The decision button stays off until
        /// every board has arrived.
        /// </summary>
        private void RotateCharacterBoards()
        {
            decisionButton.interactable = false;

            if (cancelButton.gameObject.activeSelf)
            {
                cancelButton.interactable = false;
            }

            _rotatedCharacterBoardCount = 0;

            for (var i = 0; i < _characterBoards.Count; i++)
            {
                // SetLink ties each tween to its board, so destroying the board in
                // ChangeToDifficultySelect or FullClear ends the tween too.
                _characterBoards[i].transform.DOPath(_characterBoardPaths[i], 1.0f, PathType.CatmullRom, PathMode.Full3D).SetOptions(false, AxisConstraint.None, AxisConstraint.Y).SetLoops(1).SetEase(Ease.InOutCubic).SetLink(_characterBoards[i]).OnComplete(() =>
                {
                    _rotatedCharacterBoardCount++;

                    // Only the last tween to finish commits the choice: the board now in slot 0
                    // becomes the player, and its name and locale follow from its config index.
                    if (((0 < _characterBoards.Count) && (_rotatedCharacterBoardCount == _characterBoards.Count)))
                    {
                        decisionButton.interactable = true;

                        if (cancelButton.gameObject.activeSelf)
                        {
                            cancelButton.interactable = true;
                        }

                        datas.playerNo = _characterBoardIndexs[0];

                        datas.playerName = configs.characterInfos[datas.playerNo]["name"];

                        locales.SetMainLocale((int)datas.locale, datas.playerNo);
                    }
                });
            }

            // リスト
            if (_currentScanDirection == 1)
            {
                // 最後尾のオブジェクトを取得
                var lastGo = _characterBoards.Last();

                // 最後尾のオブジェクトを削除して，先頭に追加
                if (_characterBoards.Remove(lastGo))
                {
                    // A forward turn carries every board to the next slot, so the board in the
                    // last slot wraps to slot 0: [A,B,C,D] becomes [D,A,B,C].
                    _characterBoards.Insert(0, lastGo);
                }

                // 最後尾のインデックスを取得
                var lastIndex = _characterBoardIndexs.Last();

                // 最後尾のインデックスを削除して，先頭に追加
                if (_characterBoardIndexs.Remove(lastIndex))
                {
                    // The index values are unique, so removing by value takes out exactly the last
                    // entry.
                    _characterBoardIndexs.Insert(0, lastIndex);
                }
            }
            else if (_currentScanDirection == 0)
            {
                // 先頭のオブジェクトを取得
                var firstGo = _characterBoards[0];

                // 先頭のオブジェクトを削除して，末尾に追加
                if (_characterBoards.Remove(firstGo))
                {
                    // A backward turn moves each board down one slot, so the board in slot 0 wraps
                    // to the end: [A,B,C,D] becomes [B,C,D,A].
                    _characterBoards.Insert(_characterBoards.Count, firstGo);
                }

                // 先頭のインデックスを取得
                var firstIndex = _characterBoardIndexs[0];

                // 先頭のインデックスを削除して，末尾に追加
                if (_characterBoardIndexs.Remove(firstIndex))
                {
                    _characterBoardIndexs.Insert(_characterBoardIndexs.Count, firstIndex);
                }
            }
        }

        /// <summary>
        /// Works like RotateCharacterBoards but always turns forward, because these paths are never
        /// reversed. When every label has arrived, the text in slot 0 is looked up in
        /// difficultyLevels to set datas.difficulty; a repeated label resolves to its first index.
        /// </summary>
        private void RotateDifficultyTexts()
        {
            decisionButton.interactable = false;

            if (cancelButton.gameObject.activeSelf)
            {
                cancelButton.interactable = false;
            }

            _rotatedDifficultyTextCount = 0;

            for (var i = 0; i < _difficultyTexts.Count; i++)
            {
                _difficultyTexts[i].transform.DOPath(_difficultyTextPaths[i], 1.0f, PathType.CatmullRom, PathMode.Full3D).SetOptions(false, AxisConstraint.None, AxisConstraint.X).SetLoops(1).SetEase(Ease.InOutCubic).SetLink(_difficultyTexts[i]).OnComplete(() =>
                {
                    _rotatedDifficultyTextCount++;

                    if (((0 < _difficultyTexts.Count) && (_rotatedDifficultyTextCount == _difficultyTexts.Count)))
                    {
                        decisionButton.interactable = true;

                        if (cancelButton.gameObject.activeSelf)
                        {
                            cancelButton.interactable = true;
                        }

                        var difficultyText = _difficultyTexts[0].GetComponent<TextMeshPro>();

                        datas.difficulty = (global::Datas.Difficulty)Array.IndexOf(configs.difficultyLevels, difficultyText.text);
                    }
                });
            }

            // リスト
            {
                // 最後尾のオブジェクトを取得
                var lastGo = _difficultyTexts.Last();

                // 最後尾のオブジェクトを削除して，先頭に追加
                if (_difficultyTexts.Remove(lastGo))
                {
                    _difficultyTexts.Insert(0, lastGo);
                }

                // 最後尾のインデックスを取得
                var lastIndex = _difficultyTextIndexs.Last();

                // 最後尾のインデックスを削除して，先頭に追加
                if (_difficultyTextIndexs.Remove(lastIndex))
                {
                    _difficultyTextIndexs.Insert(0, lastIndex);
                }
            }
        }

        /// <summary>
        /// Keeps only the board in slot 0, the chosen character, and destroys the rest with a star
        /// burst. It then moves, grows and spins that board over one second before
        /// SetDifficultySelect opens the next stage. The path and index lists keep all their
        /// entries until FullClear.
        /// </summary>
        private void ChangeToDifficultySelect()
        {
            _isWaiting = true;

            foreach (var lrSendImage in lrSendImages)
            {
                lrSendImage.gameObject.SetActive(false);
            }

            targetArrowImage.gameObject.SetActive(false);

            if (_characterBoards.Count > 0)
            {
                // Counting down to 1 lets RemoveAt run without shifting entries not yet visited,
                // and it leaves index 0 in place.
                for (var i = _characterBoards.Count - 1; i > 0; i--)
                {
                    _characterBoards[i].SetActive(false);

                    Instantiate(starParticlePrefab, _characterBoards[i].transform.position, Quaternion.identity);

                    Destroy(_characterBoards[i]);

                    _characterBoards.RemoveAt(i);
                }
            }

            var sequence = DOTween.Sequence();

            sequence.Append(_characterBoards[0].transform.DOLocalMove(new Vector3(5.2f, 0.5f, 0), 1.0f).SetEase(Ease.InOutCubic));

            // SetRelative adds 1.5 to the x and y scale; the z component is 0, so the z scale is
            // unchanged.
            sequence.Join(_characterBoards[0].transform.DOScale(new Vector3(1.5f, 1.5f), 1.0f).SetEase(Ease.InOutCubic).SetRelative());

            // FastBeyond360 makes the board spin through the full angles instead of taking the
            // shortest rotation.
            sequence.Join(_characterBoards[0].transform.DOLocalRotate(new Vector3(360f, 540f, 360f), 1.0f, RotateMode.FastBeyond360).SetEase(Ease.InOutCubic));

            sequence.Play().SetLink(_characterBoards[0]).OnComplete(() =>
            {
                SetDifficultySelect();
            });
        }

        /// <summary>
        /// Runs when the board's move finishes: it shows the label ring and the cancel button,
        /// switches to Difficulty and lets hovering turn the labels again.
        /// </summary>
        private void SetDifficultySelect()
        {
            decisionButton.interactable = true;

            cancelButton.gameObject.SetActive(true);
            cancelButton.interactable = true;

            targetPlane.SetActive(true);

            doRotationImage.gameObject.SetActive(true);

            operationInfoPanel.SetActive(true);

            for (var i = 0; i < _difficultyTexts.Count; i++)
            {
                _difficultyTexts[i].SetActive(true);
            }

            _mode = Mode.Difficulty;

            _isWaiting = false;
        }

        /// <summary>
        /// Destroys every label except the one in slot 0 but leaves all their entries in the list.
        /// That is why FullClear tests each entry before using it.
        /// </summary>
        private void BlinkDifficultySelect()
        {
            _isWaiting = true;

            cancelButton.interactable = false;

            if (_difficultyTexts.Count > 0)
            {
                for (var i = _difficultyTexts.Count - 1; i > 0; i--)
                {
                    _difficultyTexts[i].SetActive(false);

                    Instantiate(starParticlePrefab, _difficultyTexts[i].transform.position, Quaternion.identity);

                    Destroy(_difficultyTexts[i]);
                }
            }

            // 20 yoyo loops of 0.1 s make ten fade-out/fade-in pairs over 2 s, ending fully
            // visible. Only after that does Mode become Starting and do both buttons come back.
            _difficultyTexts[0].GetComponent<TextMeshPro>().DOFade(0f, 0.1f).SetEase(Ease.InOutCubic).SetLoops(20, LoopType.Yoyo).SetLink(_difficultyTexts[0]).OnComplete(() =>
            {
                _mode = Mode.Starting;

                cancelButton.interactable = true;

                decisionButton.interactable = true;

                // Swaps the operation hint to the one for the final confirmation.
                operationInfoTexts[0].gameObject.SetActive(false);

                operationInfoTexts[1].gameObject.SetActive(true);
            });
        }

        /// <summary>
        /// Destroys every remaining board and label with a star burst and empties all six lists, so
        /// a following Init starts from nothing. _isWaiting stays true here, and Init sets it back
        /// to false.
        /// </summary>
        private void FullClear()
        {
            _isWaiting = true;

            // Both buttons stay off while the lists are empty, until Init's turns or the scene load.
            decisionButton.interactable = false;

            cancelButton.interactable = false;

            if (_characterBoards.Count > 0)
            {
                for (var i = 0; i < _characterBoards.Count; i++)
                {
                    if (_characterBoards[i])
                    {
                        _characterBoards[i].SetActive(false);

                        Instantiate(starParticlePrefab, _characterBoards[i].transform.position, Quaternion.identity);

                        Destroy(_characterBoards[i]);
                    }
                }
            }

            if (_difficultyTexts.Count > 0)
            {
                for (var i = 0; i < _difficultyTexts.Count; i++)
                {
                    // A destroyed UnityEngine.Object tests false, so labels that
                    // BlinkDifficultySelect already destroyed are skipped.
                    if (_difficultyTexts[i])
                    {
                        _difficultyTexts[i].SetActive(false);

                        Instantiate(starParticlePrefab, _difficultyTexts[i].transform.position, Quaternion.identity);

                        Destroy(_difficultyTexts[i]);
                    }
                }

                _difficultyTexts.Clear();
            }

            _characterBoards.Clear();
            _characterBoardPaths.Clear();
            _characterBoardIndexs.Clear();
            _difficultyTexts.Clear();
            _difficultyTextPaths.Clear();
            _difficultyTextIndexs.Clear();
        }

        /// <summary>
        /// Hovering, not clicking, drives the rings. In each frame where the pointer is inside an
        /// active arrow image and the mode matches, OnEnterLRSendImage is called with that image's
        /// direction; in Difficulty mode doRotationImage always passes 1.
        /// </summary>
        private void Update()
        {
            if (!_isWaiting)
            {
                var pointer = Pointer.current;

                {
                    if (RectTransformUtility.RectangleContainsScreenPoint(lrSendImages[0].gameObject.GetComponent<RectTransform>(), pointer.position.ReadValue()))
                    {
                        if (lrSendImages[0].gameObject.activeSelf)
                        {
                            if (_mode == Mode.Character)
                            {
                                OnEnterLRSendImage(0);
                            }
                        }
                    }
                }

                {
                    if (RectTransformUtility.RectangleContainsScreenPoint(lrSendImages[1].gameObject.GetComponent<RectTransform>(), pointer.position.ReadValue()))
                    {
                        if (lrSendImages[1].gameObject.activeSelf)
                        {
                            if (_mode == Mode.Character)
                            {
                                OnEnterLRSendImage(1);
                            }
                        }
                    }
                }

                {
                    if (RectTransformUtility.RectangleContainsScreenPoint(doRotationImage.gameObject.GetComponent<RectTransform>(), pointer.position.ReadValue()))
                    {
                        if (doRotationImage.gameObject.activeSelf)
                        {
                            if (_mode == Mode.Difficulty)
                            {
                                OnEnterLRSendImage(1);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds frame time while the pointer hovers and turns the current ring one slot each time
        /// the total reaches scanInterval. With scanInterval 1.0, a steady hover turns the ring
        /// once per second. _scanTime is not cleared when the pointer leaves, so interrupted hovers
        /// add up.
        /// </summary>
        private void OnEnterLRSendImage(int direction)
        {
            // 現在の回転方向が異なっている場合
            if (direction != _currentScanDirection)
            {
                // This must run before the field changes, because it reads the old direction to
                // choose which way to shift the paths.
                ReverseRotateCharacterBoards();

                _currentScanDirection = direction;
            }

            _scanTime += Time.deltaTime;

            if (_scanTime >= scanInterval)
            {
                if (_mode == Mode.Character)
                {
                    RotateCharacterBoards();
                }
                else if (_mode == Mode.Difficulty)
                {
                    RotateDifficultyTexts();
                }

                _scanTime = 0.0f;
            }
        }

        /// <summary>
        /// Dispatches on the clicked button's GameObject name. Disabling the button and setting
        /// _isWaiting first stops repeat clicks and hover turns until the stage's animation or Init
        /// enables them again.
        /// </summary>
        public void OnButtonClicked(Button button)
        {
            button.interactable = false;

            _isWaiting = true;

            switch (button.name)
            {
                case "DecisionButton":
                {
                    if (_mode == Mode.Character)
                    {
                        try
                        {
                            // Only IOException is caught, and the stage moves on whether or not
                            // the save succeeded.
                            ES3.Save("PlayerName", datas.playerName, "Games.es3");
                        }
                        catch (System.IO.IOException e)
                        {
                            Debug.LogWarning(e.Message);
                        }

                        ChangeToDifficultySelect();
                    }
                    else if (_mode == Mode.Difficulty)
                    {
                        try
                        {
                            ES3.Save("DifficultyNo", (int)datas.difficulty, "Games.es3");
                        }
                        catch (System.IO.IOException e)
                        {
                            Debug.LogWarning(e.Message);
                        }

                        BlinkDifficultySelect();
                    }
                    else if (_mode == Mode.Starting)
                    {
                        // Clears the screen first. After a one-second delay that ignores time
                        // scale, the BGM fades out and GameScene loads through FadeManager when a
                        // GameObject with that name exists, and directly otherwise.
                        FullClear();

                        DOVirtual.DelayedCall(1.0f, () =>
                        {
                            if (AudioManager.BGMManager.Instance.IsPlaying())
                            {
                                AudioManager.BGMManager.Instance.FadeOut(1.0f);
                            }

                            if (GameObject.Find("FadeManager"))
                            {
                                FadeManager.Instance.LoadScene("GameScene", 1.0f);
                            }
                            else
                            {
                                SceneManager.LoadScene("GameScene");
                            }
                        }, true);
                    }

                    break;
                }

                case "CancelButton":
                {
                    // Cancel tears everything down in any stage. After one second it restores the
                    // arrow images hidden by ChangeToDifficultySelect and rebuilds through Init,
                    // which puts the last saved choices back in slot 0.
                    FullClear();

                    DOVirtual.DelayedCall(1.0f, () =>
                    {
                        foreach (var lrSendImage in lrSendImages)
                        {
                            lrSendImage.gameObject.SetActive(true);
                        }

                        targetArrowImage.gameObject.SetActive(true);

                        Init();
                    }, true);

                    break;
                }
            }
        }

        /// <summary>
        /// Does nothing if Start found no ShortcutManager. Otherwise the file is named after the
        /// active scene plus a yyyyMMdd_HHmmss local timestamp and stored in the folder
        /// dataDir/userName.
        /// </summary>
        public void OnScreenshoted()
        {
            if (_shortcutManager)
            {
                var formattedDateTime = DateTime.Now.ToString("yyyyMMdd_HHmmss");

                var fileName = SceneManager.GetActiveScene().name + "_" + formattedDateTime;

                var dataDir = datas.dataDir + "/" + datas.userName;

                _shortcutManager.TakeScreenshot(dataDir, fileName);
            }
        }

        private void OnDisable()
        {
            // DOTween.KillAll stops every active tween, including the delayed calls started in
            // this class.
            DOTween.KillAll();
        }
    }
}
