/*
 * Builds a screenshot file name from the active scene name, a stage number fixed at 1 and the
 * local time, then passes it with a fixed relative directory to ShortcutManager.TakeScreenshot.
 * OnScreenshoted is public and parameterless, so it can serve as the listener for the screenshot
 * event that ShortcutManager raises.
 */
using System;

using UnityEngine;
using UnityEngine.SceneManagement;

namespace HelpSystem
{
    /// <summary>
    /// テスト用のイベントマネージャクラス
    /// </summary>
    public class DemoDirector : MonoBehaviour
    {
        /// <summary>
        /// Must be assigned in the Inspector, since OnScreenshoted writes the file through it.
        /// </summary>
        [Header("Assets")]
        [SerializeField]
        private ShortcutManager shortcutManager = default;


        //////////////////////////////////////////////////////////////////////////////
        /// method

        /// <summary>
        /// スクリーンショットを撮る
        /// </summary>
        public void OnScreenshoted()
        {
            //////////////////////////////////////////////////////////////////////////////
            // ファイル名を作る
            string date = DateTime.Now.ToString("yyyyMMdd_HHmmss");
            int stageNum = 1;
            // The name joins the scene name, "_stage1_" and the yyyyMMdd_HHmmss timestamp. Two
            // shots taken within the same second of the same scene therefore get the same name.
            string fileName = string.Format("{0}_stage{1}_{2}", SceneManager.GetActiveScene().name, stageNum, date);

            //////////////////////////////////////////////////////////////////////////////
            // 保存先のポイントと、スクリーンショットのファイル名を指定し、イベントを起動
            shortcutManager.TakeScreenshot("YOUR_DATA/jalvetor", fileName);
        }
    }
} // HelpSystem
