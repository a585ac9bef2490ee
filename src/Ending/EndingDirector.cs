/*
 * Runs the ending scene. Start shows only the chosen player model, sets the roll time from a BGM
 * clip and builds the staff-roll rows on a scrolling panel. Each frame, Update turns elapsed time
 * into a 0–1 progress and lerps the panel between a start and end Y measured from the first and
 * last rows. Before the roll ends it starts the boat's return, stops the sea scroll and turns the
 * friends toward the player. A change in screen height rebuilds the rows at the current progress.
 * Five seconds after the roll completes, or on skip, it loads ResultScene.
 */
using DG.Tweening;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Video;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using VRM;
using AudioManager;
using HelpSystem;
using System;

namespace Ending
{
    public class EndingDirector : MonoBehaviour
    {
        [Header("Assets")]
        [SerializeField] TMP_FontAsset[] tMP_FontAssets = default;
        [SerializeField] GameObject staffRollPanel = default;
        [SerializeField] GameObject staffTextPrefab = default;
        [SerializeField] Configs configs = default;
        [SerializeField] VideoPlayer videoPlayer = default;
        [SerializeField] SceneLoader sceneLoader = default;
        [SerializeField] GameObject players = default;
        [SerializeField] GameObject stractures = default;
        [SerializeField] BoatController boatController = default;
        [SerializeField] SeaWaterController seaWaterController = default;
        [SerializeField] Camera mainCamera = default;
        [SerializeField] GameObject friends = default;
        [SerializeField] Locales locales = default;
        [SerializeField] TextMeshProUGUI userNameText = default;
        /// <summary>
        /// Offset of the last row's center from the viewport center at the end of the roll; the
        /// default -40 stops it 40 units below center.
        /// </summary>
        [SerializeField] float endCenterYOffset = -40f;
        /// <summary>
        /// Added to the clip length to get the roll time; the default -4 makes the roll finish four
        /// seconds before the clip ends.
        /// </summary>
        [SerializeField] float adjustTiming = -4f;
        [Header("Start/End Tuning (UI units)")]
        [SerializeField] float startMarginBelow = 40f;   // 決定ボタンの下余白
        [Header("Parameter")]
        public Datas datas = new Datas();

        ShortcutManager _shortcutManager;   // Highlight焼き込みスクリーンショット用

        // BGM時間
        private float _rollTime;
        // スクロールが経過した時間
        private float _elapsedTime;

        // スクロールレベル用：高さ
        private int _lastHeight;
        /// <summary>
        /// Row data from the last InitUI call, kept so a screen-height change can rebuild the same
        /// rows.
        /// </summary>
        private List<Staff> _cachedStaffs;

        // スクロール用：パネル
        private RectTransform _panelRect;
        // スクロール用：範囲
        private RectTransform _viewportRect;
        // スクロール用：開始位置計算用
        private float _startY;
        // スクロール用：終了位置計算用
        private float _endY;     
        // スクロール用：終了判定用
        private bool _completed;
        // 魚の背景を動かす終了合図用
        private bool _isReturnToHome;
        // 帰ってきた船への視線
        private Transform _player;


