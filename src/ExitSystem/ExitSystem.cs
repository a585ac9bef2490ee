/*
 * Handles quitting the game. A key release or a click on StartButton either quits at once or opens
 * a confirmation dialog, depending on two flags. The dialog fades its cover panel in, then its
 * main panel, 0.5 s each, and only then pauses the game with time scale 0; YesButton quits and
 * NoButton reverses the fades. The shared _isLock flag makes every open, close or quit request
 * that arrives during a fade do nothing.
 */
using DG.Tweening;

using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using UnityEngine.Events;

namespace ExitSystem
{
    /// <summary>
    /// ゲーム終了に関する処理を行うクラス
    /// </summary>
    [RequireComponent(typeof(AudioSource))] // Require Componentの属性を使って必要なコンポーネントを自動で追加
    public class ExitSystem : MonoBehaviour
    {
        [Header("Assets")] // Inspectirで見やすくする
        [SerializeField] private GameObject coverPanel = default; // カバー用
        [SerializeField] private GameObject mainPanel = default; // ダイアログ本体
        /// <summary>
        /// Index 1 plays on opening and on quitting and index 0 on closing, so at least two clips
        /// are needed.
        /// </summary>
        [SerializeField] private AudioClip[] audioClips = default; // SE用変数

        [Header("Parameter")]
        public bool isButtonOpenDialog = true; // ゲーム終了ボタンをクリック時に、ダイアログを展開するか否か
        public bool isKeyEnable = true;
        /// <summary>
        /// When false, the key quits at once without showing the dialog.
        /// </summary>
        public bool isShortcutOpenDialog;
        public Key key;
        //////////////////////////////////////////////////////////////////////////////
        /// private
        // SE発生用
        private AudioSource _audioSource = null; 
        // 処理中のフラグ
        private bool _isLock = false; 


        // Start is called before the first frame update
        private void Start()
        {
            // Both panels need a CanvasGroup. Alpha is zeroed before deactivating so the first
            // fade-in starts from invisible.
            coverPanel.GetComponent<CanvasGroup>().alpha = 0;
            mainPanel.GetComponent<CanvasGroup>().alpha = 0;
            coverPanel.SetActive(false);
            mainPanel.SetActive(false);
            _audioSource = GetComponent<AudioSource>();
        }

        // Update is called once per frame
        void Update()
        {
            // Only the keyboard path is switched off here; button clicks still reach
            // OnButtonClicked.
            if(isKeyEnable == false)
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
                if(isShortcutOpenDialog)
                {
                    OpenDialog();
                }
                else
                {
                    Execute();
                }
            }
        }

        // ダイアログを開く
        private void OpenDialog()
        {
            // The activeSelf check ignores a second open request while the dialog is already
            // shown.
            if (_isLock == false && mainPanel.activeSelf == false)
            {
                _isLock = true;

                // DOTween tweens run on scaled time by default, so the game is unpaused before the
                // fades start, or they would not advance.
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
                        // The lock is released and the game paused only after both 0.5 s fades
                        // finish, about one second after the request.
                        _isLock = false;
                        //  ポーズをかける
                        Time.timeScale = 0;
                    });
                });
            }
        }

        // ダイアログを閉じる
        private void CloseDialog()
        {
            if (_isLock == false)
            {
                _isLock = true;

                // Unpaused first for the same reason as in OpenDialog: the fades run on scaled
                // time.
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
                        // The panels are deactivated only after both fades end. The sorting order
                        // lowered just above undoes the +1 from OpenDialog, so one open and close
                        // cycle leaves it where it started.
                        coverPanel.SetActive(false);

                        _isLock = false;
                    });
                });
            }
        }

        // 終了を実行
        private void Execute()
        {
            if (_isLock == false)
            {
                // The lock is never released here, so once quitting begins, later open, close or
                // quit calls are ignored.
                _isLock = true;

                Time.timeScale = 1;

                // SEを鳴らす
                _audioSource.PlayOneShot(audioClips[1]);

                // ゲーム終了
                Application.Quit();
            }
        }

        // Scene上のアクティヴ化されているボタンの挙動 ※Unity Event『OnButtonClicked』にて使用
        public void OnButtonClicked(Button button)
        {
            // Routing goes by the clicked button's GameObject name, so renaming a button in the
            // scene changes what it does; any other name does nothing.
            switch (button.name)
            {
                // ゲーム終了ボタンであれば
                // ゲーム終了ダイアログ表示
                case "StartButton":
                    if (isButtonOpenDialog == true)
                    {
                        OpenDialog();
                    }
                    else
                    {
                        Execute();
                    }
                    break;

                // ゲーム終了ボタン
                case "YesButton":
                    Execute();
                    break;

                // ダイアログ終了ボタン
                case "NoButton":
                    CloseDialog();
                    break;
            }
        }

        private void OnDisable() 
        {
            // Clearing the lock stops a component that was disabled mid-fade from refusing all
            // input when it is re-enabled.
            _isLock = false;
        }
    }
} // ExitSystem
