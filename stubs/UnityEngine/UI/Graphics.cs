// Stand-in for Unity UI's graphics: UIBehaviour, Graphic, MaskableGraphic, VertexHelper, UIVertex, Image, RawImage, Text,
// Outline, CanvasScaler and LayoutRebuilder. Meshes are really built (OnPopulateMesh) once a frame for dirty graphics.
using System.Collections.Generic;
using System.Linq;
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
        public Vector4 uv0;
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
        public void FillMesh(Mesh mesh)
        {
            mesh.Clear();
            mesh.vertices = _verts.Select(v => v.position).ToArray();
            mesh.colors = _verts.Select(v => (Color)v.color).ToArray();
            mesh.uv = _verts.Select(v => new Vector2(v.uv0.x, v.uv0.y)).ToArray();
            mesh.triangles = _indices.ToArray();
        }
    }

    /// <summary>Base of every UI graphic: colour, material, and a mesh rebuilt at the end of a frame when dirty.</summary>
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        private static readonly HashSet<Graphic> Dirty = new();
        static Graphic()
        {
            Engine.LateTick += RebuildDirty;
            Engine.Resetting += Dirty.Clear;
        }

        [SerializeField] private Color m_Color = Color.white;

        public virtual Color color { get => m_Color; set { m_Color = value; SetVerticesDirty(); } }
        public RectTransform rectTransform => transform as RectTransform;
        public Canvas canvas => GetComponentInParent<Canvas>();
        public CanvasRenderer canvasRenderer => GetComponent<CanvasRenderer>() ?? gameObject.AddComponent<CanvasRenderer>();

        /// <summary>Only the mesh is built here, so this equals SetVerticesDirty.</summary>
        public virtual void SetAllDirty() => SetVerticesDirty();
        public virtual void SetVerticesDirty() => Dirty.Add(this);

        protected virtual void OnEnable() => SetAllDirty();

        private static void RebuildDirty()
        {
            foreach (var g in Dirty.ToList())
            {
                Dirty.Remove(g);
                if (g == null || !g.IsActive()) continue; // enabling makes it dirty again
                try
                {
                    var vh = new VertexHelper();
                    g.OnPopulateMesh(vh);
                    var mesh = new Mesh { name = "UI Mesh" };
                    vh.FillMesh(mesh);
                    g.canvasRenderer.SetMesh(mesh);
                }
                catch (System.Exception e) { Engine.ReportException(e); }
            }
        }

        /// <summary>Default: one quad over the rect in the graphic's colour.</summary>
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            var r = rectTransform.rect;
            vh.Clear();
            for (var i = 0; i < 4; i++)
            {
                float u = i == 2 || i == 3 ? 1 : 0, v = i == 1 || i == 2 ? 1 : 0;
                vh.AddVert(new UIVertex { position = new Vector3(r.x + u * r.width, r.y + v * r.height), color = color, uv0 = new Vector4(u, v, 0, 0) });
            }
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        [SerializeField] private Sprite m_Sprite;
        public Sprite sprite { get => m_Sprite; set { m_Sprite = value; SetAllDirty(); } }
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
        public virtual string text { get => m_Text; set { m_Text = value ?? ""; SetVerticesDirty(); } }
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
