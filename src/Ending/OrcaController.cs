/*
 * Makes an orca swim and leap at random intervals. Start reads the Animator and the starting local
 * height. It starts the swim animation after a random 0–3 s delay and schedules the first jump
 * within 5 s. Each Jump spawns a splash, drives the Animator's UpDown value up and down, and plays
 * a sequence that pitches the orca and moves it around its starting height. When the sequence
 * finishes it schedules the next Jump, so jumps repeat until the tweens are killed.
 */
using DG.Tweening;
using UnityEngine;


namespace Ending
{
    /// <summary>
    /// Start and every jump write the Animator's Forward and UpDown parameters, so an Animator must
    /// be present.
    /// </summary>
    [RequireComponent(typeof(Animator))]
    public class OrcaController : MonoBehaviour
    {
        [Header("Assets")]
        [SerializeField] GameObject bigSplashPrefab = default;
        [Header("Parameter")]
        public float jumpTime = 1f;
        public float jumpHeight = 10f;
        public float diveHeight = 8f;
        /// <summary>
        /// Upper bound in seconds for the random wait before the next jump; the lower bound is
        /// twice jumpTime.
        /// </summary>
        public float generateTimeRange = 10f;

        // オルカのアニメーター
        private Animator _animator;
        // オルカのy座標の初期位置
        private float _initPosY;
        // 跳躍シーケンス
        private Sequence _jumpSeq;

        private void Start()
        {
            _animator = GetComponent<Animator>();
            // Local height that every dive and leap in the sequence is measured from.
            _initPosY = transform.localPosition.y;

            // 同時進行で泳いでいるように見えないように、乱数を設定して動かし始める時間をずらす
            DOVirtual.DelayedCall(Random.Range(0f, 3f), () =>
            {
                _animator.SetFloat("Forward", 1f);
            }).SetLink(gameObject);
            // 最初の跳躍までの時間
            Invoke("Jump", Random.Range(0f, 5f));
        }

