/*
 * Turns the two reset buttons into confirmation dialogs through MessageManager and acts on the
 * answer. SettingsInitButton asks with agreeType 0 and GamesInitButton asks with agreeType 1.
 * OnAgreed receives that number back when the user confirms and deletes the matching save file.
 * The clicked button is disabled here and re-enabled by MessageManager once the dialog has slid
 * in.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SettingManager
{
    [RequireComponent(typeof(AudioSource))]
    public class OtherMenu : MonoBehaviour
    {
        [Header("Assets")]
        [SerializeField] private MessageManager messageManager;
        [SerializeField] private AudioClip clip;

        private AudioSource _audioSource;

        private void Start()
        {
            _audioSource = GetComponent<AudioSource>();
        }

        /// <summary>
        /// Buttonのイベントに登録する
        /// </summary>
        /// <param name="button">何のボタンか</param>
        public void OnButtonClicked(Button button)
        {
            button.interactable = false;
            _audioSource.PlayOneShot(clip);

            switch (button.name)
            {
                case "SettingsInitButton":
                    messageManager.SetMessageText("全ての設定を初期化し\nデフォルトに戻します。\n成績は元のままです。\nよろしいですか？");
                    // messageType 1 shows the second panel variant. agreeType 0 comes back to
                    // OnAgreed if the user picks Yes.
                    messageManager.Appearance(1, button, 0);
                    break;
                
                case "GamesInitButton":
                    button.interactable = false;
                    messageManager.SetMessageText("全てのゲーム情報を消去します。\n成績やキャラ設定が含まれます。\nランキング情報は消えません。\nよろしいですか？");
                    messageManager.Appearance(1, button, 1);
                    break;
            }
        }

        /// <summary>
        /// MessageManagerに登録する
        /// </summary>
        /// <param name="agreeType">どのMessageなのか</param>
        public void OnAgreed(int agreeType)
        {
            // Only the file is removed. Components that already loaded values keep them until they
            // load again, and any other agreeType is ignored.
            switch (agreeType)
            {
                case 0:
                    // Deletion is skipped when the file does not exist, so confirming twice is
                    // harmless.
                    if (ES3.FileExists("Settings.es3"))
                    {
                        ES3.DeleteFile("Settings.es3");        
                    }
                    break;
                case 1:
                    if (ES3.FileExists("Games.es3"))
                    {
                        ES3.DeleteFile("Games.es3");
                    }
                    break;
            }
        }
    }
}
