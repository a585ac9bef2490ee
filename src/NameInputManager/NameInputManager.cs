/*
 * Opens and closes a name-entry panel over a fading cover, raising the canvas sorting order by one
 * while it is open. The start button fades the cover in and then the panel. The close button fades
 * both out, but if userName differs from oldName it asks MessageManager for a confirmation and
 * stays open. OnAgreed writes oldName back through SetUserName and then invokes the close button's
 * onClick, which runs the same comparison again.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace NameInputManager {
    [RequireComponent(typeof(AudioSource))]
    public class NameInputManager : MonoBehaviour {
        [Header("Assets")]
        [SerializeField] private GameObject coverPanel;

        [SerializeField] private NameInputPanel nameInputPanel;

        [SerializeField] private AudioClip[] audioClips;

        [SerializeField] private MessageManager messageManager;

        [SerializeField] private Button closeButton;

        private AudioSource _audioSource;

        /// <summary>
        /// Both the cover and the panel start transparent and inactive so the fades in
        /// OnButtonClicked run from alpha 0.
        /// </summary>
        private void Start() {
            coverPanel.GetComponent<CanvasGroup>().alpha = 0.0f;
            coverPanel.SetActive(false);

            _audioSource = GetComponent<AudioSource>();

            nameInputPanel.gameObject.GetComponent<CanvasGroup>().alpha = 0.0f;
            nameInputPanel.gameObject.SetActive(false);
        }

        public void Init() {
            nameInputPanel.Init();
        }

        public void SetUserName(string userName) {
            nameInputPanel.SetUserName(userName, true);
        }

        public void OnAgreed() {
            nameInputPanel.SetUserName(nameInputPanel.oldName, true);
            closeButton.onClick.Invoke();
        }

        public void OnButtonClicked(Button button) {
            // The clicked button stays disabled until its last fade callback runs, which blocks
            // repeat clicks during an animation. The confirmation branch re-enables it
            // immediately.
            button.interactable = false;

            switch (button.name) {
                case "StartButton":
                    _audioSource.PlayOneShot(audioClips[1]);

                    // This increment is undone only when a close finishes, so every open must end
                    // in a full close to restore the original order.
                    GetComponentInChildren<Canvas>().sortingOrder += 1;

                    coverPanel.SetActive(true);
                    nameInputPanel.gameObject.SetActive(true);
                    coverPanel.GetComponent<CanvasGroup>()
                              .DOFade(1.0f, 0.5f)
                              .SetLink(coverPanel)
                              .OnComplete(() => {
                                  nameInputPanel.gameObject.GetComponent<CanvasGroup>()
                                                .DOFade(1.0f, 0.5f)
                                                .SetLink(nameInputPanel.gameObject)
                                                .OnComplete(() => { button.interactable = true; });
                              });

                    break;

                case "CloseButton":
                    _audioSource.PlayOneShot(audioClips[0]);

                    // When the name has changed, MessageManager takes over and nothing fades; the
                    // panel stays open behind the message.
                    if (nameInputPanel.userName != nameInputPanel.oldName) {
                        messageManager.SetMessageText("名前が変更されています。\n変更を破棄しますか？");
                        messageManager.Appearance(1);
                        button.interactable = true;
                    } else {
                        nameInputPanel.gameObject.GetComponent<CanvasGroup>()
                                      .DOFade(0.0f, 0.5f)
                                      .SetLink(nameInputPanel.gameObject)
                                      .OnComplete(() => {
                                          coverPanel.GetComponent<CanvasGroup>()
                                                    .DOFade(0.0f, 0.5f)
                                                    .SetLink(coverPanel)
                                                    .OnComplete(() => {
                                                        // Undoes the increment made when the start button
                                                        // opened the panel.
                                                        GetComponentInChildren<Canvas>().sortingOrder -= 1;

                                                        nameInputPanel.gameObject.SetActive(false);
                                                        coverPanel.SetActive(false);
                                                        button.interactable = true;
                                                    });
                                      });
                    }

                    break;
            }
        }
    }
}