        /// <summary>
        /// オルカの跳躍とダイブ
        /// </summary>
        private void Jump()
        {
            // Stops any sequence still running so two jump sequences never drive the transform at
            // once.
            _jumpSeq.Kill();

            // The splash point is two world units to the orca's left. It is captured once, so the
            // dive splash later appears at the same spot as the launch splash.
            Vector3 waterSplashPos = new Vector3(this.transform.position.x - 2f, transform.position.y, transform.position.z);

            // 跳躍の水しぶきが出現
            Instantiate(bigSplashPrefab, waterSplashPos, Quaternion.identity);
            // jumpTimeの半分で、アニメーターのUpDownを0→1へ
            DOVirtual.Float(0, 1, jumpTime * 0.5f, value => _animator.SetFloat("UpDown", value)).SetLink(gameObject);
            // jumpTime*0.5の遅延後、jumpTimeの半分でUpDownを1→0へ
            DOVirtual.Float(1, 0, jumpTime * 0.5f, value => _animator.SetFloat("UpDown", value)).SetLink(gameObject).SetDelay(jumpTime * 0.5f);
            // jumpTime*1の遅延後、jumpTimeの半分でUpDownを0→-1へ
            DOVirtual.Float(0, -1, jumpTime * 0.5f, value => _animator.SetFloat("UpDown", value)).SetLink(gameObject).SetDelay(jumpTime * 1f);
            // jumpTime*1.5の遅延後、jumpTimeの半分でUpDownを-1→0へ
            DOVirtual.Float(-1, 0, jumpTime * 0.5f, value => _animator.SetFloat("UpDown", value)).SetLink(gameObject).SetDelay(jumpTime * 1.5f);

            // 跳躍シーケンス
            _jumpSeq = DOTween.Sequence();
            // jumpTime*0.2、InExpoで、回転座標(45,90,0)にローカル回転
            _jumpSeq.Append(transform.DOLocalRotate(new Vector3(45, 90, 0), jumpTime * 0.2f, RotateMode.Fast).SetEase(Ease.InExpo).SetLink(gameObject));
            // 同時に、jumpTime*0.2、InExpoで、初期y座標-diveHeightに移動
            _jumpSeq.Join(transform.DOLocalMoveY(_initPosY - diveHeight, jumpTime * 0.2f).SetEase(Ease.InExpo).SetLink(gameObject));
            // jumpTime*0.2、回転座標(0,90,0)にローカル回転
            _jumpSeq.Append(transform.DOLocalRotate(new Vector3(0, 90, 0), jumpTime * 0.2f, RotateMode.Fast).SetLink(gameObject));
            // 同時に、jumpTime*0.2、初期y座標-diveHeight*0.5に移動
            _jumpSeq.Join(transform.DOLocalMoveY(_initPosY - diveHeight * 0.5f, jumpTime * 0.2f).SetLink(gameObject));
            // jumpTime*0.2、回転座標(-45,90,0)にローカル回転
            _jumpSeq.Append(transform.DOLocalRotate(new Vector3(-45, 90, 0), jumpTime * 0.2f, RotateMode.Fast).SetLink(gameObject));
            // 同時に、jumpTime*0.2、初期y座標に移動
            _jumpSeq.Join(transform.DOLocalMoveY(_initPosY, jumpTime * 0.2f).SetLink(gameObject));
            // jumpTime*0.4、OutExpoで、回転座標(0,90,0)にローカル回転
            _jumpSeq.Append(transform.DOLocalRotate(new Vector3(0, 90, 0), jumpTime * 0.4f, RotateMode.Fast).SetEase(Ease.OutExpo).SetLink(gameObject));
            // 同時に、jumpTime*0.4、OutExpoで、初期y座標+jumpHeightに移動
            _jumpSeq.Join(transform.DOLocalMoveY(_initPosY + jumpHeight, jumpTime * 0.4f).SetEase(Ease.OutExpo).SetLink(gameObject));
            // jumpTime*0.4、InExpoで、回転座標(60,90,0)にローカル回転
            _jumpSeq.Append(transform.DOLocalRotate(new Vector3(60, 90, 0), jumpTime * 0.4f, RotateMode.Fast).SetEase(Ease.InExpo).SetLink(gameObject));
            // 同時に、jumpTime*0.4、InExpoで、初期y座標に移動
            // 跳躍終了時にダイブの水しぶきが出現
            _jumpSeq.Join(transform.DOLocalMoveY(_initPosY, jumpTime * 0.4f).SetEase(Ease.InExpo).SetLink(gameObject).OnComplete(() =>
            {
                // Runs when the fall back to the starting height ends, 1.4 × jumpTime into the 2 ×
                // jumpTime sequence.
                Instantiate(bigSplashPrefab, waterSplashPos, Quaternion.identity);
            }));
            // jumpTime*0.2、回転座標(0,90,0)にローカル回転
            _jumpSeq.Append(transform.DOLocalRotate(new Vector3(0, 90, 0), jumpTime * 0.2f, RotateMode.Fast).SetLink(gameObject));
            // 同時に、jumpTime*0.2、初期y座標-diveHeightに移動
            _jumpSeq.Join(transform.DOLocalMoveY(_initPosY - diveHeight, jumpTime * 0.2f).SetLink(gameObject));
            // jumpTime*0.2、回転座標(-45,90,0)にローカル回転
            _jumpSeq.Append(transform.DOLocalRotate(new Vector3(-45, 90, 0), jumpTime * 0.2f, RotateMode.Fast).SetLink(gameObject));
            // 同時に、jumpTime*0.2、初期y座標-diveHeight*0.5に移動
            _jumpSeq.Join(transform.DOLocalMoveY(_initPosY - diveHeight * 0.5f, jumpTime * 0.2f).SetLink(gameObject));
            // jumpTime*0.2、OutExpoで、回転座標(0,90,0)にローカル回転
            _jumpSeq.Append(transform.DOLocalRotate(new Vector3(0, 90, 0), jumpTime * 0.2f, RotateMode.Fast).SetLink(gameObject).SetEase(Ease.OutExpo));
            // 同時に、jumpTime*0.2、OutExpoで、初期y座標に移動
            _jumpSeq.Join(transform.DOLocalMoveY(_initPosY, jumpTime * 0.2f).SetLink(gameObject).SetEase(Ease.OutExpo));

            // The sequence totals 0.2+0.2+0.2+0.4+0.4+0.2+0.2+0.2 = 2 × jumpTime, matching the
            // four 0.5 × jumpTime UpDown tweens. The next jump follows after a random wait between
            // 2 × jumpTime and generateTimeRange, which is 2 to 10 s with the defaults.
            _jumpSeq.Play().SetLink(gameObject).OnComplete(() =>
            {
                // 次の跳躍までの時間
                Invoke("Jump", Random.Range(jumpTime * 2, generateTimeRange));
            });
        }
    }
}
