/*
 * Drives a slider gauge and its percentage text through three colour modes chosen by thresholds.
 * SubtractValue animates the value down over 0.2 s. OnRecovery animates it back to initValue over
 * a time that grows with the missing amount, and then locks itself until the next hit. Both tweens
 * report each step through the same update code, which sets value, slider, text and mode. Danger
 * mode turns on the UIEffect components and sets the flag that Update uses to repeat the
 * AudioSource's clip every 0.5 s.
 */
using DG.Tweening;
using Coffee.UIEffects;

using UnityEngine;
using UnityEngine.UI;

using TMPro;

namespace LevelGauge
{
    /// <summary>
    /// ゲージの制御を行うクラス
    /// </summary>
    public class LevelGauge : MonoBehaviour
    {
        //////////////////////////////////////////////////////////////////////////////
        /// const
        /// <summary>
        /// ゲージのモード指定
        /// </summary>
        public enum Mode
        {
            Normal,     // 通常
            Anxiety,    // 不安
            Danger,     // 危険
        };

        [Header("Assets")]
        [SerializeField] private TextMeshProUGUI levelText = default; // レベル表示用テキスト

        [Header("Parameter")]
        public float initValue = 1.0f; // ゲージの初期値（100%）
        public Color normalColor = Color.green; // 通常モードの色（緑）
        public Color anxietyColor = Color.yellow; // 不安モードの色（黄）
        public Color dangerColor = Color.red; // 危険モードの色（赤）
        public float anxietyLimit = 0.5f; // 不安になる数値（50%）
        /// <summary>
        /// Danger applies below this limit and Anxiety from it up to anxietyLimit. With the
        /// defaults, 0.25 is Danger, 0.4 is Anxiety and 0.6 is Normal. If this limit is not below
        /// anxietyLimit, Anxiety is never chosen.
        /// </summary>
        public float dangerLimit = 0.3f; // 危険になる数値（30%）

        //////////////////////////////////////////////////////////////////////////////
        /// public
        public float value = 0.0f; // (0⇒1)
        /// <summary>
        /// Set when a recovery starts and cleared only by SubtractValue, so OnRecovery does nothing
        /// between one recovery and the next hit.
        /// </summary>
        public bool isLock = false;

        //////////////////////////////////////////////////////////////////////////////
        /// private
        private AudioSource audioSource = null;
        private Slider slider = null;
        /// <summary>
        /// Written only by SetMode and read by Update, which counts scaled time, so the alarm stops
        /// while time scale is 0.
        /// </summary>
        private bool isPlaySE = false;
        /// <summary>
        /// Not reset when Danger ends. Leaving at 0.3 s means the first alarm after re-entering
        /// Danger plays 0.2 s later.
        /// </summary>
        private float elapsedTime = 0.0f;
        /// <summary>
        /// The running subtraction and recovery tweens. Only the newest one writes value.
        /// </summary>
        private Tween subtractTween = null;
        private Tween recoveryTween = null;

        //////////////////////////////////////////////////////////////////////////////
        /// system
        private void Start()
        {
            //////////////////////////////////////////////////////////////////////////////
            // コンポーネント取得
            audioSource = this.GetComponent<AudioSource>();
            // コンポーネント取得
            slider = this.GetComponentInChildren<Slider>();

            // 初期化
            ResetGauge();
        }

        //////////////////////////////////////////////////////////////////////////////
        /// method
        /// ゲージのリセット
        public void ResetGauge()
        {
            value = initValue;
            slider.value = value;
            // The cast truncates: 0.299 shows "29%", while 0.305 shows "30%" and is already
            // Anxiety, since it is at or above 0.3.
            levelText.text = ((int)(value * 100.0f)).ToString() + "%";
            SetMode(Mode.Normal);
        }

        /// モード設定
        public void SetMode(Mode mode)
        {
            //////////////////////////////////////////////////////////////////////////////
            // 危険モードならば、効果音を鳴らす
            isPlaySE = (mode == Mode.Danger);

            //////////////////////////////////////////////////////////////////////////////
            // 振動エフェクトの設定
            this.GetComponentInChildren<UIEffect>().enabled = (mode == Mode.Danger);
            // Runs on every tween update. Both components must exist under this object, and the
            // lookups are repeated each time.
            this.GetComponentInChildren<UIEffectTweener>().enabled = (mode == Mode.Danger);

            //////////////////////////////////////////////////////////////////////////////
            // 値をもとに、モードを変更
            switch (mode)
            {
                case Mode.Normal: // 通常モード
                                  //////////////////////////////////////////////////////////////////////////////
                                  // 緑色にする
                    slider.gameObject.GetComponentInChildren<Image>().color = normalColor;
                    // Colours the first Image found on the slider object or its children, so which
                    // part changes depends on the hierarchy order.
                    break;

                case Mode.Anxiety: // 不安モード
                                   //////////////////////////////////////////////////////////////////////////////
                                   // 黄色色にする
                    slider.gameObject.GetComponentInChildren<Image>().color = anxietyColor;
                    break;

                case Mode.Danger: // 危険モード
                                  //////////////////////////////////////////////////////////////////////////////
                                  // 赤色にする
                    slider.gameObject.GetComponentInChildren<Image>().color = dangerColor;
                    break;
            }
        }

