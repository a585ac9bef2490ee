/*
 * Keeps a fading trail of the mouse. Each frame it converts the pointer to the canvas's local
 * coordinates, appends it with its time, drops points older than trailDuration and hands the same
 * list to UILineRenderer, which rebuilds its mesh. _points and _pointTimes are parallel lists that
 * are only appended at the end and trimmed at the front, so index i in both refers to the same
 * sample.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.InputSystem;

namespace HelpSystem
{
    /// <summary>
    /// マウスの軌跡を描くクラス
    /// </summary>
    public class MouseLineDrawer : MonoBehaviour
    {
        /// <summary>
        /// SetPoints stores this list's reference, so the renderer always draws _points as it now
        /// stands.
        /// </summary>
        public UILineRenderer lineRenderer;
        public Canvas canvas;
        /// <summary>
        /// Ages are measured with Time.time, which is scaled: while time scale is 0 no point ages,
        /// so one point per frame builds up until time resumes.
        /// </summary>
        public float trailDuration = 2.0f;

        // 2乗法の計算量を削減するために、Listをフィールドにする
        private readonly List<Vector2> _points = new List<Vector2>();
        // 何故か、Vector3のXYZに時間情報を格納すると上手く動かなかったため
        private readonly List<float> _pointTimes = new List<float>();

        /// <summary>
        /// The list is empty here, and the renderer draws nothing until it holds two points.
        /// </summary>
        private void Start()
        {
            //////////////////////////////////////////////////////////////////////////////
            // ライン描画の初期化
            lineRenderer.SetPoints(_points);
        }

        private void Update()
        {

            //////////////////////////////////////////////////////////////////////////////
            // マウスの座標を取得
            Vector2 mousePosition = Mouse.current.position.ReadValue();
            // スクリーン座標をCanvas上のローカル座標に変換
            RectTransformUtility.ScreenPointToLocalPointInRectangle(
                canvas.GetComponent<RectTransform>(),
                mousePosition,
                canvas.worldCamera,
                out Vector2 localPoint
            );

            _points.Add(localPoint);
            _pointTimes.Add(Time.time);

            //////////////////////////////////////////////////////////////////////////////
            // 古い点を削除
            float currentTime = Time.time;
            // Removes from the front while the oldest point is strictly older than the limit. With
            // a 2 s trail at time 3.1, a point from 1.0 is removed and one from exactly 1.1 is
            // kept.
            while (_pointTimes.Count > 0 && (currentTime - _pointTimes[0]) > trailDuration)
            {
                // Both lists must lose their first entry together to stay aligned.
                _points.RemoveAt(0);
                _pointTimes.RemoveAt(0);
            }

            //////////////////////////////////////////////////////////////////////////////
            // 2乗法の計算量を削減するのに、ループ内で新しくListを生成しない
            // なので、新しく追加した座標の要素だけList内に持つようにして計算させて、SetPoints内で線を引かせる
            lineRenderer.SetPoints(_points);
        }
    }
} // HelpSystem
