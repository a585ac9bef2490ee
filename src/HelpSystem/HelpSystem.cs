/*
 * Shows a help dialog that a key release toggles, or that StartButton and CloseButton open and
 * close. Opening fades the cover panel and then the main panel, 0.5 s each, and then pauses the
 * game; closing reverses this. _isLock blocks requests during a fade, and _isOpend records which
 * way the next key press goes. A sceneLoaded hook, added in OnEnable and removed in OnDisable,
 * shows or hides the start button after each scene load according to a list of scene names.
 */
using System;
using System.Linq;

using DG.Tweening;

using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using UnityEngine.Events;

namespace HelpSystem
{
    /// <summary>
    /// ゲーム操作説明画面に関する処理を行うクラス
    /// </summary>
    [RequireComponent(typeof(AudioSource))] // Require Componentの属性を使って必要なコンポーネントを自動で追加
    public class HelpSystem : MonoBehaviour
    {
        [Header("Assets")] // Inspectirで見やすくする
        [SerializeField] private GameObject coverPanel = default; // カバー用
        [SerializeField] private GameObject mainPanel = default; // ダイアログ本体
        /// <summary>
        /// Index 1 plays on opening and index 0 on closing, so at least two clips are needed.
        /// </summary>
        [SerializeField] private AudioClip[] audioClips = default; // SE用変数
        [SerializeField] private GameObject startButton = default; // ダイアログ開始用ボタン

        [Header("Parameter")]
        public Key key;
        /// <summary>
        /// Matched by exact scene name with Linq Contains each time a scene loads. The start button
        /// is active only in listed scenes, so an empty list hides it in every scene.
        /// </summary>
        public string[] startButtonShowScenes = default; // 表示するシーンの名前

        //////////////////////////////////////////////////////////////////////////////
        /// public
        /// <summary>
        /// キーのロック
        /// </summary>
        public bool isKeyEnable = true;

        //////////////////////////////////////////////////////////////////////////////
        /// private
        // SE発生用
        private AudioSource _audioSource = null;
        // 処理中のフラグ
        private bool _isLock = false;
        // ダイアログを開いている様であると判定されるフラグ
        private bool _isOpend = false;


        // Initialization
        private void OnEnable() 
        {
            //////////////////////////////////////////////////////////////////////////////
            // シーンをロードするたびに参照するフック
            SceneManager.sceneLoaded += OnSceneLoaded;
        }

        // Startはデータの初期化処理を記述
        private void Start()
        {
            coverPanel.GetComponent<CanvasGroup>().alpha = 0;
            mainPanel.GetComponent<CanvasGroup>().alpha = 0;
            coverPanel.SetActive(false);
            mainPanel.SetActive(false);
            _audioSource = GetComponent<AudioSource>();
        }

        // Update is called once per frame
        void Update()
        {
            if (isKeyEnable == false)
            {
                return;
            }

            // キーボードの取得
            Keyboard keyboard = Keyboard.current;
            // もしキーボードが繋がっていないならば
            if (keyboard == null)
            {
                // 処理を抜ける
                return;
            }

            // キーが離されたかどうか
            if (keyboard[key].wasReleasedThisFrame)
            {
                // _isOpend changes only when a fade sequence finishes. A press during the
                // one-second fade-in still calls OpenDialog, which the lock ignores.
                if (_isOpend == false)
                {
                    OpenDialog();
                } 
                else
                {
                    CloseDialog();
                }
            }
        }

        /// <summary>
        /// ダイアログを開く
        /// </summary>
        private void OpenDialog()
        {
            if (_isLock == false)
            {
                _isLock = true;
                // Unpaused first, because the DOTween fades run on scaled time and would not
                // advance while paused.
                Time.timeScale = 1;

                // SEを鳴らす
                _audioSource.PlayOneShot(audioClips[1]);

                // 表示用にオーダーを変更
                GetComponentInChildren<Canvas>().sortingOrder += 1;

                // ダイアログを表示
                coverPanel.SetActive(true);
                mainPanel.SetActive(true);
                // DOTweenの利用
                coverPanel.GetComponent<CanvasGroup>().DOFade(1, 0.5f).SetLink(coverPanel).OnComplete(delegate ()
                {
                    // ダイアログを表示
                    mainPanel.GetComponent<CanvasGroup>().DOFade(1, 0.5f).SetLink(mainPanel).OnComplete(delegate ()
                    {
                        _isLock = false;
                        // The game stays paused while the help is shown, until CloseDialog
                        // restores time scale 1 before fading out.
                        _isOpend = true;
                        //  ポーズをかける
                        Time.timeScale = 0;
                    });
                });
            }
        }

        /// <summary>
        /// ダイアログを閉じる
        /// </summary>
        private void CloseDialog()
        {
            if (_isLock == false)
            {
                _isLock = true;
                Time.timeScale = 1;

                // SEを鳴らす
                _audioSource.PlayOneShot(audioClips[0]);

                // ダイアログを非表示
                // DOTweenの利用
                mainPanel.GetComponent<CanvasGroup>().DOFade(0, 0.5f).SetLink(mainPanel).OnComplete(delegate ()
                {
                    coverPanel.GetComponent<CanvasGroup>().DOFade(0, 0.5f).SetLink(coverPanel).OnComplete(delegate ()
                    {
                        // 表示用にオーダーを変更
                        GetComponentInChildren<Canvas>().sortingOrder -= 1;

                        // ダイアログを非表示
                        mainPanel.SetActive(false);
                        coverPanel.SetActive(false);

                        _isLock = false;
                        // Cleared together with the lock after both fades, so the next key press
                        // opens the dialog again.
                        _isOpend = false;
                    });
                });
            }
        }

        // Scene上のアクティヴ化されているボタンの挙動 ※Unity Event『OnButtonClicked』にて使用
        public void OnButtonClicked(Button button)
        {
            switch (button.name)
            {
                // ヘルプ開始ボタンであれば
                // ヘルプダイアログ表示
                case "StartButton":
                    // A click here only opens the dialog; closing is left to CloseButton or the
                    // key.
                    OpenDialog();
                    break;

                // ダイアログ終了ボタン
                // ダイアログを閉じる
                case "CloseButton":
                    CloseDialog();
                    break;
            }
        }

        // シーンをロードするたびに実行される処理
        private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            // 自身が破棄されていなければ
            if (this)
            {
                // シーン名が指定したシーンにあるか否か
                if (startButtonShowScenes.Contains(scene.name) == false)
                {
                    // シーンに当てはまらないならばボタンのゲームオブジェクトを非アクティブ化
                    startButton.SetActive(false);
                }
                else
                {
                    // シーンに当てはまるならばボタンのゲームオブジェクトをアクティブ化
                    startButton.SetActive(true);
                }
            }
        }

        // 無効化された時に呼ばれる処理
        private void OnDisable()
        {
            //////////////////////////////////////////////////////////////////////////////
            // シーンをロードするたびに参照するフックを削除する
            SceneManager.sceneLoaded -= OnSceneLoaded;
            // A killed fade never reaches its OnComplete, so the lock is cleared here and both
            // fades are killed. This keeps a late callback from pausing the game, and a stuck lock
            // from blocking input, after the component is disabled.
            _isLock = false;
            // Stops only this dialog's fades.
            coverPanel.GetComponent<CanvasGroup>().DOKill();
            mainPanel.GetComponent<CanvasGroup>().DOKill();
        }
    }
} // HelpSystem
