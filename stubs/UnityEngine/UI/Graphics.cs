// Stand-in for Unity UI's graphics: UIBehaviour, Graphic, MaskableGraphic, VertexHelper, UIVertex, Image, RawImage, Text,
// Outline, CanvasScaler and LayoutRebuilder. Nothing is drawn.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }
}

namespace UnityEngine.UI
{
    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
        public static UIVertex simpleVert => new() { color = Color.white };
    }

    /// <summary>Vertex and triangle lists that a Graphic fills in OnPopulateMesh.</summary>
    public class VertexHelper
    {
        private readonly List<UIVertex> _verts = new();
        private readonly List<int> _indices = new();
        public int currentVertCount => _verts.Count;
        public void Clear() { _verts.Clear(); _indices.Clear(); }
        public void AddVert(UIVertex v) => _verts.Add(v);
        public void AddTriangle(int i0, int i1, int i2) { _indices.Add(i0); _indices.Add(i1); _indices.Add(i2); }
    }

    /// <summary>Base of every UI graphic: its colour. Nothing is drawn, so no mesh is built and OnPopulateMesh is not called.</summary>
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;

        public virtual Color color { get => m_Color; set => m_Color = value; }
        public RectTransform rectTransform => transform as RectTransform;
        public Canvas canvas => GetComponentInParent<Canvas>();

        public virtual void SetVerticesDirty() { }

        protected virtual void OnPopulateMesh(VertexHelper vh) { }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        [SerializeField] private Sprite m_Sprite;
        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] private Texture m_Texture;
        public Texture texture { get => m_Texture; set => m_Texture = value; }
    }

    /// <summary>Legacy UI text: the string is stored; nothing is rasterised.</summary>
    public class Text : MaskableGraphic
    {
        [SerializeField] private string m_Text = "";
        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
    }

    /// <summary>A mesh effect; only its enabled switch is used.</summary>
    public class Outline : Behaviour { }

    public class CanvasScaler : Behaviour
    {
        public Vector2 referenceResolution = new(800, 600);
    }

    public static class LayoutRebuilder
    {
        /// <summary>No layout groups are simulated, so there is nothing to rebuild.</summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
    }
}
