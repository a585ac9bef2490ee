/*
 * Starts the countdown on the first frame and logs a line in OnCountDownEnded, a public
 * parameterless method that can be bound as a response to the event the countdown raises when it
 * ends.
 */
using DG.Tweening;

using UnityEngine;
using UnityEngine.InputSystem;

namespace DOCountDown
{
    /// <summary>
    /// テスト用のイベントマネージャクラス
    /// </summary>
    public class DemoDirector : MonoBehaviour
    {
        [Header("Assets")]
        [SerializeField] private DOCountDown doCountDown = default; // カウントダウンするアセット

        private void Start()
        {
            doCountDown.StartCountDown(); // カウントダウン開始
        }

        //////////////////////////////////////////////////////////////////////////////
        /// Public 
        public void OnCountDownEnded()
        {
            Debug.Log("Game Start!");
        }
    }
} // DOCountDown
