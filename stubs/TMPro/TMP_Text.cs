// Stand-in for TextMeshPro's text components: TMP_Text, TextMeshProUGUI, TextMeshPro, TMP_FontAsset and TMP_TextInfo
// (characters counted with rich-text tags removed). Nothing is rasterised.
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_FontAsset : ScriptableObject { }

    public class TMP_TextInfo
    {
        public int characterCount;
        public int lineCount;
    }

    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] private string m_text = "";
        [SerializeField] private float m_fontSize = 36f;
        [SerializeField] private TMP_FontAsset m_fontAsset;
        private TMP_TextInfo _textInfo;
        private string _parsedFrom;

        public virtual string text { get => m_text; set => m_text = value; }
        public float alpha { get => color.a; set { var c = color; c.a = value; color = c; } }
        public float fontSize { get => m_fontSize; set => m_fontSize = value; }
        public TMP_FontAsset font { get => m_fontAsset; set => m_fontAsset = value; }

        /// <summary>Character and line counts of the text as shown, its tags removed.</summary>
        public TMP_TextInfo textInfo
        {
            get
            {
                if (_textInfo == null || _parsedFrom != m_text) ForceMeshUpdate();
                return _textInfo;
            }
        }

        public void ForceMeshUpdate()
        {
            _parsedFrom = m_text;
            var shown = Regex.Replace(m_text ?? "", "<[^>]*>", "");
            _textInfo = new TMP_TextInfo { characterCount = shown.Length, lineCount = shown.Length == 0 ? 0 : shown.Split('\n').Length };
        }

        /// <summary>One font-size line per line of text (no wrapping is simulated).</summary>
        public float preferredHeight => textInfo.lineCount * m_fontSize;
    }

    [RequireComponent(typeof(RectTransform))]
    public class TextMeshProUGUI : TMP_Text { }

    /// <summary>The 3D text component.</summary>
    public class TextMeshPro : TMP_Text { }
}
