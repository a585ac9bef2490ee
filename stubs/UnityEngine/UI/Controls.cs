// Stand-in for Unity UI's controls: Selectable, Button, Toggle, Slider and ScrollRect (with Unity's scroll-position maths).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        [SerializeField] private bool m_Interactable = true;
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }

        /// <summary>
        /// Only the stored flag is read. In Unity, a parent CanvasGroup that is not interactable
        /// also makes this false.
        /// </summary>
        public virtual bool IsInteractable() => m_Interactable;
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        [SerializeField] private ButtonClickedEvent m_OnClick = new();
        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }
    }

    public class Toggle : Selectable
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        [SerializeField] private bool m_IsOn;
        public ToggleEvent onValueChanged = new();

        /// <summary>Setting a new value raises onValueChanged.</summary>
        public bool isOn { get => m_IsOn; set => Set(value, true); }
        /// <summary>
        /// Unity also offers a public SetIsOnWithoutNotify; in this stub the path without
        /// notification is private and unused.
        /// </summary>
        private void Set(bool value, bool notify)
        {
            if (m_IsOn == value) return;
            m_IsOn = value;
            if (notify) onValueChanged.Invoke(m_IsOn);
        }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        [SerializeField] private float m_Value;
        public SliderEvent onValueChanged = new();
        /// <summary>Clamped to 0..1; a change raises onValueChanged.</summary>
        public float value { get => m_Value; set => Set(value); }
        private void Set(float v)
        {
            // The range is fixed at 0 to 1 because this stub has no minValue, maxValue or
            // wholeNumbers. Unity clamps to minValue..maxValue, which default to 0 and 1.
            v = Mathf.Clamp01(v);
            if (m_Value == v) return;
            m_Value = v;
            onValueChanged.Invoke(v);
        }
    }

    /// <summary>
    /// Scroll position from the content's and viewport's rects as Unity computes it; onValueChanged fires in
    /// LateUpdate when the content moved or either rect changed (no dragging, no inertia).
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour
    {
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
        public RectTransform content;
        public RectTransform viewport;
        public bool horizontal = true;
        public bool vertical = true;
        [SerializeField] private ScrollRectEvent m_OnValueChanged = new();
        public ScrollRectEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

        private Bounds _prevView, _prevContent;
        private Vector2 _prevPosition;
        private bool _hasPrev;

        private RectTransform viewRect => viewport != null ? viewport : transform as RectTransform;

        private Bounds ViewBounds { get { var r = viewRect.rect; return new Bounds(r.center, r.size); } }

        /// <summary>The content's corners in the view's space, grown to the view's size where smaller (about its pivot).</summary>
        private Bounds ContentBounds
        {
            get
            {
                var corners = new Vector3[4];
                content.GetWorldCorners(corners);
                var toView = viewRect.worldToLocalMatrix;
                Vector3 min = toView.MultiplyPoint3x4(corners[0]), max = min;
                foreach (var c in corners)
                {
                    var p = toView.MultiplyPoint3x4(c);
                    min = Vector3.Min(min, p); max = Vector3.Max(max, p);
                }
                var size = max - min; var center = (min + max) * 0.5f;
                var excess = ViewBounds.size - size;
                if (excess.x > 0) { center.x -= excess.x * (content.pivot.x - 0.5f); size.x = ViewBounds.size.x; }
                if (excess.y > 0) { center.y -= excess.y * (content.pivot.y - 0.5f); size.y = ViewBounds.size.y; }
                return new Bounds(center, size);
            }
        }

        public Vector2 normalizedPosition => new(GetNormalizedPosition(0), GetNormalizedPosition(1));

        private float GetNormalizedPosition(int axis)
        {
            Bounds view = ViewBounds, c = ContentBounds;
            if (c.size[axis] <= view.size[axis] || Mathf.Approximately(c.size[axis], view.size[axis]))
                return view.min[axis] > c.min[axis] ? 1 : 0;
            return (view.min[axis] - c.min[axis]) / (c.size[axis] - view.size[axis]);
        }

        /// <summary>As Unity's layout pass on enabling: the current state is taken as the last one, with no event.</summary>
        protected virtual void OnEnable() => _hasPrev = false;

        private void LateUpdate()
        {
            if (content == null) return;
            Bounds view = ViewBounds, c = ContentBounds;
            var moved = content.anchoredPosition;
            if (!_hasPrev || view.center != _prevView.center || view.size != _prevView.size || c.center != _prevContent.center
                || c.size != _prevContent.size || moved != _prevPosition)
            {
                var notify = _hasPrev;
                _prevView = view; _prevContent = c; _prevPosition = moved; _hasPrev = true;
                if (notify) onValueChanged.Invoke(normalizedPosition);
            }
        }
    }
}
