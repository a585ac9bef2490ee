/*
 * Offers a return action, triggered by a start button or a keyboard key, that either opens a
 * confirmation dialog or raises returnTo directly. The dialog fades in a cover and then a main
 * panel, and pauses the game with Time.timeScale = 0 once both are visible. Yes raises returnTo
 * and No fades both out again. Each action first sets timeScale back to 1 and holds _isLock while
 * it runs. On every scene load the panels are reset, and the start button is hidden only in scenes
 * listed in startButtonHideScenes.
 */
using System.Linq;
using DG.Tweening;
using ScriptableEvent;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace ReturnSystem {
    [RequireComponent(typeof(AudioSource))]
    public class ReturnSystem : MonoBehaviour {
        [Header("Assets")]
        [SerializeField] private GameObject coverPanel;

        [SerializeField] private GameObject mainPanel;

        [SerializeField] private AudioClip[] audioClips;

        [SerializeField] private GameEvent returnTo;

        [SerializeField] private GameObject startButton;

        [Header("Parameter")]
        public bool isButtonOpenDialog = true;

        public bool isKeyEnable = true;

        public bool isShortcutOpenDialog;

        public Key key;

        /// <summary>
        /// Matched against Scene.name by exact string comparison in OnSceneLoaded.
        /// </summary>
        public string[] startButtonHideScenes;

        private AudioSource _audioSource;

        /// <summary>
        /// Execute sets this and never clears it, so input stays blocked until Init runs on the
        /// next scene load or OnDisable resets it.
        /// </summary>
        private bool _isLock;

        /// <summary>
        /// Subscribed on each enable and removed in OnDisable, so every scene load resets the panels
        /// and the start button.
        /// </summary>
        private void OnEnable() {
            SceneManager.sceneLoaded += OnSceneLoaded;
        }

        private void Start() {
            _audioSource = GetComponent<AudioSource>();
            Init();
        }

        private void Init() {
            coverPanel.GetComponent<CanvasGroup>().alpha = 0.0f;
            mainPanel.GetComponent<CanvasGroup>().alpha = 0.0f;
            coverPanel.SetActive(false);
            mainPanel.SetActive(false);
            _isLock = false;
        }

        private void Update() {
            if (!isKeyEnable) return;

            // Keyboard.current is null when no keyboard is present, and input handling is skipped
            // in that case.
            var keyboard = Keyboard.current;
            if (keyboard == null) return;

            // Acts on key release rather than press. isShortcutOpenDialog chooses between the
            // dialog and a direct return, independently of isButtonOpenDialog.
            if (keyboard[key].wasReleasedThisFrame)
                if (isShortcutOpenDialog)
                    OpenDialog();
                else
                    Execute();
        }

        public void OpenDialog() {
            // The activeSelf check stops a second open while the dialog is already showing, even
            // after the lock has been released.
            if (!_isLock && !mainPanel.activeSelf) {
                _isLock = true;

                // DOTween tweens follow scaled time by default, so timeScale must be 1 first, or a
                // paused game would freeze the fade.
                Time.timeScale = 1.0f;
                _audioSource.PlayOneShot(audioClips[1]);

                GetComponentInChildren<Canvas>().sortingOrder += 1;

                coverPanel.SetActive(true);
                mainPanel.SetActive(true);
                coverPanel.GetComponent<CanvasGroup>()
                          .DOFade(1.0f, 0.5f)
                          .SetLink(coverPanel)
                          .OnComplete(() => {
                              mainPanel.GetComponent<CanvasGroup>()
                                       .DOFade(1.0f, 0.5f)
                                       .SetLink(mainPanel)
                                       .OnComplete(() => {
                                           _isLock = false;
                                           // The pause is applied only after both fades finish, so
                                           // it cannot stall them.
                                           Time.timeScale = 0.0f;
                                       });
                          });
            }
        }

        private void CloseDialog() {
            if (!_isLock) {
                _isLock = true;

                // Unpausing before the fade-out lets the closing tweens advance.
                Time.timeScale = 1.0f;
                _audioSource.PlayOneShot(audioClips[0]);


                mainPanel.GetComponent<CanvasGroup>()
                         .DOFade(0.0f, 0.5f)
                         .SetLink(mainPanel)
                         .OnComplete(() => {
                             coverPanel.GetComponent<CanvasGroup>()
                                       .DOFade(0.0f, 0.5f)
                                       .SetLink(coverPanel)
                                       .OnComplete(() => {
                                           // Undoes the increment from OpenDialog before both
                                           // panels are deactivated.
                                           GetComponentInChildren<Canvas>().sortingOrder -= 1;
                                           mainPanel.SetActive(false);
                                           coverPanel.SetActive(false);
                                           _isLock = false;
                                       });
                         });
            }
        }

        private void Execute() {
            if (!_isLock) {
                _isLock = true;

                Time.timeScale = 1.0f;
                _audioSource.PlayOneShot(audioClips[1]);

                // timeScale is left at 1 here, so the game is unpaused when the event listeners
                // run.
                returnTo.Raise();
            }
        }

        public void OnButtonClicked(Button button) {
            switch (button.name) {
                case "StartButton":
                    if (isButtonOpenDialog)
                        OpenDialog();
                    else
                        Execute();

                    break;

                case "YesButton":
                    Execute();

                    break;

                case "NoButton":
                    CloseDialog();

                    break;
            }
        }

        private void OnSceneLoaded(Scene scene, LoadSceneMode mode) {
            // Unity's bool conversion is false once the component has been destroyed, so a handler
            // still subscribed after destruction does nothing.
            if (this) {
                Init();
                if (startButtonHideScenes.Contains(scene.name))
                    startButton.SetActive(false);
                else
                    startButton.SetActive(true);
            }
        }

        private void OnDisable() {
            SceneManager.sceneLoaded -= OnSceneLoaded;
            // Clearing the lock here lets the component accept input again when it is re-enabled,
            // including after Execute has left the lock set.
            _isLock = false;
        }
    }
}
