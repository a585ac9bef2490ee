/*
 * Logs a fixed message when OnReturnTo is invoked and does nothing else.
 */
using UnityEngine;

namespace ReturnSystem
{
    public class DemoDirector : MonoBehaviour
    {
        public void OnReturnTo()
        {
            Debug.Log("シーンのリターン処理を書いてください。");
        }
    }
}