        /// 値を減算
        public void SubtractValue(float diff)
        {
            // Any hit re-arms recovery and stops a recovery tween still running. A subtraction
            // still running completes first, so overlapping hits each take their whole diff.
            isLock = false;
            recoveryTween?.Kill();
            subtractTween?.Kill(true);
            // 表現する値の取得(目標)
            float beforeValue = value;
            // Clamped to the range 0 to initValue: a value of 0.4 hit for 0.5 ends at 0, and a
            // negative diff can raise the value up to initValue. beforeValue is read after the
            // earlier tween was completed, so two 0.3 hits from 1.0 go to 0.7 and then animate on
            // to 0.4.
            float afterValue = Mathf.Clamp((beforeValue - diff), 0.0f, initValue);

            //////////////////////////////////////////////////////////////////////////////
            // アニメーションの適用 
            // 0.2秒で値の変更を徐々に反映
            subtractTween = DOVirtual.Float(beforeValue, afterValue, 0.2f, (_value) =>
            {
                //////////////////////////////////////////////////////////////////////////////
                //徐々に値を設定
                value = _value;
                slider.value = value;
                levelText.text = ((int)(value * 100.0f)).ToString() + "%";

                //////////////////////////////////////////////////////////////////////////////
                //閾値を元に、モードを変更
                if ((value >= dangerLimit) && (value < anxietyLimit))
                {
                    // The value only falls during a subtraction, so no branch returns the gauge to
                    // Normal here.
                    SetMode(Mode.Anxiety);
                }
                else if (value < dangerLimit)
                {
                    SetMode(Mode.Danger);
                }
            }).SetEase(Ease.Linear).SetLink(gameObject);
        }

        /// 回復
        public void OnRecovery()
        {
            // 回復ロック
            if (isLock == false)
            {
                isLock = true;
                // A subtraction still running completes first, so recovery starts where the hit ends.
                subtractTween?.Kill(true);
                //////////////////////////////////////////////////////////////////////////////
                //表現する値の取得(目標)
                float beforeValue = value;
                // The duration is three seconds per full unit missing: 0.4 of 1.0 gives 1.8 s, and
                // a full gauge gives a zero-length tween.
                float diff = (initValue - beforeValue);
                float afterValue = initValue;

                //////////////////////////////////////////////////////////////////////////////
                //アニメーションの適用 
                //回復ボタンを押したら、回復量に応じた時間(最大3秒)でゲージを回復するアニメーションを実行する
                recoveryTween = DOVirtual.Float(beforeValue, afterValue, (diff * 3.0f), (_value) =>
                {
                    //////////////////////////////////////////////////////////////////////////////
                    //徐々に値を設定
                    value = _value;
                    slider.value = value;
                    levelText.text = ((int)(value * 100.0f)).ToString() + "%";

                    //////////////////////////////////////////////////////////////////////////////
                    //閾値を元に、モードを変更
                    if ((value >= dangerLimit) && (value < anxietyLimit))
                    {
                        SetMode(Mode.Anxiety);
                    }
                    else if (value < dangerLimit)
                    {
                        SetMode(Mode.Danger);
                    }
                    else if (value >= anxietyLimit)
                    {
                        // Recovery is the only path apart from ResetGauge that sets Normal, once
                        // the value passes anxietyLimit.
                        SetMode(Mode.Normal);
                    }
                }).SetEase(Ease.InOutCubic).SetLink(gameObject);
            }
        }

        //////////////////////////////////////////////////////////////////////////////
        /// update
        void Update()
        {
            //////////////////////////////////////////////////////////////////////////////
            // アラートフラグが立っているならば
            if (isPlaySE == true)
            {
                // 経過時間の計算
                elapsedTime += Time.deltaTime;

                // 0.5秒経過したか
                if (elapsedTime >= 0.5f)
                {
                    // 警告音の鳴らす
                    audioSource.PlayOneShot(audioSource.clip);

                    // エフェクト経過時間を初期化
                    elapsedTime = 0.0f;
                }
            }
        }
    }
} // LevelGauge
