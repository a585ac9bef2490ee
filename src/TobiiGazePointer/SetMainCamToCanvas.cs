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

        private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            // The handler stays subscribed after this object is destroyed, so the Unity null check
            // on this skips that case.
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
