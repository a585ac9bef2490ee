/*
 * Runs a modal message dialog that slides in from above the screen and slides out below it.
 * Appearance picks the panel variant, fades in the cover and moves the message to screen centre,
 * then re-enables the opener's button. OnButtonClicked records whether Yes was chosen and plays a
 * sound. CloseMessagePanel then raises the agree event with the agreeType remembered from
 * Appearance, animates out and re-parks the panel through Init. _isAgreed and _agreeType carry the
 * choice between these steps, so Appearance must run before a dialog button is clicked.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace SettingManager
{
    /// <summary>
    /// メッセージのダイアログを管理する
    /// </summary>
    [RequireComponent(typeof(AudioSource))]
    public class MessageManager : MonoBehaviour
    {
        [Header("Assets")]
        [SerializeField] private GameObject coverPanel;
        [SerializeField] private GameObject messagePanel;
        [SerializeField] private AudioClip[] audioClips;
        [SerializeField] private TextMeshProUGUI messageText;
        [SerializeField] private GameObject[] typePanels;
        /// <summary>
        /// Receives _agreeType only when the dialog closes through YesButton.
        /// </summary>
        [SerializeField] private ScriptableEvent.GameEventWithInt agree;

        private AudioSource _audioSource;
        private bool _isAgreed;
        /// <summary>
        /// Set by Appearance and read only when the dialog closes, so it identifies which request
        /// the answer belongs to.
        /// </summary>
        private int _agreeType;

        private void Start()
        {
            _audioSource = GetComponent<AudioSource>();
            
            // Starting at alpha 0 makes the first DOFade to 1 in Appearance visibly fade in.
            coverPanel.GetComponent<CanvasGroup>().alpha = 0;
            coverPanel.SetActive(false);
            
            Init();
        }

        /// <summary>
        /// ダイアログボックスを画面の上に配置する
        /// </summary>
        private void Init()
        {
            float referenceResolutionY = transform.parent.GetComponent<CanvasScaler>().referenceResolution.y;
            float currentScreenHeight = Screen.height;
            float messagePanelHeight = messagePanel.GetComponent<RectTransform>().sizeDelta.y;
            // Places the panel centre half its scaled height above the top edge. For example,
            // screen height 1080, panel height 400 and reference height 1080 give 1080 * (1 + 200
            // / 1080) = 1280.
            float y = currentScreenHeight * (1 + messagePanelHeight * 0.5f / referenceResolutionY);
            messagePanel.transform.position 
                = new Vector3(messagePanel.transform.position.x, y, messagePanel.transform.position.z);
        }

        /// <summary>
        /// メッセージボックスによる認識確認
        /// </summary>
        /// <param name="messageType">0：AgreeModal, 1：YesNoModal</param>
        public void Appearance(int messageType, Button button, int agreeType)
        {
            coverPanel.SetActive(true);
            messagePanel.SetActive(true);
            _agreeType = agreeType;
            
            // Only 0 selects typePanels[0]. Every other value, not just 1, selects typePanels[1].
            switch (messageType)
            {
                case 0:
                    typePanels[0].SetActive(true);
                    typePanels[1].SetActive(false);
                    break;
                default:
                    typePanels[0].SetActive(false);
                    typePanels[1].SetActive(true);
                    break;
            }

            // The cover fade and the slide to screen centre run one after the other. The opener
            // button is re-enabled only once the slide completes. SetLink ties each tween to the
            // given GameObject's lifetime.
            coverPanel.GetComponent<CanvasGroup>().DOFade(1, 0.5f).SetLink(coverPanel).OnComplete(() =>
            {
                messagePanel.transform.DOMoveY(Screen.height * 0.5f, 0.5f).SetEase(Ease.InOutCubic).SetLink(messagePanel).OnComplete(() =>
                {
                    button.interactable = true;
                });
            });
        }

        private void CloseMessagePanel(Button button)
        {
            // Only YesButton sets _isAgreed, so OKButton and NoButton close the dialog without
            // raising the event.
            if (_isAgreed)
            {
                agree.Raise(_agreeType);
            }

            float messagePanelHeight = messagePanel.GetComponent<RectTransform>().sizeDelta.y;
            // Moves the panel centre half its height below the bottom edge, scaled like Init's, e.g.
            // height 400 with the screen at the reference height gives -200.
            float y = -1 * Screen.height * messagePanelHeight * 0.5f / transform.parent.GetComponent<CanvasScaler>().referenceResolution.y;
        
            messagePanel.transform.DOMoveY(y, 0.5f)
                .SetEase(Ease.InOutCubic).SetLink(coverPanel).OnComplete(() =>
                {
                    coverPanel.GetComponent<CanvasGroup>().DOFade(0, 0.5f).SetLink(coverPanel).OnComplete(() =>
                    {
                        // Re-parks the panel above the screen with the current Screen.height, so
                        // the next Appearance slides in from the top again. The clicked dialog
                        // button is re-enabled only after both animations end.
                        Init();
                        button.interactable = true;
                        coverPanel.SetActive(false);
                    });
                });
        }
        /// <summary>
        /// Buttonのイベントに登録する
        /// </summary>
        /// <param name="button">何のボタンか</param>
        public void OnButtonClicked(Button button)
        {
            // Disabling first blocks repeat clicks while the close animation runs. A button whose
            // name matches no case stays disabled and the dialog stays open.
            button.interactable = false;
            switch (button.name)
            {
                case "OKButton":
                    _isAgreed = false;
                    // audioClips needs at least two entries. Index 0 plays for NoButton, and index
                    // 1 plays for OKButton and YesButton.
                    _audioSource.PlayOneShot(audioClips[1]);
                    CloseMessagePanel(button);
                    break;
                
                case "NoButton":
                    _isAgreed = false;
                    _audioSource.PlayOneShot(audioClips[0]);
                    CloseMessagePanel(button);
                    break;
                
                case "YesButton":
                    _isAgreed = true;
                    _audioSource.PlayOneShot(audioClips[1]);
                    CloseMessagePanel(button);
                    break;
            }
        }

        /// <summary>
        /// メッセージを書き換える
        /// </summary>
        /// <param name="message">内容</param>
        public void SetMessageText(string message)
        {
            messageText.text = message;
        }
    }
}
