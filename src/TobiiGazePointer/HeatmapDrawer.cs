/*
 * Paints a heatmap of where the mouse pointer lingers over a RawImage and lets it fade over time.
 * Start allocates a Texture2D and a float array of the same textureWidth × textureHeight size,
 * then restores the on/off setting from Settings.es3 through ES3. Each frame, Update fades every
 * intensity and repaints the texture through the gradient; then, only while enabled, it stamps
 * heat under the pointer. Fading and repainting run only after heat has been drawn, and once every
 * pixel reaches zero ClearTexture resets the data and pauses them again.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Tobii.Gaming;
using UnityEngine.SceneManagement;
namespace TobiiGazePointer
{
    public class HeatmapDrawer : MonoBehaviour
    {
        [Header("Parameter")]
        public int textureWidth = 256;
        public int textureHeight = 256;
        public float brushSize = 5f;
        public float intensityIncrement = 0.1f;
        /// <summary>
        /// Intensity lost per second, scaled by Time.deltaTime. At 0.01, a fully saturated pixel
        /// takes 100 s to reach zero, and fading halts while Time.timeScale is 0.
        /// </summary>
        public float fadeSpeed = 0.01f;

        [Header("Asset")]
        [SerializeField] private RawImage heatmapImage; // 視線位置データによる熱マップを描画するのに使われる RawImage
        [SerializeField] private Toggle heatmapToggle; // ヒートマップ機能の有効/無効を切り替える Toggle ボタン
        public Gradient gradient; // ヒートマップの色変化を定義する Gradient
        
        private Texture2D _heatmapTexture; // 熱マップを描画するための Texture2D
        private float[,] _heatmapData; // 熱マップの各ピクセルの強度データを格納する2次元配列
        private bool _isHeatmap;
        private bool _stopFlag;
        /// <summary>
        /// Set by the first DrawHeat and cleared by ClearTexture. While false, FadeHeatmap and
        /// UpdateTexture skip their full-texture passes.
        /// </summary>
        private bool _hasDrawnHeat;

        private Camera _uiCamera; // UI描画に使うカメラ

        // Awake is called when the script instance is being loaded
        void Awake()
        {
            // シーンがロードされた時にコールバックを追加
            SceneManager.sceneLoaded += OnSceneLoaded;
        }

        void OnDestroy()
        {
            // Removes the callback once this object is destroyed.
            SceneManager.sceneLoaded -= OnSceneLoaded;
        }
        /// <summary>
        /// OnDestroy unsubscribes the handler; the Unity null check on this also skips a destroyed
        /// object.
        /// </summary>
        private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {            
            if (this)
            {
                // もしも、canvasがnullなら処理しない
                if(!heatmapImage.canvas)
                {
                    return;
                }

                Canvas c = heatmapImage.canvas;
                // Camera and world-space canvases get the new scene's main camera on every load.
                // _uiCamera is refreshed from it so the pointer conversion uses the camera that
                // now renders the canvas.
                if (c.renderMode != RenderMode.ScreenSpaceOverlay)
                {
                    c.worldCamera = Camera.main;
                }

                // Overlayだったら、nullに
                _uiCamera = (c.renderMode == RenderMode.ScreenSpaceOverlay) ? null : c.worldCamera;
            }
        }

        #region public methods
        // Start is called before the first frame update
        private void Start()
        {
            _heatmapTexture = new Texture2D(textureWidth, textureHeight, TextureFormat.RGBA32, false);
            // Both buffers are sized once here, and every later loop uses textureWidth and
            // textureHeight as its bounds, so those fields must not change after Start.
            _heatmapData = new float[textureWidth, textureHeight];
            heatmapImage.texture = _heatmapTexture;
            // Runs while _isHeatmap is still false, so the image starts hidden. After this, only
            // OnIsHeatmapValueChanged activates it.
            ClearTexture();

            try
            {
                _isHeatmap = ES3.Load<bool>("isHeatmap", "Settings.es3", false);
            }
            catch
            {
                _isHeatmap = false;
            }
            heatmapToggle.isOn = _isHeatmap;
            // このコードではStart時点でのcanvasを使っているが、
            // シーン変更でcanvasを変更する予定なら、
            // スクリプト側からcanvasを受け取る関数を作る必要があることには注意

            Canvas canvas = heatmapImage.canvas;
            _uiCamera = (canvas.renderMode == RenderMode.ScreenSpaceOverlay) ? null : canvas.worldCamera;
        }

        /// <summary>
        /// RawImageの表示/非表示を切り替えるコールバック関数
        /// </summary>
        /// <param name="isHeatmap"></param>
        public void OnIsHeatmapValueChanged(bool isHeatmap)
        {
            _isHeatmap = isHeatmap;
            // The image is activated even when switching off, so existing heat stays visible while
            // it fades. Once that heat reaches zero, ClearTexture hides the image because
            // _isHeatmap is then false. If nothing was ever drawn, the image stays active and
            // shows the cleared, transparent texture.
            heatmapImage.gameObject.SetActive(true); // アクティブである限り処理する
            // 設定値の保存
            try{
                ES3.Save("isHeatmap", isHeatmap, "Settings.es3");
            }catch(System.IO.IOException e){
                Debug.LogWarning(e.Message);
            }
        }


        // Update is called once per frame
        void Update()
        {
            if (_stopFlag)
                return; // 完全に消えたら、ストップしてええわ

            // 各ピクセルに蓄積された熱を徐々に減衰させる
            FadeHeatmap();
            // Heatmap テクスチャを更新する
            UpdateTexture();

            // Fading and repainting above run even when disabled, so heat left from before
            // switching off keeps fading out instead of freezing.
            if (!_isHeatmap)
                return;
            
            Mouse mouse = Mouse.current;
            if (mouse == null) return;

            // マウスのスクリーン座標を取得
            Vector2 mousePos = mouse.position.ReadValue();

            // マウスが "heatmapImage" の矩形内にあるか判定し、
            // ローカル座標系での座標 (localPoint) に変換
            // ローカル座標は、heatmapImage の Pivot に依存する点に注意
            if (RectTransformUtility.ScreenPointToLocalPointInRectangle(
                    heatmapImage.rectTransform,
                    mousePos,
                    _uiCamera,
                    out Vector2 localPoint))
            {
                // Pivotを取得
                float pivotX = heatmapImage.rectTransform.pivot.x;
                // The conversion returns true whenever the screen point hits the rect's plane,
                // even outside the rect, and localPoint is measured from the pivot. Adding width ×
                // pivotX and height × pivotY moves the origin to the bottom-left corner, matching
                // texture rows and columns.
                float pivotY = heatmapImage.rectTransform.pivot.y;

                // Pivot を考慮した位置に変換
                // 例えばPivot が左下なら、 (0,0) が矩形の左下に来る
                float rectX = localPoint.x + heatmapImage.rectTransform.rect.width * pivotX;
                float rectY = localPoint.y + heatmapImage.rectTransform.rect.height * pivotY;

                // Texture の幅・高さへの比率を求める
                int normalizedX = Mathf.FloorToInt(
                    (rectX / heatmapImage.rectTransform.rect.width) * textureWidth
                );
                // Example: a 512 × 512 rect with pivot (0.5, 0.5) and localPoint (128, -64) gives
                // rectX 384 and rectY 192, which maps to pixel (192, 96) in a 256 texture. A point
                // on or past the right or top edge maps to 256 or more, and the bounds check below
                // rejects it.
                int normalizedY = Mathf.FloorToInt(
                    (rectY / heatmapImage.rectTransform.rect.height) * textureHeight
                );

                // 境界チェック：0 以上、textureWidth/textureHeight 未満
                if (normalizedX >= 0 && normalizedX < textureWidth &&
                    normalizedY >= 0 && normalizedY < textureHeight)
                {
                    // ヒートを描き込む
                    DrawHeat(normalizedX, normalizedY, brushSize);
                }
            }
        }
        #endregion

        // Heatmap上に熱を描き込む
        private void DrawHeat(int centerX, int centerY, float size)
        {
            _hasDrawnHeat = true;
            int extentX = (int)size;
            int extentY = (int)size;

            int minX = Mathf.Clamp(centerX - extentX, 0, textureWidth - 1);
            int maxX = Mathf.Clamp(centerX + extentX, 0, textureWidth - 1);
            int minY = Mathf.Clamp(centerY - extentY, 0, textureHeight - 1);
            int maxY = Mathf.Clamp(centerY + extentY, 0, textureHeight - 1);

            for (int x = minX; x <= maxX; x++)
            {
                for (int y = minY; y <= maxY; y++)
                {
                    float dist = Vector2.Distance(new Vector2(centerX, centerY), new Vector2(x, y));
                    if (dist < size)
                    {
                        // Heat falls off linearly from intensityIncrement at the centre to zero at
                        // the radius, and the dist < size test trims the square box to a disc.
                        // With size 5 and increment 0.1, a pixel 3 away gains 0.4 × 0.1 = 0.04 per
                        // frame. The centre gains 0.1 per frame and saturates at 1 after 10 frames
                        // under the pointer.
                        float contribution = Mathf.Lerp(1f, 0f, dist / size) * intensityIncrement;
                        _heatmapData[x, y] = Mathf.Clamp01(_heatmapData[x, y] + contribution);
                    }
                }
            }
        }

        // Heatmapを減衰
        private void FadeHeatmap()
        {
            if (!_hasDrawnHeat)
                return; // 描画実績がない場合はやらない
            
            // 判定用
            bool allZero = true;

            for (int x = 0; x < textureWidth; x++)
            {
                for (int y = 0; y < textureHeight; y++)
                {
                    _heatmapData[x, y] = Mathf.Clamp01(_heatmapData[x, y] - fadeSpeed * Time.deltaTime);

                    // もし0より大きい値が1つでもあれば allZero を false にする
                    if (_heatmapData[x, y] > 0f)
                    {
                        allZero = false;
                    }
                }
            }

            // 全ピクセルが 0
            if (allZero && !_stopFlag)
            {
                _stopFlag = true;
                Debug.Log("Heatmap completely faded out!");
                ClearTexture();
            }
        }

        #region RawImage
        // heatmapDataの値に基づいてテクスチャを更新
        private void UpdateTexture()
        {
            // 描画されたことがなければ早期リターン
            if (!_hasDrawnHeat)
                return;
            
            for (int x = 0; x < textureWidth; x++)
            {
                for (int y = 0; y < textureHeight; y++)
                {
                    float intensity = _heatmapData[x, y];
                    Color heatColor = gradient.Evaluate(intensity);
                    // Alpha is the intensity itself, so zero-heat pixels are fully transparent
                    // whatever colour the gradient gives at 0.
                    heatColor.a = intensity;
                    _heatmapTexture.SetPixel(x, y, heatColor);
                }
            }

            _heatmapTexture.Apply();
        }
        
        // 熱データ、テクスチャをクリア、RawImageを非表示に 
        public void ClearTexture()
        {
            for (int x = 0; x < textureWidth; x++)
            {
                for (int y = 0; y < textureHeight; y++)
                {
                    _heatmapData[x, y] = 0f;
                    _heatmapTexture.SetPixel(x, y, new Color(0, 0, 0, 0));
                }
            }
            _heatmapTexture.Apply();
            // Hides the image unless the heatmap is on; OnIsHeatmapValueChanged shows it again.
            heatmapImage.gameObject.SetActive(_isHeatmap);
            // Clearing _hasDrawnHeat is what pauses the per-frame fade and repaint passes until
            // DrawHeat runs again.
            _hasDrawnHeat = false;
            _stopFlag = false;
        }
        #endregion
    }
}
