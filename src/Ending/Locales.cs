/*
 * Shows the user-name label in the chosen language by index into userNameLabelTexts; an index
 * outside the array throws.
 */
using TMPro;
using UnityEngine;

namespace Ending
{
    public class Locales : MonoBehaviour
    {
        [Header("Assets")]
        [SerializeField] TextMeshProUGUI userNameLabelText = default;
        [Header("Parameter")]
        public string[] userNameLabelTexts = new string[] { "名\r\n前", "Na\r\nme" };

        public void SetLocale(int localeNo)
        {
            userNameLabelText.text = userNameLabelTexts[localeNo];
        }
    }
}
