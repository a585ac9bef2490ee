// Stand-in for DOTween's TextMesh Pro module: TMP_Text.DOFade and DOTweenTMPAnimator, which keeps each character's
// offset, rotation, scale and colour (nothing is rendered).
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Any character index, even one past the text's end, gets its own state and a tween here, and
    /// the values stay in this object. DOTween's animator writes them into the text's mesh and
    /// gives no tween for an invalid character.
    /// </summary>
    public static class ShortcutExtensionsTMPText
    {
        public static Tweener DOFade(this TMP_Text text, float endValue, float duration) =>
            ShortcutExtensions.Float(text, () => text.color.a, a => { var c = text.color; c.a = a; text.color = c; }, endValue, duration);
    }

    /// <summary>Per-character tweens of one text; a character starts unmoved, unscaled and in the text's colour.</summary>
    public class DOTweenTMPAnimator
    {
        private sealed class CharState
        {
            public Vector3 offset, rotation;
            public Vector3 scale = Vector3.one;
            public Color color;
        }

        private readonly Dictionary<int, CharState> _chars = new();
        private readonly TMP_Text _target;

        public TMP_TextInfo textInfo => _target.textInfo;

        public DOTweenTMPAnimator(TMP_Text target) => _target = target;

        private CharState Char(int i)
        {
            if (!_chars.TryGetValue(i, out var c)) _chars[i] = c = new CharState { color = _target.color };
            return c;
        }

        public Vector3 GetCharOffset(int charIndex) => Char(charIndex).offset;

        public Tweener DOOffsetChar(int charIndex, Vector3 endValue, float duration)
        {
            var c = Char(charIndex);
            return ShortcutExtensions.Vec(_target, () => c.offset, v => c.offset = v, endValue, duration);
        }

        public Tweener DORotateChar(int charIndex, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            var c = Char(charIndex);
            return ShortcutExtensions.Rotate(_target, () => c.rotation, v => c.rotation = v, () => endValue, duration, mode);
        }

        public Tweener DOScaleChar(int charIndex, float endValue, float duration)
        {
            var c = Char(charIndex);
            return ShortcutExtensions.Vec(_target, () => c.scale, v => c.scale = v, Vector3.one * endValue, duration);
        }

        public Tweener DOColorChar(int charIndex, Color endValue, float duration)
        {
            var c = Char(charIndex);
            return ShortcutExtensions.To(_target, () => c.color, v => c.color = v, endValue, duration, Color.LerpUnclamped);
        }

        public Tweener DOFadeChar(int charIndex, float endValue, float duration)
        {
            var c = Char(charIndex);
            return ShortcutExtensions.Float(_target, () => c.color.a, a => c.color.a = a, endValue, duration);
        }
    }
}
