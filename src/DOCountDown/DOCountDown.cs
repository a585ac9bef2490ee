/*
 * Runs an on-screen countdown. StartCountDown shows both texts and starts a coroutine. Once per
 * second, the coroutine pops the current number in with a DOTween scale and a sound until the
 * count reaches zero. It then hides the number, raises the end GameEvent and runs the sign text's
 * spin, hold and fade. When the fade completes, Init puts both texts back in their hidden starting
 * state. The coroutine and the tweens share cnt, and only the tweens decrease it, so their timing
 * must stay in step.
 */
using System.Collections;

using DG.Tweening;

using UnityEngine;
using UnityEngine.InputSystem;

using TMPro;

using ScriptableEvent;

namespace DOCountDown
{
    /// <summary>
    /// カウントダウンを行うクラス DOTweenの勉強回
    /// </summary>
    public class DOCountDown : MonoBehaviour
    {
        [Header("Assets")]
        [SerializeField] private TextMeshProUGUI numberText = default; // カウントダウンのテキスト
        [SerializeField] private TextMeshProUGUI signText = default; // スタート表示のテキスト
        /// <summary>
        /// Needs at least two clips: index 0 plays for every number and index 1 plays once at the
        /// end.
        /// </summary>
        [SerializeField] private AudioClip[] ses = default; // カウントダウン用のSE
        [SerializeField] private GameEvent doCountDownEnd = default; // カウントダウン終了時のイベント


        [Header("Construction")]
        public int COUNT_DOWN_START_NUMBER = 3; // カウントダウンの初期値
        public string START_SIGN_TEXT = "スタート"; // スタート時のテキスト

        /// <summary>
        /// Taken from this GameObject in Awake. Both the tick and the end sound set its clip and
        /// call Play, so each new tick restarts the source rather than overlapping the last one.
        /// </summary>
        private AudioSource audioSource = null;

        // Unity Event
        // 初期化 ※ゲームオブジェクトがアクティブ化されると必ず実行
        private void Awake()
        {
            Init(); // 初期化処理
            audioSource = GetComponent<AudioSource>();
        }

        // 初期化
        private void Init()
        {
            //////////////////////////////////////////////////////////////////////////////
            // テキストの初期化
            numberText.text = "";
            numberText.transform.localScale = Vector3.zero;
            signText.transform.localScale = Vector3.zero;
            signText.alpha = 1;
            signText.text = START_SIGN_TEXT;

            numberText.gameObject.SetActive(false);
            signText.gameObject.SetActive(false);
        }

        // カウントダウン開始
        public void StartCountDown()
        {
            numberText.gameObject.SetActive(true);
            signText.gameObject.SetActive(true);
            // The coroutine is started by its name as a string, so renaming WaitSeconds breaks
            // this call only at run time.
            StartCoroutine("WaitSeconds"); // カウントダウン開始
        }

        //////////////////////////////////////////////////////////////////////////////
        /// コルーチン ※１秒ごとに処理を進めるだけであり、常にコルーチン内で処理し続けなければいけないわけではない
        // カウントダウン
        IEnumerator WaitSeconds()
        {
            int cnt = COUNT_DOWN_START_NUMBER;
            // 引数で指定した符号付整数値が0よりも大きい場合は、
            while (cnt > 0)
            {
                // The lambdas capture cnt itself, not a copy. OnStart shows its current value when
                // the sequence plays, and OnComplete lowers it about 0.6 s later. With a start of
                // 3 the text reads 3, 2, then 1, and cnt reaches 0 inside the third one-second
                // wait, which ends the loop. The scale must stay shorter than the wait, or the
                // loop checks cnt before it drops.
                Sequence sequence = DOTween.Sequence()
                .OnStart(() => // シーケンス開始時に実行されるvoid関数
                {
                    // SEを鳴らす
                    audioSource.clip = ses[0];
                    audioSource.Play();
                    numberText.transform.localScale = Vector3.zero;
                    numberText.text = cnt.ToString();
                })
                // cntを表示するまでの時間
                .Append(
                    numberText.transform.DOScale(Vector3.one, 0.6f)
                    .SetEase(Ease.InOutCubic) // 指定の時間内に緩急をつけて指定の数値まで変化させる
                )
                .OnComplete(() =>  // アニメーション完了後に実行されるvoid関数
                {
                    cnt--;
                });
                sequence.SetLink(numberText.gameObject);

                // 某時間後にコルーチンを再開するタイプの待機
                yield return new WaitForSeconds(1f);
            }

            numberText.gameObject.SetActive(false);
            EndCountDown(); // カウントダウン終了
        }

        // カウントダウン終了
        private void EndCountDown()
        {
            doCountDownEnd.Raise(); // イベントマネージャ起動
            audioSource.clip = ses[1];
            audioSource.Play();
            // The sign's scale and 720° spin run together for 0.5 s, then it holds for 2 s and
            // fades out over 1 s, so it is gone 3.5 s after the event is raised.
            Sequence sequence = DOTween.Sequence().
            Append(
                signText.transform.DOScale(Vector3.one, 0.5f)
            ).SetEase(Ease.InOutCubic) // シーケンス全体を緩急をつけて変化させる
            .Join(
                // 指定の時間内に徐々に指定の数値まで変化させる  
                signText.transform.DORotate(new Vector3(0, 0, 720), 0.5f, RotateMode.FastBeyond360)
            ).SetEase(Ease.InOutCubic) // シーケンス全体を緩急をつけて変化させる
            .AppendInterval(2)
            .Append(
                // 指定の時間（duration）内に徐々に指定の数値（endValue）まで変化させる
                signText.DOFade(0, 1f)
            ).OnComplete(() =>
            {
                // Init restores zero scale, full alpha and START_SIGN_TEXT and deactivates both
                // texts, so StartCountDown can run again from a clean state.
                Init();
                signText.gameObject.SetActive(false);
            });
            sequence.SetLink(signText.gameObject);
            sequence.Play();
        }
    }
} // DOCountDown
