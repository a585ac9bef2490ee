using UnityEngine;
using UnityEngine.SceneManagement;
namespace TobiiGazePointer
{
    public class SetMainCamToCanvas : MonoBehaviour
    {
        void Awake()
        {
            // シーンがロードされた時にコールバックを追加
            SceneManager.sceneLoaded += OnSceneLoaded;
        }

        void OnDestroy()
        {
            // Removes the callback once this object is destroyed.
            SceneManager.sceneLoaded -= OnSceneLoaded;
        }

        private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            // OnDestroy unsubscribes the handler; the Unity null check on this also skips a
            // destroyed object.
            if (this)
            {
                // Needs a Canvas on this object. Without a main camera, the previous camera is
                // kept.
                if (this.GetComponent<Canvas>() != null && Camera.main != null)
                {
                    this.GetComponent<Canvas>().worldCamera = Camera.main;
                }
            }
        }
    }
}