        void Start()
        {
            // Hands this component's Datas instance to the scene loader.
            sceneLoader.datas = datas;
            _shortcutManager = FindAnyObjectByType<ShortcutManager>();
            locales.SetLocale((int)datas.locale);
            userNameText.text = datas.userName;

            stractures.SetActive(false);    // 帰ってきたときに見えると嫌なため、一旦非アクティブに

            // プレイヤー以外を非アクティブに
            if (players != null)
            {
                // Every child whose name differs from datas.playerName is hidden; a matching child
                // becomes _player, which is later the gaze target and the name used to pick the
                // player out of the friends.
                foreach (Transform t in players.transform.GetChildren())
                {
                    if (t.gameObject.name != datas.playerName)
                    {
                        t.gameObject.SetActive(false);
                    }
                    else
                    {
                        _player = t;
                    }
                }
            }

            _lastHeight = Screen.height;    // スクリーンの高さから再計算

            _panelRect = staffRollPanel.GetComponent<RectTransform>();
            _viewportRect = _panelRect.parent as RectTransform; // ※Viewportが別であることが前提

            // スクロール時間をセット
            AudioClip clip = Resources.Load<AudioClip>("BGM/kaze_no_uniform");
            // Example: a 200 s clip gives 200 + (-4) = 196 s of roll. With no clip the result is
            // -4, which makes progress 1 at once, so the roll completes on the first frame.
            _rollTime = clip != null ? clip.length : 0f;
            _rollTime += adjustTiming; // スタッフロールと音楽の誤差を修正
            Debug.Log(string.Format("BGM Play Time = {0}", _rollTime));

            videoPlayer.Play();
            _elapsedTime = 0f;
            _completed = false;

            List<Staff> staffs = StaffsDatabase.staffs;
            // Builds the rows from the static staff list and places the panel at the start of the
            // scroll.
            InitUI(staffs, 0f);
        }

        /// <summary>
        /// スタッフロールのUIを作り、指定した進捗位置にスクロールを置く
        /// </summary>
        /// <param name="staffs"></param>
        /// <param name="placeAtProgress"></param>
        private void InitUI(List<Staff> staffs, float placeAtProgress)
        {
            _cachedStaffs = staffs;

            // テキスト削除
            for (int i = _panelRect.childCount - 1; i >= 0; i--)
            {
                // Clears rows from an earlier build so a rebuild does not stack a second set.
                Destroy(_panelRect.GetChild(i).gameObject);
            }

            // インターバルの合計
            float sumIntervals = 0;
            foreach (var t in staffs) sumIntervals += t.interval;

            // The first entry's font size is read directly, so the list must hold at least one
            // entry.
            float fontSize = staffs[0].fontSize;
            float stride = fontSize + sumIntervals;

            // 行生成
            float prefixSum = 0f;
            foreach (Staff t in staffs)
            {
                prefixSum += t.interval;

                // 行インスタンス
                RectTransform row = Instantiate(staffTextPrefab, _panelRect).GetComponent<RectTransform>();
                TextMeshProUGUI tmpr = row.GetComponent<TextMeshProUGUI>();
                tmpr.text = t.name;
                tmpr.color = Color.white;
                if (ColorUtility.TryParseHtmlString(t.fontColor, out var parsed))
                {
                    tmpr.color = parsed;
                }
                tmpr.fontSize = t.fontSize;
                tmpr.font = tMP_FontAssets[t.fontNo];

                // 互いのインターバルを基準に、並べる
                float y = stride - fontSize - prefixSum;
                row.anchoredPosition = new Vector2(0f, y);
            }

            // The panel goes back to y 0 before measuring because the start and end positions are
            // computed as offsets from its current position.
            _panelRect.anchoredPosition = new Vector2(_panelRect.anchoredPosition.x, 0f);   // TOPへ移動

            // Layout is rebuilt so the new rows' rects and world positions are current before they
            // are measured.
            ForceUIUpdate();
            RecalculateStartEndFromFirstAndLast();
            SetPanelByProgress(placeAtProgress);
        }

        /// <summary>
        /// 部品作成後のUI初期化
        /// </summary>
        private void ForceUIUpdate()
        {
            Canvas.ForceUpdateCanvases();
            if (_panelRect != null) LayoutRebuilder.ForceRebuildLayoutImmediate(_panelRect);
            if (_viewportRect != null) LayoutRebuilder.ForceRebuildLayoutImmediate(_viewportRect);
            Canvas.ForceUpdateCanvases();
        }

