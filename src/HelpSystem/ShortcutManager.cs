/*
 * Watches three keys on release. The screenshot key plays a sound and raises a GameEvent; writing
 * the file is left to TakeScreenshot, which listeners call with a directory and file name. The
 * trail key toggles the mouse-trail GameObject and the cursor key toggles Cursor.visible. Each
 * toggle plays a clip chosen by its new state.
 */
using System.IO;

using DG.Tweening;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.InputSystem;

using ScriptableEvent;

namespace HelpSystem
{
    /// <summary>
    /// ショートカットキーを登録するクラス
    /// </summary>
    [RequireComponent(typeof(AudioSource))] // Require Componentの属性を使って必要なコンポーネントを自動で追加
    public class ShortcutManager : MonoBehaviour
    {
        /// <summary>
        /// audioClips needs two entries: Convert.ToInt32 maps true to 1 and false to 0, so index 1
        /// plays when a toggle turns on and index 0 when it turns off.
        /// </summary>
        [Header("Assets")] // Inspectirで見やすくする
        [SerializeField] private AudioClip[] audioClips = default; // SE用の変数
        [SerializeField] private AudioClip shotAudioClip = default; // スクリーンショットのSE
        /// <summary>
        /// Raising this captures nothing by itself; the image is written only if a listener calls
        /// TakeScreenshot.
        /// </summary>
        [SerializeField] private GameEvent screenshot = default; // イベントマネージャ
        [SerializeField] private GameObject mouseLineDrawer = default; // マウスの軌跡表示用のオブジェクト

        [Header("Parameter")]
        public Key printScreenKey; // スクリーンショットキー
        public Key gazeLineKey; // 視線線表示キー
        public Key corsorChangeKey; // カーソル表示変更キー
        // 変数として登録し、インスペクターに表示する
        public bool isKeyEnable = true; // 各種キーを操作するか否か
        /// <summary>
        /// Start does not apply this value, so Cursor.visible changes only on the first press,
        /// which flips the flag from true to false and hides the cursor.
        /// </summary>
        public bool isCursorVisible = true; // カーソルを表示するか否か


        //////////////////////////////////////////////////////////////////////////////
        /// private
        private AudioSource _audioSource = null; // SE発生用
        /// <summary>
        /// Starts false to match the trail object that Start deactivates.
        /// </summary>
        private bool _isMouseLineDraw = false; // マウスの軌跡を表示するか否か

        private void Start()
        {
            _audioSource = GetComponent<AudioSource>();
            // ゲーム開始時点でマウスの軌跡を表示されていないので、
            mouseLineDrawer.SetActive(false);// 線描画オブジェクトを非アクティブ化
        }

        /// <summary>
        /// The three keys are checked separately, so keys released in the same frame all take
        /// effect.
        /// </summary>
        void Update()
        {
            if (isKeyEnable == false)
            {
                return;
            }

            // キーボードの取得
            Keyboard keyboard = Keyboard.current;
            // もしキーボードが繋がっていないならば、
            if (keyboard == null)
            {
                // 処理を抜ける
                return;
            }

            //////////////////////////////////////////////////////////////////////////////
            // スクリーンショットを処理
            // キーが離されたならば
            if (keyboard[printScreenKey].wasReleasedThisFrame)
            {
                OnScreenshoted();
            }

            //////////////////////////////////////////////////////////////////////////////
            // マウスの軌跡を処理
            if (keyboard[gazeLineKey].wasReleasedThisFrame)
            {
                // マウスの軌跡を表示を切り替える
                _isMouseLineDraw = !_isMouseLineDraw;
                // キーが押された処理を適応させる
                OnMouseLineDrawered(_isMouseLineDraw);
            }

            //////////////////////////////////////////////////////////////////////////////
            // カーソル表示の処理
            if(keyboard[corsorChangeKey].wasReleasedThisFrame)
            {
                // カーソルの表示を切り替える
                isCursorVisible = !isCursorVisible;
                // キーが押された処理を適応させる
                OnCursorVisibleChanged(isCursorVisible);
            }
        }

        /// <summary>
        /// スクリーンショットを撮影
        /// </summary>
        private void OnScreenshoted()
        {
            // SEを鳴らす
            _audioSource.PlayOneShot(shotAudioClip);
            // スクリーンショットを撮る
            screenshot.Raise();
        }

        /// <summary>
        /// マウスの軌跡を設定する
        /// </summary>
        /// <param name="value"></param>
        private void OnMouseLineDrawered(bool value)
        {
            // SEを鳴らす
            _audioSource.PlayOneShot(audioClips[System.Convert.ToInt32(value)]);
            // マウスの軌跡を表示設定
            mouseLineDrawer.SetActive(value);
        }

        /// <summary>
        /// カーソルの表示を切り替える
        /// </summary>
        /// <param name="value"></param>
        private void OnCursorVisibleChanged(bool value)
        {
            // SEを鳴らす
            _audioSource.PlayOneShot(audioClips[System.Convert.ToInt32(value)]);
            // カーソルの表示変更
            Cursor.visible = value;
        }

        /// <summary>
        /// スクリーンショット撮影
        /// </summary>
        /// <param name="dirName"></param>
        /// <param name="fileName"></param>
        public void TakeScreenshot(string dirName, string fileName)
        {
            // 指定したパスにディレクトリがあるかどうか
            string path = string.Format("{0}/../{1}", Application.dataPath, dirName + "/Screenshots");
            // The folder is dirName/Screenshots in the parent of Application.dataPath.
            // CreateDirectory also makes any missing parent folders. CaptureScreenshot saves the
            // frame once it has finished rendering, so the file appears slightly after this call.
            if (Directory.Exists(path) == false)
            {
                // ディレクトリを作成
                Directory.CreateDirectory(path);
            }

            //  スクリーンショットを撮影
            ScreenCapture.CaptureScreenshot($"{path}/{fileName}.png");
        }
    }
} // HelpSystem
