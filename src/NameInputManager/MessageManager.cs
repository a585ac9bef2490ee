/*
 * Shows a modal message that slides down from above the screen over a fading cover, and slides out
 * below it when a button is pressed. Appearance fades the cover in and then moves the panel to
 * mid-screen. CloseMessagePanel plays a sound, raises agree if Yes was chosen, slides the panel
 * down, fades the cover out, and calls Init to park the panel above the screen again. _isLock is
 * set from the start of each animation until its last callback, so calls made during an animation
 * do nothing.
 */
using DG.Tweening;
using ScriptableEvent;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace NameInputManager {
    [RequireComponent(typeof(AudioSource))]
    public class MessageManager : MonoBehaviour {
        [Header("Assets")]
        [SerializeField] private GameObject coverPanel;

        [SerializeField] private GameObject messagePanel;

        [SerializeField] private AudioClip[] audioClips;

        [SerializeField] private TextMeshProUGUI messageText;

        [SerializeField] private GameObject[] typePanels;

        [SerializeField] private GameEvent agree;

        private AudioSource _audioSource;

        private bool _isLock;

        /// <summary>
        /// Written by OnButtonClicked just before CloseMessagePanel reads it, so only the button
        /// that starts a close decides whether agree is raised.
        /// </summary>
        private bool _isAgreed;

        private void Start() {
            _audioSource = GetComponent<AudioSource>();

            // The cover starts transparent and inactive so the first Appearance fade runs from
            // alpha 0.
            coverPanel.GetComponent<CanvasGroup>().alpha = 0.0f;
            coverPanel.SetActive(false);

            Init();
        }

        private void Init() {
            float refY = transform.parent.GetComponent<CanvasScaler>().referenceResolution.y;
            // Converts half the panel height from reference units to pixels and adds it to the
            // screen height, so the panel centre sits above the top edge; for example, a screen
            // 1080 high with refY 1080 and height 400 gives 1080 * (1 + 200 / 1080) = 1280.
            float y = Screen.height * (1.0f + messagePanel.GetComponent<RectTransform>().sizeDelta.y * 0.5f / refY);

            messagePanel.transform.position
                = new Vector3(messagePanel.transform.position.x, y, messagePanel.transform.position.z);
        }

        public void Appearance(int messageType) {
            if (!_isLock) {
                _isLock = true;

                coverPanel.SetActive(true);
                messagePanel.SetActive(true);

                // Any type other than 0 selects the second panel, so typePanels needs at least two
                // entries.
                if (messageType == 0) {
                    typePanels[0].SetActive(true);
                    typePanels[1].SetActive(false);
                } else {
                    typePanels[0].SetActive(false);
                    typePanels[1].SetActive(true);
                }

                coverPanel.GetComponent<CanvasGroup>()
                          .DOFade(1.0f, 0.5f)
                          .SetLink(coverPanel)
                          .OnComplete(() => {
                              messagePanel.transform.DOMoveY(Screen.height * 0.5f, 0.5f)
                                          .SetEase(Ease.InOutCubic)
                                          .SetLink(messagePanel)
                                          .OnComplete(() => { _isLock = false; });
                          });
            }
        }

        private void CloseMessagePanel(AudioClip audioClip) {
            if (!_isLock) {
                _audioSource.PlayOneShot(audioClip);
                _isLock = true;

                // Raised before the exit tween starts, so listeners run while the panel is still
                // on screen.
                if (_isAgreed)
                    agree.Raise();

                // Exit target is half the panel height below zero, scaled like Init's, e.g. a height
                // of 400 with the screen at refY gives -200, leaving the panel just below the bottom edge.
                var y = -1.0f * Screen.height * messagePanel.GetComponent<RectTransform>().sizeDelta.y * 0.5f / transform.parent.GetComponent<CanvasScaler>().referenceResolution.y;
                messagePanel.transform.DOMoveY(y, 0.5f)
                            .SetEase(Ease.InOutCubic)
                            .SetLink(coverPanel)
                            .OnComplete(() => {
                                coverPanel.GetComponent<CanvasGroup>()
                                          .DOFade(0.0f, 0.5f)
                                          .SetLink(coverPanel)
                                          .OnComplete(() => {
                                              // Resets the panel to its parked position above the
                                              // screen, so the next Appearance slides in from the
                                              // top again.
                                              Init();
                                              _isLock = false;
                                              coverPanel.SetActive(false);
                                          });
                            });
            }
        }

        /// <summary>
        /// Dispatches on the button's GameObject name, and any other name does nothing. OK and Yes
        /// play clip 1 and No plays clip 0, so audioClips needs two entries.
        /// </summary>
        public void OnButtonClicked(Button button) {
            switch (button.name) {
                case "OKButton":
                    _isAgreed = false;
                    CloseMessagePanel(audioClips[1]);

                    break;

                case "YesButton":
                    _isAgreed = true;
                    CloseMessagePanel(audioClips[1]);

                    break;

                case "NoButton":
                    _isAgreed = false;
                    CloseMessagePanel(audioClips[0]);

                    break;
            }
        }

        public void SetMessageText(string message) {
            messageText.text = message;
        }
    }
}