        void Update()
        {
            _elapsedTime += Time.deltaTime;

            // ボート帰還モーション      
            if (_elapsedTime > _rollTime - boatController.GetReturnMotionTime() && !_isReturnToHome)
            {
                _isReturnToHome = true;
                stractures.SetActive(true);
                boatController.ReturnToHome();
                seaWaterController.StopMoving();
                // The camera pans to local x 30 over the same duration as the boat's return.
                mainCamera.transform.DOLocalMoveX(30f, boatController.GetReturnMotionTime());

                // 仲間の視線を帰ってくる船へ向ける
                if (friends != null)
                {
                    foreach (Transform t in friends.transform.GetChildren())
                    {
                        // Friends are matched to the player by GameObject name. The player's own
                        // copy is hidden, and every other friend has its VRM head look-at aimed at
                        // the returning player.
                        if (t.name == _player.name)
                        {
                            t.gameObject.SetActive(false);  // プレイヤーならば非アクティブ
                        }
                        else
                        {
                            t.GetComponent<VRMLookAtHead>().Target = _player;   // プレイヤー以外なら、戻る船に視線を送る
                        }
                    }
                }
            }

            // 視線
            if (_isReturnToHome && friends != null)
            {
                // Every frame after the return starts, each friend gets a fresh 0.1 s tween toward
                // the player's current position, so their bodies keep following the moving boat.
                foreach (Transform t in friends.transform.GetChildren())
                {
                    t.DOLookAt(_player.position, 0.1f);
                }
            }


            // スクロールレベルの途中再現
            if (Screen.height != _lastHeight)
            {
                _lastHeight = Screen.height;
                float progress = (_rollTime <= 0f) ? 1f : Mathf.Clamp01(_elapsedTime / _rollTime);
                InitUI(_cachedStaffs, progress);
                // The scroll update is skipped for this frame because InitUI has already placed
                // the panel.
                return;
            }

            ApplyScrollPosition();
        }


        /// <summary>
        /// スクロールレベル用
        /// </summary>
        private void RecalculateStartEndFromFirstAndLast()
        {
            // With no viewport or no rows there is nothing to measure, so start and end both equal
            // the current position and the panel stays still.
            if (_viewportRect == null || _panelRect.childCount == 0)
            {
                _startY = _panelRect.anchoredPosition.y;
                _endY = _startY;
                return;
            }

            RectTransform firstItem = _panelRect.GetChild(0) as RectTransform;
            RectTransform lastItem = _panelRect.GetChild(_panelRect.childCount - 1) as RectTransform;
            if (firstItem == null || lastItem == null)
            {
                _startY = _panelRect.anchoredPosition.y;
                _endY = _startY;
                return;
            }

            // Viewport-local Y is measured from its pivot. The bottom edge is at -pivot.y × height
            // and the center is at (0.5 - pivot.y) × height.
            float vh = _viewportRect.rect.height;
            float vBottom = -_viewportRect.pivot.y * vh;  // ビューポート下端
            float vCenter = (0.5f - _viewportRect.pivot.y) * vh;  // ビューポート中心

            // ビューポート座標での各アイテムの中心
            float yFirstCenter = GetItemCenterY_InViewport(firstItem);
            float yLastCenter = GetItemCenterY_InViewport(lastItem);

            // START: 先頭アイテムの中心が（ビューポート下端 - 余白）に来る位置
            float desiredFirstCenterStart = vBottom - startMarginBelow;

            // END : 末尾アイテムの中心が（ビューポート中心 + オフセット）に来る位置
            float desiredLastCenterEnd = vCenter + endCenterYOffset;

            // 現在のanchoredPosition
            float currentY = _panelRect.anchoredPosition.y;

            // Each delta is how far the panel must move to bring an item to its target. Example: a
            // 600-high viewport with pivot 0.5 has its bottom at -300 and its center at 0. With
            // the defaults, the first row's center targets -340 at the start and the last row's
            // center targets -40 at the end. If those rows sit at 100 and -500 with the panel at
            // 0, start is -440 and end is 460.
            float deltaStart = desiredFirstCenterStart - yFirstCenter;
            float deltaEnd = desiredLastCenterEnd - yLastCenter;

            _startY = currentY + deltaStart;
            _endY = currentY + deltaEnd;
        }

