// Stand-ins for UnityEngine's built-in components: Canvas, Camera, physics (Rigidbody moves by its velocity,
// nothing else is simulated), rendering, audio (values stored, nothing played), Animator (parameters and the
// state last played), particles and lights.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    // ------------------------------------------------------------ canvas

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode = RenderMode.ScreenSpaceOverlay;
        public Camera worldCamera;
        public int sortingOrder;
        public bool overrideSorting;
        public float planeDistance = 100f;
        public float scaleFactor { get; set; } = 1f;
        public string sortingLayerName { get; set; } = "Default";
        public bool isRootCanvas => transform.parent == null || transform.parent.GetComponentInParent<Canvas>() == null;
        public Canvas rootCanvas
        {
            get
            {
                var c = this;
                for (var t = transform.parent; t != null; t = t.parent)
                    if (t.GetComponent<Canvas>() is { } p) c = p;
                return c;
            }
        }

        /// <summary>A screen-space root canvas sits at the screen's centre, world units being pixels.</summary>
        internal static void SyncScreenCanvases()
        {
            foreach (var c in Engine.FindObjects<Canvas>(true).ToList())
                if (c.transform is RectTransform rt && rt.IsScreenCanvas)
                    rt._localPosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
        }

        internal override void OnEngineEnable() => SyncScreenCanvases();
        public static void ForceUpdateCanvases() => RaiseWillRender();

        public delegate void WillRenderCanvases();
        /// <summary>Raised once a frame, after LateUpdate, before the (stand-in) rendering.</summary>
        public static event WillRenderCanvases willRenderCanvases;
        internal static void RaiseWillRender() => willRenderCanvases?.Invoke();
        internal static void ClearHandlers() => willRenderCanvases = null;
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
        public bool ignoreParentGroups;
    }

    public sealed class CanvasRenderer : Component
    {
        private float _alpha = 1f;
        private Color _color = Color.white;
        public bool cull { get; set; }
        public void SetAlpha(float a) => _alpha = a;
        public float GetAlpha() => _alpha;
        public void SetColor(Color c) => _color = c;
        public Color GetColor() => _color;
        private Mesh _mesh;
        public void SetMesh(Mesh mesh) => _mesh = mesh;
        public Mesh GetMesh() => _mesh;
        public void Clear() { }
    }

    // ------------------------------------------------------------ camera

    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public sealed class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public float depth;
        public int cullingMask = -1;
        public Color backgroundColor = Color.black;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public RenderTexture targetTexture;
        private float? _aspect;
        public float aspect { get => _aspect ?? (float)Screen.width / Screen.height; set => _aspect = value; }
        public int pixelWidth => targetTexture != null ? targetTexture.width : Screen.width;
        public int pixelHeight => targetTexture != null ? targetTexture.height : Screen.height;

        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main => Engine.FindObjects<Camera>(false).FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));
        public static Camera[] allCameras => Engine.FindObjects<Camera>(false).Where(c => c.enabled).ToArray();

        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            var local = transform.InverseTransformPoint(world);
            var s = transform.lossyScale;
            local = new Vector3(local.x * s.x, local.y * s.y, local.z * s.z);
            float nx, ny;
            if (orthographic)
            {
                nx = local.x / (orthographicSize * aspect);
                ny = local.y / orthographicSize;
            }
            else
            {
                var f = 1f / MathF.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
                var z = Math.Abs(local.z) < 1e-6f ? 1e-6f : local.z;
                nx = local.x * f / aspect / z;
                ny = local.y * f / z;
            }
            return new Vector3((nx + 1f) * 0.5f * pixelWidth, (ny + 1f) * 0.5f * pixelHeight, local.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 screen)
        {
            var nx = screen.x / pixelWidth * 2f - 1f;
            var ny = screen.y / pixelHeight * 2f - 1f;
            Vector3 local;
            if (orthographic) local = new Vector3(nx * orthographicSize * aspect, ny * orthographicSize, screen.z);
            else
            {
                var f = 1f / MathF.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
                local = new Vector3(nx * aspect / f * screen.z, ny / f * screen.z, screen.z);
            }
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToViewportPoint(Vector3 world)
        {
            var p = WorldToScreenPoint(world);
            return new Vector3(p.x / pixelWidth, p.y / pixelHeight, p.z);
        }

        public Ray ScreenPointToRay(Vector3 screen)
        {
            var origin = orthographic ? ScreenToWorldPoint(new Vector3(screen.x, screen.y, nearClipPlane)) : transform.position;
            var far = ScreenToWorldPoint(new Vector3(screen.x, screen.y, nearClipPlane + 1f));
            return new Ray(origin, orthographic ? transform.forward : far - origin);
        }

        public void Render() { }
    }

    // ------------------------------------------------------------ physics

    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }
    public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic, ContinuousSpeculative }
    public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }
    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }
    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16,
        FreezeRotationY = 32, FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    public sealed class Rigidbody : Component
    {
        public float mass = 1f;
        public bool isKinematic;
        public bool useGravity = true;
        public bool freezeRotation;
        public float linearDamping;
        public float angularDamping = 0.05f;
        public RigidbodyConstraints constraints;
        public CollisionDetectionMode collisionDetectionMode;
        public RigidbodyInterpolation interpolation;
        public Vector3 linearVelocity;
        public Vector3 angularVelocity;
        public Vector3 velocity { get => linearVelocity; set => linearVelocity = value; }
        public float drag { get => linearDamping; set => linearDamping = value; }
        public float angularDrag { get => angularDamping; set => angularDamping = value; }
        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }
        public bool detectCollisions { get; set; } = true;

        public void AddForce(Vector3 force) => AddForce(force, ForceMode.Force);
        public void AddForce(float x, float y, float z) => AddForce(new Vector3(x, y, z), ForceMode.Force);
        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (isKinematic) return;
            var m = mass <= 0 ? 1f : mass;
            linearVelocity += mode switch
            {
                ForceMode.Force => force / m * Time.fixedDeltaTime,
                ForceMode.Acceleration => force * Time.fixedDeltaTime,
                ForceMode.Impulse => force / m,
                _ => force
            };
        }
        public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) => AddForce(transform.rotation * force, mode);
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { }
        public void AddExplosionForce(float force, Vector3 position, float radius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
        {
            var d = transform.position - position;
            if (d.magnitude <= radius) AddForce(d.normalized * force, mode);
        }
        public void MovePosition(Vector3 p) => transform.position = p;
        public void MoveRotation(Quaternion r) => transform.rotation = r;
        public void Sleep() { linearVelocity = Vector3.zero; angularVelocity = Vector3.zero; }
        public void WakeUp() { }
        public bool IsSleeping() => linearVelocity == Vector3.zero;

        /// <summary>One fixed step: each non-kinematic body moves by its velocity (no gravity, no contacts).</summary>
        internal static void StepAll(float dt)
        {
            foreach (var rb in Engine.FindObjects<Rigidbody>(false).ToList())
            {
                if (rb.isKinematic || rb.linearVelocity == Vector3.zero) continue;
                var v = rb.linearVelocity;
                if ((rb.constraints & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0;
                if ((rb.constraints & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0;
                if ((rb.constraints & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0;
                rb.transform.position += v * dt;
            }
        }
    }

    public class PhysicsMaterial : Object
    {
        public float dynamicFriction = 0.6f, staticFriction = 0.6f, bounciness;
    }

    public class Collider : Component
    {
        private bool _enabled = true;
        public bool enabled { get => _enabled; set => _enabled = value; }
        public bool isTrigger;
        public PhysicsMaterial material;
        public PhysicsMaterial sharedMaterial;
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        public Bounds bounds => new(transform.position, Vector3.one);
        public Vector3 ClosestPoint(Vector3 p) => transform.position;
    }
    public sealed class BoxCollider : Collider { public Vector3 center; public Vector3 size = Vector3.one; }
    public sealed class SphereCollider : Collider { public Vector3 center; public float radius = 0.5f; }
    public sealed class CapsuleCollider : Collider { public Vector3 center; public float radius = 0.5f; public float height = 2f; public int direction = 1; }
    public sealed class MeshCollider : Collider { public Mesh sharedMesh; public bool convex; }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public Collider thisCollider { get; internal set; }
        public Collider otherCollider { get; internal set; }
        public float separation => 0f;
    }

    /// <summary>What one side of a contact learns about the other.</summary>
    public class Collision
    {
        public GameObject gameObject { get; internal set; }
        public Collider collider { get; internal set; }
        public Transform transform => gameObject.transform;
        public Rigidbody rigidbody => gameObject.GetComponent<Rigidbody>();
        public Vector3 relativeVelocity { get; internal set; }
        public ContactPoint[] contacts { get; internal set; } = Array.Empty<ContactPoint>();
        public int contactCount => contacts.Length;
        public ContactPoint GetContact(int index) => contacts[index];
        public Vector3 impulse => Vector3.zero;

        internal Collision(GameObject self, GameObject other)
        {
            gameObject = other;
            collider = other.GetComponent<Collider>();
            var p = (self.transform.position + other.transform.position) * 0.5f;
            var n = (self.transform.position - other.transform.position).normalized;
            contacts = new[] { new ContactPoint { point = p, normal = n, thisCollider = self.GetComponent<Collider>(), otherCollider = collider } };
            var rs = self.GetComponent<Rigidbody>(); var ro = other.GetComponent<Rigidbody>();
            relativeVelocity = (ro ? ro.linearVelocity : Vector3.zero) - (rs ? rs.linearVelocity : Vector3.zero);
        }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
        public Vector3 GetPoint(float d) => origin + direction * d;
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
        public Transform transform => collider ? collider.transform : null;
        public Rigidbody rigidbody => collider ? collider.attachedRigidbody : null;
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new() { value = v };
        public static int GetMask(params string[] names) => 0;
        public static int NameToLayer(string name) => name == "Default" ? 0 : -1;
        public static string LayerToName(int layer) => layer == 0 ? "Default" : "";
    }

    /// <summary>Nothing is simulated: rays hit nothing. Contacts come from Physics.Collide/Touch (the example's commands).</summary>
    public static class Physics
    {
        public static Vector3 gravity { get; set; } = new(0, -9.81f, 0);
        public const int DefaultRaycastLayers = -5;
        public const int AllLayers = -1;

        public static bool Raycast(Ray ray, out RaycastHit hit) { hit = default; return false; }
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) { hit = default; return false; }
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask) { hit = default; return false; }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance) { hit = default; return false; }
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) => false;
        public static bool Raycast(Ray ray, float maxDistance) => false;
        public static RaycastHit[] RaycastAll(Ray ray) => Array.Empty<RaycastHit>();
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance) => Array.Empty<RaycastHit>();
        public static Collider[] OverlapSphere(Vector3 position, float radius) => Array.Empty<Collider>();
        public static void IgnoreCollision(Collider a, Collider b, bool ignore = true) { }

        /// <summary>Both objects get OnCollisionEnter, each with a Collision describing the other.</summary>
        public static void Collide(GameObject a, GameObject b)
        {
            Engine.SendMessage(a, "OnCollisionEnter", new Collision(a, b), SendMessageOptions.DontRequireReceiver);
            Engine.SendMessage(b, "OnCollisionEnter", new Collision(b, a), SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>Trigger contact: both get OnTriggerEnter, then OnTriggerStay, each with the other's collider.</summary>
        public static void Touch(GameObject a, GameObject b)
        {
            var colA = a.GetComponent<Collider>() ?? a.AddComponent<BoxCollider>();
            var colB = b.GetComponent<Collider>() ?? b.AddComponent<BoxCollider>();
            Engine.SendMessage(a, "OnTriggerEnter", colB, SendMessageOptions.DontRequireReceiver);
            Engine.SendMessage(b, "OnTriggerEnter", colA, SendMessageOptions.DontRequireReceiver);
            Engine.SendMessage(a, "OnTriggerStay", colB, SendMessageOptions.DontRequireReceiver);
            Engine.SendMessage(b, "OnTriggerStay", colA, SendMessageOptions.DontRequireReceiver);
        }
    }

    // ------------------------------------------------------------ rendering

    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Default = 7 }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp, Mirror, MirrorOnce }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public FilterMode filterMode { get; set; }
        public TextureWrapMode wrapMode { get; set; }
    }

    /// <summary>A real pixel buffer; EncodeToPNG writes a valid PNG of it.</summary>
    public sealed class Texture2D : Texture
    {
        private Color[] _pixels;
        public TextureFormat format { get; }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width; this.height = height; this.format = format;
            _pixels = new Color[Math.Max(0, width * height)];
        }
        public Color GetPixel(int x, int y) =>
            _pixels[Math.Clamp(y, 0, height - 1) * width + Math.Clamp(x, 0, width - 1)];
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) _pixels[y * width + x] = c; }
        public Color[] GetPixels() => (Color[])_pixels.Clone();
        public void SetPixels(Color[] colors) => Array.Copy(colors, _pixels, Math.Min(colors.Length, _pixels.Length));
        public Color32[] GetPixels32() => _pixels.Select(c => (Color32)c).ToArray();
        public void SetPixels32(Color32[] colors) { for (var i = 0; i < Math.Min(colors.Length, _pixels.Length); i++) _pixels[i] = colors[i]; }
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        public bool Reinitialize(int w, int h) { width = w; height = h; _pixels = new Color[w * h]; return true; }

        public byte[] EncodeToPNG()
        {
            var raw = new byte[height * (width * 4 + 1)];
            var i = 0;
            for (var y = height - 1; y >= 0; y--)
            {
                raw[i++] = 0;
                for (var x = 0; x < width; x++)
                {
                    Color32 c = _pixels[y * width + x];
                    raw[i++] = c.r; raw[i++] = c.g; raw[i++] = c.b; raw[i++] = c.a;
                }
            }
            using var ms = new System.IO.MemoryStream();
            ms.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var ihdr = new byte[13];
            WriteBE(ihdr, 0, (uint)width); WriteBE(ihdr, 4, (uint)height);
            ihdr[8] = 8; ihdr[9] = 6;
            Chunk(ms, "IHDR", ihdr);
            using (var z = new System.IO.MemoryStream())
            {
                using (var zs = new System.IO.Compression.ZLibStream(z, System.IO.Compression.CompressionLevel.Fastest, true)) zs.Write(raw);
                Chunk(ms, "IDAT", z.ToArray());
            }
            Chunk(ms, "IEND", Array.Empty<byte>());
            return ms.ToArray();
        }

        private static void WriteBE(byte[] b, int o, uint v) { b[o] = (byte)(v >> 24); b[o + 1] = (byte)(v >> 16); b[o + 2] = (byte)(v >> 8); b[o + 3] = (byte)v; }
        private static void Chunk(System.IO.Stream s, string type, byte[] data)
        {
            var head = new byte[8];
            WriteBE(head, 0, (uint)data.Length);
            for (var i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
            s.Write(head);
            s.Write(data);
            var crc = new byte[4];
            WriteBE(crc, 0, Crc(head.AsSpan(4).ToArray().Concat(data).ToArray()));
            s.Write(crc);
        }
        private static uint Crc(byte[] bytes)
        {
            var c = 0xffffffffu;
            foreach (var b in bytes)
            {
                c ^= b;
                for (var k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xedb88320u ^ (c >> 1) : c >> 1;
            }
            return c ^ 0xffffffffu;
        }
    }

    public sealed class RenderTexture : Texture
    {
        public RenderTextureFormat format { get; }
        public int depth { get; set; }
        public bool useMipMap { get; set; }
        public int anisoLevel { get; set; }
        public bool autoGenerateMips { get; set; }
        public bool IsCreated() => _created;
        private bool _created;
        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width; this.height = height; this.depth = depth; this.format = format;
        }
        public bool Create() { _created = true; return true; }
        public void Release() { _created = false; }
        public static RenderTexture active { get; set; }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; internal set; }
        public Rect rect { get; internal set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new() { texture = texture, rect = rect };
    }

    public sealed class Shader : Object
    {
        public static Shader Find(string name) => new() { name = name };
        public static int PropertyToID(string name) => name.GetHashCode();
    }

    public class Material : Object
    {
        private readonly Dictionary<string, object> _props = new();
        private readonly HashSet<string> _keywords = new();
        public Shader shader { get; set; }
        public int renderQueue { get; set; } = -1;
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            shader = source.shader; name = source.name; renderQueue = source.renderQueue;
            foreach (var kv in source._props) _props[kv.Key] = kv.Value;
            foreach (var k in source._keywords) _keywords.Add(k);
        }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public bool HasProperty(string n) => _props.ContainsKey(n) || n == "_Color" || n == "_Mode";
        public void SetColor(string n, Color c) => _props[n] = c;
        public Color GetColor(string n) => _props.TryGetValue(n, out var v) && v is Color c ? c : Color.white;
        public void SetFloat(string n, float f) => _props[n] = f;
        public float GetFloat(string n) => _props.TryGetValue(n, out var v) && v is float f ? f : 0f;
        public void SetInt(string n, int i) => _props[n] = (float)i;
        public int GetInt(string n) => (int)GetFloat(n);
        public void SetTexture(string n, Texture t) => _props[n] = t;
        public Texture GetTexture(string n) => _props.TryGetValue(n, out var v) ? v as Texture : null;
        public void SetVector(string n, Vector4 v) => _props[n] = v;
        public void SetOverrideTag(string tag, string value) => _props["tag:" + tag] = value;
        public string GetTag(string tag, bool searchFallbacks) => _props.TryGetValue("tag:" + tag, out var v) ? (string)v : "";
        public void EnableKeyword(string k) => _keywords.Add(k);
        public void DisableKeyword(string k) => _keywords.Remove(k);
        public bool IsKeywordEnabled(string k) => _keywords.Contains(k);
    }

    public class Renderer : Component
    {
        private bool _enabled = true;
        private Material[] _materials;
        public bool enabled { get => _enabled; set => _enabled = value; }
        public bool isVisible => _enabled && gameObject.activeInHierarchy;
        public int sortingOrder { get; set; }
        public Bounds bounds => new(transform.position, Vector3.one);
        public bool receiveShadows { get; set; } = true;

        /// <summary>Instance materials, made on first access as Unity does (one plain material when none is set).</summary>
        public Material[] materials
        {
            get => _materials ??= new[] { new Material((Shader)null) { name = gameObject.name + " (Instance)" } };
            set => _materials = value;
        }
        public Material material { get => materials.Length > 0 ? materials[0] : null; set => materials = new[] { value }; }
        public Material[] sharedMaterials { get => materials; set => materials = value; }
        public Material sharedMaterial { get => material; set => material = value; }
    }
    public sealed class MeshRenderer : Renderer { }
    public sealed class SkinnedMeshRenderer : Renderer { public Mesh sharedMesh; public Transform rootBone; }
    public sealed class LineRenderer : Renderer
    {
        private Vector3[] _positions = Array.Empty<Vector3>();
        public int positionCount { get => _positions.Length; set => Array.Resize(ref _positions, value); }
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public void SetPosition(int i, Vector3 p) => _positions[i] = p;
        public Vector3 GetPosition(int i) => _positions[i];
        public void SetPositions(Vector3[] ps) => _positions = (Vector3[])ps.Clone();
    }
    public sealed class TrailRenderer : Renderer
    {
        public float time = 5f;
        public bool emitting = true;
        public void Clear() { }
    }

    public sealed class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
        public Mesh sharedMesh { get => mesh; set => mesh = value; }
    }

    public sealed class Mesh : Object
    {
        private readonly List<int[]> _subMeshes = new() { Array.Empty<int>() };
        public Vector3[] vertices { get; set; } = Array.Empty<Vector3>();
        public Vector3[] normals { get; set; } = Array.Empty<Vector3>();
        public Vector2[] uv { get; set; } = Array.Empty<Vector2>();
        public Color[] colors { get; set; } = Array.Empty<Color>();
        public int vertexCount => vertices.Length;
        public int subMeshCount
        {
            get => _subMeshes.Count;
            set { while (_subMeshes.Count < value) _subMeshes.Add(Array.Empty<int>()); while (_subMeshes.Count > value) _subMeshes.RemoveAt(_subMeshes.Count - 1); }
        }
        public int[] triangles { get => _subMeshes.SelectMany(t => t).ToArray(); set { _subMeshes.Clear(); _subMeshes.Add((int[])value.Clone()); } }
        public int[] GetTriangles(int subMesh) => (int[])_subMeshes[subMesh].Clone();
        public void SetTriangles(int[] tris, int subMesh) { subMeshCount = Math.Max(subMeshCount, subMesh + 1); _subMeshes[subMesh] = (int[])tris.Clone(); }
        public void RecalculateNormals() { normals = new Vector3[vertices.Length]; }
        public void RecalculateBounds() { }
        public void Clear() { vertices = Array.Empty<Vector3>(); normals = Array.Empty<Vector3>(); uv = Array.Empty<Vector2>(); triangles = Array.Empty<int>(); }
    }

    public enum LightType { Spot, Directional, Point }
    public sealed class Light : Behaviour
    {
        public LightType type = LightType.Directional;
        public Color color = Color.white;
        public float intensity = 1f;
        public float range = 10f;
    }

    public static class SystemInfo
    {
        public static int maxTextureSize => 16384;
    }

    /// <summary>Immediate-mode GUI: nothing is drawn by the stand-in renderer.</summary>
    public static class GUI
    {
        public static void DrawTexture(Rect position, Texture image) { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }

    public enum GradientMode { Blend, Fixed }
    public struct GradientColorKey
    {
        public Color color; public float time;
        public GradientColorKey(Color color, float time) { this.color = color; this.time = time; }
    }
    public struct GradientAlphaKey
    {
        public float alpha; public float time;
        public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
    }

    /// <summary>Colour and alpha keys blended along 0..1, as Unity's Gradient evaluates them.</summary>
    [Serializable]
    public class Gradient
    {
        public GradientColorKey[] colorKeys = { new(Color.white, 0f), new(Color.white, 1f) };
        public GradientAlphaKey[] alphaKeys = { new(1f, 0f), new(1f, 1f) };
        public GradientMode mode = GradientMode.Blend;
        public void SetKeys(GradientColorKey[] c, GradientAlphaKey[] a) { colorKeys = c; alphaKeys = a; }
        /// <summary>Blends between the first keys at or after t and the ones before (keys in time order, as Unity keeps them).</summary>
        public Color Evaluate(float t)
        {
            var c = Color.white;
            var n = colorKeys.Length;
            if (n > 0)
            {
                var i = 0;
                while (i < n && t > colorKeys[i].time) i++;
                c = i == 0 ? colorKeys[0].color : i == n ? colorKeys[n - 1].color
                    : mode == GradientMode.Fixed ? colorKeys[i].color
                    : Color.LerpUnclamped(colorKeys[i - 1].color, colorKeys[i].color, Frac(colorKeys[i - 1].time, colorKeys[i].time, t));
            }
            n = alphaKeys.Length;
            if (n > 0)
            {
                var i = 0;
                while (i < n && t > alphaKeys[i].time) i++;
                c.a = i == 0 ? alphaKeys[0].alpha : i == n ? alphaKeys[n - 1].alpha
                    : mode == GradientMode.Fixed ? alphaKeys[i].alpha
                    : Mathf.LerpUnclamped(alphaKeys[i - 1].alpha, alphaKeys[i].alpha, Frac(alphaKeys[i - 1].time, alphaKeys[i].time, t));
            }
            return c;
        }

        private static float Frac(float a, float b, float t) => b - a <= 0 ? 1f : (t - a) / (b - a);
    }

    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys = Array.Empty<Keyframe>();
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
        public static AnimationCurve Linear(float t0, float v0, float t1, float v1) => new(new Keyframe(t0, v0), new Keyframe(t1, v1));
        public static AnimationCurve EaseInOut(float t0, float v0, float t1, float v1) => new(new Keyframe(t0, v0), new Keyframe(t1, v1));
        public float Evaluate(float t)
        {
            if (keys.Length == 0) return 0f;
            if (t <= keys[0].time) return keys[0].value;
            for (var i = 1; i < keys.Length; i++)
                if (t <= keys[i].time)
                    return Mathf.Lerp(keys[i - 1].value, keys[i].value, Mathf.InverseLerp(keys[i - 1].time, keys[i].time, t));
            return keys[^1].value;
        }
    }

    // ------------------------------------------------------------ particles

    public sealed class ParticleSystem : Component
    {
        public struct MainModule
        {
            internal ParticleSystem ps;
            public float duration { get => ps._duration; set => ps._duration = value; }
            public bool loop { get => ps._loop; set => ps._loop = value; }
            public MinMaxGradient startColor { get => ps._startColor; set => ps._startColor = value; }
            public MinMaxCurve startSize { get => ps._startSize; set => ps._startSize = value; }
            public MinMaxCurve startLifetime { get => ps._startLifetime; set => ps._startLifetime = value; }
            public MinMaxCurve startSpeed { get => ps._startSpeed; set => ps._startSpeed = value; }
            public float simulationSpeed { get => ps._simulationSpeed; set => ps._simulationSpeed = value; }
            public int maxParticles { get => ps._maxParticles; set => ps._maxParticles = value; }
            public bool playOnAwake { get => ps._playOnAwake; set => ps._playOnAwake = value; }
        }
        public struct EmissionModule
        {
            internal ParticleSystem ps;
            public bool enabled { get => ps._emission; set => ps._emission = value; }
            public MinMaxCurve rateOverTime { get => ps._rate; set => ps._rate = value; }
        }
        public struct MinMaxCurve
        {
            public float constant;
            public MinMaxCurve(float c) { constant = c; }
            public static implicit operator MinMaxCurve(float c) => new(c);
        }
        public struct MinMaxGradient
        {
            public Color color;
            public MinMaxGradient(Color c) { color = c; }
            public static implicit operator MinMaxGradient(Color c) => new(c);
        }
        public struct EmitParams
        {
            public Vector3 position { get; set; }
            public Color32 startColor { get; set; }
            public float startSize { get; set; }
            public float startLifetime { get; set; }
            public Vector3 velocity { get; set; }
        }

        internal float _duration = 5f, _simulationSpeed = 1f;
        internal bool _loop = true, _playOnAwake = true, _emission = true;
        internal int _maxParticles = 1000;
        internal MinMaxGradient _startColor = Color.white;
        internal MinMaxCurve _startSize = 1f, _startLifetime = 5f, _startSpeed = 5f, _rate = 10f;
        private bool _playing;
        public int particleCount { get; private set; }
        public MainModule main => new() { ps = this };
        public EmissionModule emission => new() { ps = this };
        public bool isPlaying => _playing;
        public bool isStopped => !_playing;
        public void Play() => _playing = true;
        public void Play(bool withChildren) => _playing = true;
        public void Stop() => _playing = false;
        public void Stop(bool withChildren) => _playing = false;
        public void Pause() => _playing = false;
        public void Clear() => particleCount = 0;
        public void Emit(int count) => particleCount = Math.Min(_maxParticles, particleCount + count);
        public void Emit(EmitParams p, int count) => Emit(count);
    }

    public sealed class ParticleSystemRenderer : Renderer { }

    // ------------------------------------------------------------ audio

    public sealed class AudioClip : Object
    {
        public float length { get; set; }
        public int samples { get; set; }
        public int channels { get; set; } = 2;
        public int frequency { get; set; } = 44100;
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new() { name = name, samples = lengthSamples, channels = channels, frequency = frequency, length = (float)lengthSamples / frequency };
    }

    /// <summary>Plays nothing; keeps the clip, volume and whether it was started, so scripts can read them.</summary>
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool mute;
        public bool playOnAwake = true;
        public float spatialBlend;
        public float time { get; set; }
        private float _startedAt = -1f;
        public bool isPlaying =>
            _startedAt >= 0f && clip != null && (loop || Time.unscaledTime - _startedAt < clip.length);
        public void Play() { _startedAt = Time.unscaledTime; time = 0f; }
        public void Play(ulong delay) => Play();
        public void PlayDelayed(float delay) => Play();
        public void PlayOneShot(AudioClip c) { }
        public void PlayOneShot(AudioClip c, float volumeScale) => PlayOneShot(c);
        public void Stop() => _startedAt = -1f;
        public void Pause() => _startedAt = -1f;
        public void UnPause() { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    // ------------------------------------------------------------ animation

    public sealed class AnimationClip : Object
    {
        public float length { get; set; } = 1f;
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip { get; internal set; }
        public float weight { get; internal set; }
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        internal float started;
        public bool IsName(string name) =>
            state != null && (state == name || "Base Layer." + state == name || state == "Base Layer." + name);
        public int shortNameHash => Animator.StringToHash(state?.Split('.').Last() ?? "");
        public int fullPathHash => Animator.StringToHash(state ?? "");
        public float normalizedTime => Time.time - started;
        public float length => 1f;
        public float speed => 1f;
        public bool loop => false;
        public bool IsTag(string tag) => false;
    }

    public class RuntimeAnimatorController : Object { }

    /// <summary>Parameters and the state last played; no state machine runs.</summary>
    public sealed class Animator : Behaviour
    {
        private readonly Dictionary<string, object> _params = new();
        private readonly HashSet<string> _triggers = new();
        private string _state;
        private float _stateStart;
        public float speed = 1f;
        public bool applyRootMotion;
        public RuntimeAnimatorController runtimeAnimatorController;
        public Avatar avatar;
        public AnimatorCullingMode cullingMode;
        public AnimatorUpdateMode updateMode;

        public static int StringToHash(string name) => name.GetHashCode();

        public void SetBool(string n, bool v) => _params[n] = v;
        public bool GetBool(string n) => _params.TryGetValue(n, out var v) && v is bool b && b;
        public void SetFloat(string n, float v) => _params[n] = v;
        public void SetFloat(string n, float v, float dampTime, float deltaTime) => _params[n] = v;
        public float GetFloat(string n) => _params.TryGetValue(n, out var v) && v is float f ? f : 0f;
        public void SetInteger(string n, int v) => _params[n] = v;
        public int GetInteger(string n) => _params.TryGetValue(n, out var v) && v is int i ? i : 0;
        public void SetTrigger(string n) => _triggers.Add(n);
        public void ResetTrigger(string n) => _triggers.Remove(n);
        /// <summary>Whether a trigger was set and not reset (the stand-in never consumes triggers).</summary>
        public bool IsTriggerSet(string n) => _triggers.Contains(n);

        public void Play(string stateName) => Play(stateName, -1, 0f);
        public void Play(string stateName, int layer) => Play(stateName, layer, 0f);
        public void Play(string stateName, int layer, float normalizedTime) { _state = stateName; _stateStart = Time.time; }
        public void CrossFade(string stateName, float duration) => Play(stateName);
        public void CrossFadeInFixedTime(string stateName, float duration) => Play(stateName);
        public string currentState => _state;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => new() { state = _state, started = _stateStart };
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layer) => default;
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layer) =>
            new[] { new AnimatorClipInfo { clip = new AnimationClip { name = _state?.Split('.').Last() ?? "" }, weight = 1f } };
        public bool IsInTransition(int layer) => false;
        public void Rebind() { _params.Clear(); _triggers.Clear(); _state = null; }
        public void Update(float deltaTime) { }
    }
    public sealed class Avatar : Object { }
    public enum AnimatorCullingMode { AlwaysAnimate, CullUpdateTransforms, CullCompletely }
    public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }
}
