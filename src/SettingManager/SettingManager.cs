/*
 * Opens and closes the settings window with two chained fades. Start hides both panels at alpha 0.
 * StartButton plays clips[1], raises the child Canvas sorting order by one and fades the cover in,
 * then the tab panel. CloseButton plays clips[0], fades them out in reverse order, lowers the
 * sorting order and deactivates both panels. Each open must be paired with a close to keep the
 * sorting order balanced.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace SettingManager
{
    /// <summary>
    /// メニューウィンドウ管理用スクリプト
    /// </summary>
    [RequireComponent(typeof(AudioSource))]
    public class SettingManager : MonoBehaviour
    {
        [Header("Assets")]
        [SerializeField] private GameObject coverPanel;
        [SerializeField] private GameObject tabPanel;
        [SerializeField] private AudioClip[] clips;
        
        [Header("Parameter")]
        public bool isOpen;
        
        private AudioSource _audioSource;
        
        private void Start()
        {
            _audioSource = GetComponent<AudioSource>();
            coverPanel.GetComponent<CanvasGroup>().alpha = 0;
            tabPanel.GetComponent<CanvasGroup>().alpha = 0;
            coverPanel.SetActive(false);
            tabPanel.SetActive(false);
        }
        
        /// <summary>
        /// 設定する
        /// </summary>
        private void OpenDialog(Button button)
        {
            _audioSource.PlayOneShot(clips[1]);
            // GetComponentInChildren also checks this GameObject itself. The +1 here is undone by
            // the -1 in CloseDialog.
            GetComponentInChildren<Canvas>().sortingOrder += 1;
            coverPanel.SetActive(true);
            tabPanel.SetActive(true);
            coverPanel.GetComponent<CanvasGroup>().DOFade(1, 0.5f).SetLink(coverPanel).OnComplete(() =>
            {
                tabPanel.GetComponent<CanvasGroup>().DOFade(1, 0.5f).SetLink(tabPanel);
                // The button becomes clickable again once the cover fade ends, while the tab panel
                // is still fading in.
                button.interactable = true;
            });
        }
        
        /// <summary>
        /// 決定して閉じる
        /// </summary>
        private void CloseDialog(Button button)
        {
            _audioSource.PlayOneShot(clips[0]);
            tabPanel.GetComponent<CanvasGroup>().DOFade(0, 0.5f).SetLink(tabPanel).OnComplete(() =>
            {
                coverPanel.GetComponent<CanvasGroup>().DOFade(0, 0.5f).SetLink(coverPanel).OnComplete(() =>
                {
                    GetComponentInChildren<Canvas>().sortingOrder -= 1;
                    // Here the button is re-enabled only after both fades have finished.
                    button.interactable = true;
                    tabPanel.SetActive(false);
                    coverPanel.SetActive(false);
                });
            });
        }
        
        /// <summary>
        /// ボタンのイベントに登録
        /// </summary>
        /// <param name="button">何のボタンか</param>
        public void OnButtonClicked(Button button)
        {
            // A button with any other name stays disabled.
            button.interactable = false;
            switch (button.name)
            {
                case "StartButton":
                    OpenDialog(button);
                    // isOpen changes at click time, before the fade animations finish.
                    isOpen = true;
                    break;
                case "CloseButton":
                    CloseDialog(button);
                    isOpen = false;
                    break;
            }
        }
    }
}
