using UnityEngine;

using TMPro;

namespace FPSCounter
{
    /// <summary>
    /// FPSを描くためのクラス
    /// </summary>
    public class FPS_Counter : MonoBehaviour
    {
        [Header("Assets")]
        [SerializeField] private TextMeshProUGUI fpsText = default; // テキストの格納用変数

        //////////////////////////////////////////////////////////////////////////////
        /// private 
        // m_一連の経過時間の累積値を保持する
        // m_一連の累積されたフレームを保持する
        // m_次の更新までの残り時間
        // m_浮動小数型fpsを示す値を保持する変数
        // updateIntervalとは違う
        private float m_accum;
        private int m_frames;
        /// <summary>
        /// Starts at 0, so the first readout appears after the first frame and then every
        /// updateInterval seconds of scaled time.
        /// </summary>
        private float m_timeleft;
        private float m_fps;


        //////////////////////////////////////////////////////////////////////////////
        /// parameter
        [Header("Parameter")]
        public float updateInterval = 0.5f; // 経過時間(アプデの間隔)

        //////////////////////////////////////////////////////////////////////////////
        /// method
        void Update()
        {
            //////////////////////////////////////////////////////////////////////////////
            // 残り時間を減らしていく
            m_timeleft -= Time.deltaTime;
      
            //////////////////////////////////////////////////////////////////////////////
            // 1/经过时间を計算して、fpsを計算していく
            m_accum += 1 / Time.unscaledDeltaTime;
            // フレームの数をカウントする
            m_frames++;
      
            //////////////////////////////////////////////////////////////////////////////
            // 残り時間がなくなったならば
            if (0 < m_timeleft)
            {
                return;
            }
      
            //////////////////////////////////////////////////////////////////////////////
            // 経過秒の間に描画されたフレームの数の平均
            // 平均値が計算される
            // 一つの値が大きく違う場合でも、平均値で処理してくれる
            m_fps = m_accum / m_frames;
            // The readout is the mean of per-frame rates, not frames divided by time. Frames of
            // 0.016 s and 0.020 s give (62.5 + 50) / 2 = 56.25. Each rate uses the unscaled frame
            // time, so a slowed or paused game still reads its real rate.
            fpsText.text = "FPS: " + m_fps.ToString("f2");
      
            // 次の残り時間を設置
            m_timeleft = this.updateInterval;
            // Both sums restart so each readout covers only its own interval.
            m_accum = 0;
            m_frames = 0;
        }
    }
} // FPSCounter
