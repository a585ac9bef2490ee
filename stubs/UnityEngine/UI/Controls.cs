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

        /// <summary>Interactable, and no CanvasGroup above says otherwise (up to one that ignores its parents).</summary>
        public virtual bool IsInteractable()
        {
            if (!m_Interactable) return false;
            for (var t = transform; t != null; t = t.parent)
            {
                var stop = false;
                foreach (var g in t.GetComponents<CanvasGroup>())
                {
                    if (g.enabled && !g.interactable) return false;
                    stop |= g.ignoreParentGroups;
                }
                if (stop) break;
            }
            return true;
        }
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
            v = Mathf.Clamp01(v);
            if (m_Value == v) return;
            m_Value = v;
            onValueChanged.Invoke(v);
        }
    }

    /// <summary>
    /// Scroll position from the content's and viewport's rects as Unity computes it; onValueChanged fires in
    /// LateUpdate when the content moved or either rect changed. Velocity carries on with deceleration and stops
    /// at the content's edge (no dragging).
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour
    {
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
        public RectTransform content;
        public RectTransform viewport;
        public bool horizontal = true;
        public bool vertical = true;
        public float decelerationRate = 0.135f;
        [SerializeField] private ScrollRectEvent m_OnValueChanged = new();
        public ScrollRectEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public Vector2 velocity { get; set; }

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
                if (content == null) return default;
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

        public Vector2 normalizedPosition
        {
            get => new(horizontalNormalizedPosition, verticalNormalizedPosition);
            set { SetNormalizedPosition(value.x, 0); SetNormalizedPosition(value.y, 1); }
        }
        public float horizontalNormalizedPosition { get => GetNormalizedPosition(0); set => SetNormalizedPosition(value, 0); }
        public float verticalNormalizedPosition { get => GetNormalizedPosition(1); set => SetNormalizedPosition(value, 1); }

        private float GetNormalizedPosition(int axis)
        {
            Bounds view = ViewBounds, c = ContentBounds;
            if (c.size[axis] <= view.size[axis] || Mathf.Approximately(c.size[axis], view.size[axis]))
                return view.min[axis] > c.min[axis] ? 1 : 0;
            return (view.min[axis] - c.min[axis]) / (c.size[axis] - view.size[axis]);
        }

        private void SetNormalizedPosition(float value, int axis)
        {
            if (content == null) return;
            Bounds view = ViewBounds, c = ContentBounds;
            var hidden = c.size[axis] - view.size[axis];
            var contentMin = view.min[axis] - value * hidden;
            var local = content.localPosition;
            var target = local[axis] + contentMin - c.min[axis];
            if (Mathf.Abs(local[axis] - target) <= 0.01f) return;
            local[axis] = target;
            content.localPosition = local;
            var v = velocity; v[axis] = 0; velocity = v;
        }

        /// <summary>As Unity's layout pass on enabling: the current state is taken as the last one, with no event.</summary>
        protected virtual void OnEnable() => _hasPrev = false;

        private void LateUpdate()
        {
            if (content == null) return;
            if (velocity != Vector2.zero)
            {
                var dt = Time.unscaledDeltaTime;
                var v = velocity;
                var pos = content.anchoredPosition;
                for (var axis = 0; axis < 2; axis++)
                {
                    if (axis == 0 ? !horizontal : !vertical) { v[axis] = 0; continue; }
                    v[axis] *= Mathf.Pow(decelerationRate, dt);
                    if (Mathf.Abs(v[axis]) < 1) v[axis] = 0;
                    pos[axis] += v[axis] * dt;
                }
                content.anchoredPosition = pos;
                // Where the content has run past the view's edge it is put back (the rest state of Unity's elastic pull).
                Bounds vb = ViewBounds, cb = ContentBounds;
                for (var axis = 0; axis < 2; axis++)
                {
                    var off = cb.max[axis] < vb.max[axis] ? vb.max[axis] - cb.max[axis] : cb.min[axis] > vb.min[axis] ? vb.min[axis] - cb.min[axis] : 0f;
                    if (off != 0) { pos[axis] += off; v[axis] = 0; }
                }
                velocity = v;
                content.anchoredPosition = pos;
            }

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
