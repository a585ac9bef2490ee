using ScriptableEvent;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace NameInputManager {
    /// <summary>
    /// The name-entry panel: the field edits userName, DecisionButton commits it as oldName and
    /// raises the user-name-changed event.
    /// </summary>
    public class NameInputPanel : MonoBehaviour {
        [Header("Assets")]
        [SerializeField] private TMP_InputField nameInputField;

        [SerializeField] private GameEventWithString userNameChange;

        /// <summary>
        /// The name as being edited.
        /// </summary>
        public string userName { get; private set; } = "";

        /// <summary>
        /// The last committed name.
        /// </summary>
        public string oldName { get; private set; } = "";

        private void Awake() {
            nameInputField.onValueChanged.AddListener(text => SetUserName(text, false));
        }

        /// <summary>
        /// Empties the field and the committed name (first boot).
        /// </summary>
        public void Init() {
            SetUserName("", true);
        }

        /// <param name="name">表示する名前</param>
        /// <param name="isCommitted">true なら確定済みの名前（oldName）にもする</param>
        public void SetUserName(string name, bool isCommitted) {
            userName = name;
            if (isCommitted)
                oldName = name;

            if (nameInputField.text != name)
                nameInputField.text = name;
        }

        public void OnButtonClicked(Button button) {
            switch (button.name) {
                case "DecisionButton":
                    AudioManager.SEManager.Instance.Play("SE/Decision29");
                    oldName = userName;
                    userNameChange.Raise(userName);

                    break;
            }
        }
    }
}
