using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Heatmaps
{
    /// <summary>
    /// Draws pointer positions in screen pixels as heat into a texture shown by a RawImage, the way
    /// HeatmapDrawer does: a round brush with linear falloff, coloured by the gradient, with the
    /// intensity as alpha.
    /// </summary>
    public class Heatmaps : MonoBehaviour
    {
        [Header("Assets")]
        [SerializeField] private RawImage heatmapImage;
        public Gradient gradient = new();

        [Header("Parameter")]
        [SerializeField] private int textureWidth = 256;
        [SerializeField] private int textureHeight = 144;
        [SerializeField] private float brushSize = 5f;
        [SerializeField] private float intensityIncrement = 0.1f;

        private Texture2D _texture;
        private float[,] _heat;

        private void Awake()
        {
            _texture = new Texture2D(textureWidth, textureHeight, TextureFormat.RGBA32, false);
            _heat = new float[textureWidth, textureHeight];
            heatmapImage.texture = _texture;
            Init();
        }

        /// <summary>
        /// Clears every cell and hides the image.
        /// </summary>
        public void Init()
        {
            System.Array.Clear(_heat, 0, _heat.Length);
            Apply(1f);
            heatmapImage.gameObject.SetActive(false);
        }

        /// <summary>
        /// Adds one brush stroke per coordinate. Example: on a 1920 x 1080 screen the point (960, 540)
        /// heats the texture cell (128, 72).
        /// </summary>
        /// <param name="coords">ポインタ座標（スクリーン座標）</param>
        /// <param name="screenSize">画面の幅と高さ</param>
        /// <param name="isClear">前回のヒートを消してから描くか</param>
        /// <param name="isVisible">画像を表示するか</param>
        /// <param name="isNormalize">最も熱いセルを1とするか</param>
        public void SetHeatmaps(List<Vector2> coords, int[] screenSize, bool isClear, bool isVisible, bool isNormalize)
        {
            if (isClear)
            {
                System.Array.Clear(_heat, 0, _heat.Length);
            }
            foreach (var coord in coords)
            {
                var x = Mathf.FloorToInt(coord.x / screenSize[0] * textureWidth);
                var y = Mathf.FloorToInt(coord.y / screenSize[1] * textureHeight);
                // Points off the screen are skipped, as HeatmapDrawer skips points off its image.
                if (x >= 0 && x < textureWidth && y >= 0 && y < textureHeight)
                {
                    DrawHeat(x, y);
                }
            }

            var max = 1f;
            if (isNormalize)
            {
                max = 0f;
                foreach (var h in _heat)
                {
                    max = Mathf.Max(max, h);
                }
            }
            Apply(max > 0f ? max : 1f);
            heatmapImage.gameObject.SetActive(isVisible);
        }

        private void DrawHeat(int centerX, int centerY)
        {
            var extent = (int)brushSize;
            for (var x = Mathf.Max(centerX - extent, 0); x <= Mathf.Min(centerX + extent, textureWidth - 1); x++)
            {
                for (var y = Mathf.Max(centerY - extent, 0); y <= Mathf.Min(centerY + extent, textureHeight - 1); y++)
                {
                    var dist = Vector2.Distance(new Vector2(centerX, centerY), new Vector2(x, y));
                    if (dist < brushSize)
                    {
                        _heat[x, y] = Mathf.Clamp01(_heat[x, y] + Mathf.Lerp(1f, 0f, dist / brushSize) * intensityIncrement);
                    }
                }
            }
        }

        /// <summary>
        /// Writes every cell to the texture, its intensity divided by max.
        /// </summary>
        private void Apply(float max)
        {
            for (var x = 0; x < textureWidth; x++)
            {
                for (var y = 0; y < textureHeight; y++)
                {
                    var intensity = _heat[x, y] / max;
                    var color = gradient.Evaluate(intensity);
                    color.a = intensity;
                    _texture.SetPixel(x, y, color);
                }
            }
            _texture.Apply();
        }
    }
}
