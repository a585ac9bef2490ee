/*
 * On start, initialises the name input panel when isBooted is false, otherwise pushes the stored
 * userName into it, then sets isBooted; OnUserNameChanged only logs the name.
 */
using UnityEngine;

namespace NameInputManager {
    public class DemoDirector : MonoBehaviour {
        [Header("Assets")]
        [SerializeField] private NameInputManager nameInputManager;

        [Header("Parameter")]
        public string userName = "名無しさん";

        public bool isBooted;

        private void Start() {
            if (!isBooted)
                nameInputManager.Init();
            else
                nameInputManager.SetUserName(userName);

            isBooted = true;
        }

        public void OnUserNameChanged(string userName) {
            Debug.Log("UserName => " + userName);
        }
    }
}
