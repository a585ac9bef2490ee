// Stand-in for TextMeshPro's text components: TMP_Text, TextMeshProUGUI, TextMeshPro, TMP_FontAsset and TMP_TextInfo
// (characters counted with rich-text tags removed). Nothing is rasterised.
using System.Text;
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
        // Tags TextMeshPro parses; anything else in angle brackets is shown as written.
        private static readonly Regex Tag = new(
            @"<(/?(b|i|u|s|sup|sub|mark|color|size|alpha|font|material|link|align|cspace|mspace|pos|voffset|indent|line-height|line-indent|margin|nobr|page|rotate|smallcaps|lowercase|uppercase|allcaps|style|width|gradient|font-weight)(=[^>]*)?|#[0-9a-fA-F]{3,8}|br|sprite[^>]*)>",
            RegexOptions.IgnoreCase);

        [SerializeField] private string m_text = "";
        [SerializeField] private float m_fontSize = 36f;
        [SerializeField] private TMP_FontAsset m_fontAsset;
        private TMP_TextInfo _textInfo;
        private string _parsedFrom;

        public virtual string text { get => m_text; set => m_text = value; }
        public float alpha { get => color.a; set { var c = color; c.a = value; color = c; } }
        public float fontSize { get => m_fontSize; set => m_fontSize = value; }
        public TMP_FontAsset font { get => m_fontAsset; set => m_fontAsset = value; }

        /// <summary>
        /// Character and line counts of the text as shown: tags removed, &lt;br&gt; and sprites one character each.
        /// </summary>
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
            var shown = new StringBuilder();
            var s = m_text ?? "";
            for (var i = 0; i < s.Length;)
            {
                var m = s[i] == '<' ? Tag.Match(s, i) : null;
                if (m != null && m.Success && m.Index == i)
                {
                    var name = m.Groups[1].Value.ToLowerInvariant();
                    if (name == "br") shown.Append('\n');
                    else if (name.StartsWith("sprite")) shown.Append('\uFFFC');
                    i += m.Length;
                }
                else shown.Append(s[i++]);
            }
            _textInfo = new TMP_TextInfo
            {
                characterCount = shown.Length, lineCount = shown.Length == 0 ? 0 : shown.ToString().Split('\n').Length
            };
        }

        /// <summary>One font-size line per line of text (no wrapping is simulated).</summary>
        public float preferredHeight => textInfo.lineCount * m_fontSize;
    }

    [RequireComponent(typeof(RectTransform))]
    public class TextMeshProUGUI : TMP_Text { }

    /// <summary>The 3D text component.</summary>
    public class TextMeshPro : TMP_Text { }
}