        /// <summary>
        /// スクロールレベル用
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        private float GetItemCenterY_InViewport(RectTransform item)
        {
            // rectの高さが取れない場合は、TextMeshProUGUIの高さを使う
            float itemH = GetReliableItemHeight(item);
            // Shifts from the pivot to the rect's vertical center in the item's local space, then
            // converts that point into viewport-local space.
            Vector3 pivotWorld = item.TransformPoint(new Vector3(0f, (0.5f - item.pivot.y) * itemH, 0f));
            return _viewportRect.InverseTransformPoint(pivotWorld).y;
        }

        /// <summary>
        /// スクロールレベル用
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        private float GetReliableItemHeight(RectTransform item)
        {
            // 生成直後はrectが更新されていないことがあるため、テキストから高さを取る
            float h = item.rect.height;
            // A height at or below 0.01 counts as not yet laid out.
            if (h > 0.01f) return h;

            if (item.TryGetComponent<TextMeshProUGUI>(out var tmp))
            {
                // The mesh is regenerated so preferredHeight reflects the text just assigned. A
                // result of 0 leaves the measured center at the pivot.
                tmp.ForceMeshUpdate();
                float ph = tmp.preferredHeight;
                if (ph > 0.01f) return ph;
            }
            return 0f; // フォールバック
        }

        /// <summary>
        /// スクロールレベル用
        /// </summary>
        /// <param name="t"></param>
        private void SetPanelByProgress(float t)
        {
            // Progress is clamped to 0–1, so the panel never moves past the start or end position.
            t = Mathf.Clamp01(t);
            float y = Mathf.Lerp(_startY, _endY, t);
            _panelRect.anchoredPosition = new Vector2(_panelRect.anchoredPosition.x, y);
        }

        /// <summary>
        /// スクロール用：スクロールレベル
        /// </summary>
        private void ApplyScrollPosition()
        {
            // Progress is elapsed time over roll time, as in the resize path, or 1 when the roll
            // time is not positive.
            float t = _rollTime <= 0f ? 1f : Mathf.Clamp01(_elapsedTime / _rollTime);
            SetPanelByProgress(t);

            if (!_completed && t >= 1f)
            {
                _completed = true;
                // Snaps exactly to the end position. The flag keeps the transition below from
                // being scheduled more than once.
                _panelRect.anchoredPosition = new Vector2(_panelRect.anchoredPosition.x, _endY);

                // スクロール終了後、結果画面へ遷移
                DOVirtual.DelayedCall(5f, () =>
                {
                    if (BGMManager.Instance.IsPlaying())
                    {
                        BGMManager.Instance.FadeOut(1f);
                    }

                    // フェード付き遷移
                    if (GameObject.Find("FadeManager") != null)
                    {
                        FadeManager.Instance.LoadScene("ResultScene");
                    }
                    else
                    {
                        SceneManager.LoadScene("ResultScene");
                    }
                }).SetLink(staffRollPanel);
            }
        }

        public void OnButtonClicked(Button button)
        {
            // Only the button named SkipButton reacts. It ends the scene the same way as a
            // completed roll, without the wait.
            if (button.name == "SkipButton")
            {
                if (BGMManager.Instance.IsPlaying())
                {
                    BGMManager.Instance.FadeOut(1f);
                }

                // フェード付き遷移
                if (GameObject.Find("FadeManager") != null)
                {
                    FadeManager.Instance.LoadScene("ResultScene");
                }
                else
                {
                    SceneManager.LoadScene("ResultScene");
                }
            }
        }

        public void OnScreenshoted()
        {
            if (_shortcutManager)
            {
                // The screenshot goes to dataDir/userName. Its file name is the active scene name,
                // an underscore and a local timestamp to the second. Nothing happens if Start
                // found no ShortcutManager.
                string currentTime = DateTime.Now.ToString("yyyyMMdd_HHmmss");
                string fileName = SceneManager.GetActiveScene().name + "_" + currentTime;
                string makedDir = datas.dataDir + "/" + datas.userName;
                _shortcutManager.TakeScreenshot(makedDir, fileName);
            }
        }



        private void OnDisable()
        {
            // Kills every active DOTween tween, not only this object's, including a pending
            // delayed scene change.
            DOTween.KillAll();
        }
    }
}
