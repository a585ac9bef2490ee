/*
 * Makes a particle system follow the mouse pointer over a RawImage, and shows what a dedicated
 * orthographic camera renders of it through a RenderTexture created at runtime. The texture is
 * sized to the image's real pixel size (rect size × canvas scaleFactor), capped by maxRTSize and
 * the GPU limit. Start builds it once by force, and the Canvas.willRenderCanvases callback
 * rebuilds or rebinds it before canvas rendering only when the size has changed. Update maps the
 * pointer from the image's local space into texture pixels, then into the camera's world space.
 * The on/off state is stored in Settings.es3 through ES3.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
namespace TobiiGazePointer
{
    /// <summary>
    /// 視線に追従するParticle System に関する処理
    /// </summary>
    public class ParticleDrawer : MonoBehaviour
    {
        [Header("References")]
        [SerializeField] private Toggle particleToggle; // Particle の有効/無効を切り替える Toggle ボタン
        [SerializeField] private Transform particleSys; // 追従するParticle のTransform
        [SerializeField] private Camera particleCamera; // Particle を描画するカメラ
        [SerializeField] private RectTransform particleImageRect; // Particle に基づいて描画される UI Image の RectTransform
        [SerializeField] private RawImage particleImage; // Particle に基づいて描画される UI Image
        [SerializeField] private Canvas canvas; // UI Image が配置されている Canvas

        [Header("Options")]
        [Tooltip("生成するRenderTextureの最大辺。大きすぎると重いため制限する。")]
        [SerializeField] private int maxRTSize = 2048;

        private bool _isParticle; // Particle の描画が有効かどうか
        /// <summary>
        /// Owned by this component: created and destroyed only in UpdateParticleCameraAndRTIfNeeded
        /// and OnDestroy, and bound to both particleCamera.targetTexture and particleImage.texture.
        /// </summary>
        private RenderTexture runtimeRT; // Particle を描画するための RenderTexture

        /// <summary>
        /// Unity calls Reset in the editor when the component is added or reset, filling canvas
        /// from the image's parents.
        /// </summary>
        void Reset()
        {
            if (canvas == null && particleImageRect != null)
            {
                canvas = particleImageRect.GetComponentInParent<Canvas>();
            }
        }

        void OnEnable()
        {
            // Canvas が描画準備を始めるタイミングで呼ばれる
            Canvas.willRenderCanvases += OnCanvasWillRender;
        }

        /// <summary>
        /// The event is static, so the handler must be removed on disable; otherwise it keeps
        /// firing for a disabled or destroyed component.
        /// </summary>
        void OnDisable()
        {
            Canvas.willRenderCanvases -= OnCanvasWillRender;
        }

        void Start()
        {
            // Canvas の参照が切れていないかチェック
            if (canvas == null && particleImageRect != null)
            {
                canvas = particleImageRect.GetComponentInParent<Canvas>();
            }

            try
            {
                _isParticle = ES3.Load<bool>("isParticle", "Settings.es3", false);
            }
            catch
            {
                _isParticle = false;
            }

            if (particleToggle != null)
            {
                particleToggle.isOn = _isParticle;
            }

            // 最初に一度RTを作っておく
            UpdateParticleCameraAndRTIfNeeded(force: true);
        }
        
        #region パブリックメソッド
        /// <summary>
        /// Particle の描画 ON / OFF
        /// </summary>
        /// <param name="isParticle"></param>
        public void OnIsParticleValueChanged(bool isParticle)
        {
            _isParticle = isParticle;
            if (particleSys != null)
            {
                // Switching off only hides the particle object and its image, and Update stops
                // moving the particles. The camera and RenderTexture stay allocated and are still
                // resized before canvas rendering.
                particleSys.gameObject.SetActive(isParticle);
            }

            if (particleImage != null)
            {
                particleImage.gameObject.SetActive(isParticle);
            }

            // 設定値を保存
            try
            {
                ES3.Save("isParticle", isParticle, "Settings.es3");
            }
            catch (System.IO.IOException e)
            {
                Debug.LogWarning(e.Message);
            }
        }
        #endregion

        void Update()
        {
            if (!_isParticle)
                return;
            if (Mouse.current == null) return;

            // マウスのスクリーン座標
            Vector2 mousePos = Mouse.current.position.ReadValue();

            // どのカメラで計算するか決定
            // Overlay の場合は camera が null で OK
            Camera uiCam = (canvas != null && canvas.renderMode == RenderMode.ScreenSpaceCamera)
                    ? canvas.worldCamera
                    : null;

            if (RectTransformUtility.ScreenPointToLocalPointInRectangle(
                    particleImageRect,
                    mousePos,
                    uiCam,
                    out Vector2 localPoint))
            {
                // localPoint は (-width/2 ... +width/2, -height/2 ... +height/2) の範囲で出てくることが多い

                // Canvas のスケールを考慮して実ピクセル幅・高さを計算
                Vector2 localSize = particleImageRect.rect.size;         // ローカル単位
                // Shifting by half the size turns a pivot-relative point into one measured from
                // the left and bottom edges, which holds when the pivot is the centre (0.5, 0.5).
                // Multiplying by scaleFactor then gives real pixels.
                float scale = canvas.scaleFactor;                           // 1 => 実ピクセル等倍、2 => View Scale=2 など
                // 実ピクセルに合わせて拡大
                float realW = (localPoint.x + localSize.x / 2f) * scale;  
                float realH = (localPoint.y + localSize.y / 2f) * scale;

                // RenderTexture が (realW, realH) にフィットするよう求めたい場合は
                // さらに比率換算 (例：RT 解像度が実ピクセル total 2048 でなく 1024 の場合など)
                int rtWidth = runtimeRT.width;
                int rtHeight = runtimeRT.height;

                // scaleFactor cancels out: finalX = (localPoint.x + width/2) × rtWidth / width.
                // Example: with width 1600 and scale 2, pixelW 3200 is capped to a 2048 RT. Then
                // localPoint.x 0 gives realW 1600, factorX 0.64 and finalX 1024, the RT's centre
                // column.
                float factorX = rtWidth / (localSize.x * scale);
                float factorY = rtHeight / (localSize.y * scale);

                float finalX = realW * factorX;
                float finalY = realH * factorY;

                // With a targetTexture set, the camera's screen space is the RenderTexture's pixel
                // space, which is why the point is scaled to RT pixels first. Only x and y are
                // used, so the particles keep their own z.
                Vector3 worldPos = particleCamera.ScreenToWorldPoint(new Vector3(finalX, finalY, particleCamera.nearClipPlane));
                particleSys.position = new Vector3(worldPos.x, worldPos.y, particleSys.position.z);
            }
        }

        // Canvas が描画を始める直前に呼ばれる
        private void OnCanvasWillRender()
        {
            UpdateParticleCameraAndRTIfNeeded(force: false);
        }

        /// <summary>
        /// ParticleCamera / RenderTexture を
        /// RawImage (ローカル) × Canvas実ピクセルスケール(scaleFactor) に合わせて更新する。
        /// force = true の場合は「サイズが前回と同じでも必ず更新」などをやりたいとき。
        /// </summary>
        private void UpdateParticleCameraAndRTIfNeeded(bool force)
        {
            if (particleCamera == null || particleImageRect == null || particleImage == null)
                return;

            // Canvas が取得できなければ、ここで再取得を試す
            if (canvas == null)
            {
                canvas = particleImageRect.GetComponentInParent<Canvas>();
                if (canvas == null)
                {
                    Debug.LogWarning("[ParticleDrawer] Canvas not found in parents.");
                    return;
                }
            }

            // 1) ローカルのサイズを取得
            Vector2 localSize = particleImageRect.rect.size;

            // 2) Canvasのスケールを取得
            float scale = canvas.scaleFactor;

            // 3) 実ピクセル数を計算
            int pixelW = Mathf.Max(1, Mathf.RoundToInt(localSize.x * scale));
            int pixelH = Mathf.Max(1, Mathf.RoundToInt(localSize.y * scale));

            // 変化がなければ何もしない (強制更新なら常に処理 = RT リサイズしたいとき)
            if (!force &&
                pixelW == _lastPixelW &&
                pixelH == _lastPixelH &&
                localSize == _lastRectSize)
            {
                // localSize is compared as well as the rounded pixel sizes. A small rect change
                // that rounds to the same pixel size therefore still updates the camera's
                // orthographic size and aspect.
                return;
            }
            _lastPixelW = pixelW;
            _lastPixelH = pixelH;
            _lastRectSize = localSize;

            // 4) GPU が扱える上限を超えないように制限
            int hwMax = SystemInfo.maxTextureSize;
            int allowedMax = Mathf.Min(maxRTSize, hwMax);

            int finalW = Mathf.Clamp(pixelW, 1, allowedMax);
            // Example: maxRTSize 2048 on a GPU that allows more gives allowedMax 2048, so a 2400 ×
            // 1600 target becomes 2048 × 1600. The camera aspect is still taken from localSize
            // below, not from these clamped sizes.
            int finalH = Mathf.Clamp(pixelH, 1, allowedMax);

            // 5) Camera 設定更新
            particleCamera.orthographic = true;
            particleCamera.orthographicSize = localSize.y / 2f;
            // orthographicSize is half the view height, so the camera sees localSize.y world units
            // tall and, with this aspect, localSize.x wide. A 400 × 300 rect gives size 150 and
            // aspect 1.333.
            particleCamera.aspect = localSize.x / localSize.y;

            // カメラ位置を UI中心に。Z は本来の値を残す
            Vector3 p = particleImageRect.position;
            particleCamera.transform.position = new Vector3(p.x, p.y, particleCamera.transform.position.z);

            // 6) runtimeRT のサイズが合っているか確認
            bool needNewRT =
                (runtimeRT == null || runtimeRT.width != finalW || runtimeRT.height != finalH);

            if (needNewRT)
            {
                if (runtimeRT != null)
                {
                    // もし現在のカメラが runtimeRT を参照していたら外す
                    if (particleCamera.targetTexture == runtimeRT)
                        particleCamera.targetTexture = null;

                    // もし現在の RawImage が runtimeRT を表示していたら外す
                    if (particleImage.texture == runtimeRT)
                        particleImage.texture = null;

                    // Both references are detached before freeing, so neither the camera nor the
                    // RawImage is left pointing at a released texture. Release frees the GPU
                    // memory at once, while Destroy removes the object later in the frame.
                    runtimeRT.Release();
                    Destroy(runtimeRT);
                    runtimeRT = null;
                }

                // 新しいRTを作る
                RenderTexture newRT = new RenderTexture(finalW, finalH, 0, RenderTextureFormat.ARGB32)
                {
                    useMipMap = false,
                    filterMode = FilterMode.Bilinear,
                    wrapMode = TextureWrapMode.Clamp,
                    anisoLevel = 0
                };

                newRT.Create();

                runtimeRT = newRT;

                // カメラへの紐付け
                particleCamera.targetTexture = runtimeRT;

                // UIへの紐付け
                particleImage.texture = runtimeRT;

                Debug.Log($"[ParticleDrawer] Recreated runtime RT: {finalW}x{finalH} " +
                        $"(scaleFactor={scale}, localSize={localSize})");
            }
            else
            {
                // 既存の RT サイズが合っている場合は、カメラ or UI への紐付けだけ確認しておくとよい
                if (particleCamera.targetTexture != runtimeRT)
                    particleCamera.targetTexture = runtimeRT;
                // The size already matches, but the bindings are restored in case anything else
                // replaced the camera target or the image texture.
                if (particleImage.texture != runtimeRT)
                    particleImage.texture = runtimeRT;
            }
        }

        void OnDestroy()
        {
            // 破棄時に必ず RT を解放
            if (runtimeRT != null)
            {
                // もし現在のカメラが runtimeRT を参照していたら外す
                if (particleCamera != null && particleCamera.targetTexture == runtimeRT)
                    particleCamera.targetTexture = null;

                // もし現在の RawImage が runtimeRT を表示していたら外す
                if (particleImage != null && particleImage.texture == runtimeRT)
                    particleImage.texture = null;

                runtimeRT.Release();
                Destroy(runtimeRT);
                runtimeRT = null;
            }
        }

        // 前回のローカルサイズを記録しておく (リサイズ判定用)
        private Vector2 _lastRectSize = Vector2.zero;
        /// <summary>
        /// -1 can never equal a computed size, which is at least 1. The first call that reaches the
        /// cache check therefore always proceeds past it, even without force.
        /// </summary>
        private int _lastPixelW = -1;
        private int _lastPixelH = -1;
    }
}
