// Stand-ins for UnityEngine's built-in components: Canvas, Camera, physics (Rigidbody moves by its velocity,
// nothing else is simulated), rendering, audio (nothing played), Animator (parameters and the state last played)
// and particles (nothing emitted).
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
        public float scaleFactor { get; set; } = 1f;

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
    }

    public sealed class CanvasRenderer : Component { }

    public sealed class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public float nearClipPlane = 0.3f;
        public RenderTexture targetTexture;
        private float? _aspect;
        public float aspect { get => _aspect ?? (float)Screen.width / Screen.height; set => _aspect = value; }
        public int pixelWidth => targetTexture != null ? targetTexture.width : Screen.width;
        public int pixelHeight => targetTexture != null ? targetTexture.height : Screen.height;

        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main => Engine.FindObjects<Camera>(false).FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));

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

        public Ray ScreenPointToRay(Vector3 screen)
        {
            // For a perspective camera the ray starts at the camera's position here, whereas Unity
            // starts it on the near plane; both lie on the same line through the pixel, so only
            // the origin differs.
            var origin = orthographic ? ScreenToWorldPoint(new Vector3(screen.x, screen.y, nearClipPlane)) : transform.position;
            var far = ScreenToWorldPoint(new Vector3(screen.x, screen.y, nearClipPlane + 1f));
            return new Ray(origin, orthographic ? transform.forward : far - origin);
        }
    }

    // ------------------------------------------------------------ physics

    public enum HumanBodyBones { Head = 10 }
    public enum ForceMode { Force = 0, Impulse = 1, Acceleration = 5 }

    public sealed class Rigidbody : Component
    {
        public float mass = 1f;
        public bool isKinematic;
        public bool useGravity = true;
        public Vector3 linearVelocity;
        public Vector3 position { get => transform.position; set => transform.position = value; }

        public void AddForce(Vector3 force) => AddForce(force, ForceMode.Force);
        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (isKinematic) return;
            var m = mass <= 0 ? 1f : mass;
            // The velocity changes at once here; Unity applies added forces during the next
            // physics step, so linearVelocity read right after AddForce still holds the old value
            // there.
            linearVelocity += mode switch
            {
                ForceMode.Force => force / m * Time.fixedDeltaTime,
                ForceMode.Acceleration => force * Time.fixedDeltaTime,
                ForceMode.Impulse => force / m,
                _ => force
            };
        }
        public void AddExplosionForce(float force, Vector3 position, float radius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
        {
            var d = transform.position - position;
            // Every body within radius gets the full force along the line from the centre, and
            // upwardsModifier is ignored; Unity weakens the force with distance and tilts it
            // upwards by upwardsModifier.
            if (d.magnitude <= radius) AddForce(d.normalized * force, mode);
        }

        /// <summary>One fixed step: each non-kinematic body moves by its velocity (no gravity, no contacts).</summary>
        internal static void StepAll(float dt)
        {
            foreach (var rb in Engine.FindObjects<Rigidbody>(false).ToList())
            {
                if (rb.isKinematic || rb.linearVelocity == Vector3.zero) continue;
                rb.transform.position += rb.linearVelocity * dt;
            }
        }
    }

    public class PhysicsMaterial : Object
    {
    }

    public class Collider : Component
    {
        private bool _enabled = true;
        public bool enabled { get => _enabled; set => _enabled = value; }
        public PhysicsMaterial material;
    }
    public sealed class BoxCollider : Collider { public Vector3 size = Vector3.one; }
    public sealed class CapsuleCollider : Collider { }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public Collider thisCollider { get; internal set; }
        public Collider otherCollider { get; internal set; }
    }

    /// <summary>What one side of a contact learns about the other.</summary>
    public class Collision
    {
        public GameObject gameObject { get; internal set; }
        public Collider collider { get; internal set; }
        public Vector3 relativeVelocity { get; internal set; }
        public ContactPoint[] contacts { get; internal set; } = Array.Empty<ContactPoint>();
        public ContactPoint GetContact(int index) => contacts[index];

        internal Collision(GameObject self, GameObject other)
        {
            gameObject = other;
            collider = other.GetComponent<Collider>();
            // The one contact sits midway between the two objects' positions, its normal pointing
            // from the other object towards this one; Unity derives contact points and normals
            // from the colliders' shapes.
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
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Collider collider { get; set; }
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask m) => m.value;
    }

    /// <summary>Nothing is simulated: rays hit nothing. Contacts come from Physics.Collide/Touch (the example's commands).</summary>
    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) { hit = default; return false; }
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask) { hit = default; return false; }
        public static RaycastHit[] RaycastAll(Ray ray) => Array.Empty<RaycastHit>();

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

    public enum TextureFormat { RGBA32 = 4 }
    public enum RenderTextureFormat { ARGB32 = 0 }
    public enum FilterMode { Bilinear }
    public enum TextureWrapMode { Clamp }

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
        /// <summary>
        /// Coordinates outside the texture are always clamped here; Unity clamps or repeats them
        /// according to wrapMode.
        /// </summary>
        public Color GetPixel(int x, int y) =>
            _pixels[Math.Clamp(y, 0, height - 1) * width + Math.Clamp(x, 0, width - 1)];
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) _pixels[y * width + x] = c; }
        public void Apply() { }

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
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width; this.height = height; this.depth = depth; this.format = format;
        }
        public bool Create() => true;
        public void Release() { }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; internal set; }
        public Rect rect { get; internal set; }
        /// <summary>
        /// pivot is dropped here, so the sprite keeps none; Unity's Sprite.Create keeps it and
        /// exposes it in pixels through the sprite's pivot property.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new() { texture = texture, rect = rect };
    }

    public sealed class Shader : Object
    {
    }

    public class Material : Object
    {
        private readonly Dictionary<string, object> _props = new();
        private readonly HashSet<string> _keywords = new();
        public Shader shader { get; set; }
        public int renderQueue { get; set; } = -1;
        public Material(Shader shader) { this.shader = shader; }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public void SetColor(string n, Color c) => _props[n] = c;
        public Color GetColor(string n) => _props.TryGetValue(n, out var v) && v is Color c ? c : Color.white;
        public void SetFloat(string n, float f) => _props[n] = f;
        public void SetInt(string n, int i) => _props[n] = (float)i;
        public void SetOverrideTag(string tag, string value) => _props["tag:" + tag] = value;
        public void EnableKeyword(string k) => _keywords.Add(k);
        public void DisableKeyword(string k) => _keywords.Remove(k);
    }

    public class Renderer : Component
    {
        private bool _enabled = true;
        private Material[] _materials;
        public bool enabled { get => _enabled; set => _enabled = value; }

        /// <summary>Instance materials, made on first access as Unity does (one plain material when none is set).</summary>
        public Material[] materials
        {
            get => _materials ??= new[] { new Material((Shader)null) { name = gameObject.name + " (Instance)" } };
            set => _materials = value;
        }
        public Material material { get => materials.Length > 0 ? materials[0] : null; set => materials = new[] { value }; }
    }
    public sealed class MeshRenderer : Renderer { }
    public sealed class SkinnedMeshRenderer : Renderer { public Mesh sharedMesh; }

    public sealed class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
    }

    public sealed class Mesh : Object
    {
        private readonly List<int[]> _subMeshes = new() { Array.Empty<int>() };
        public Vector3[] vertices { get; set; } = Array.Empty<Vector3>();
        public Vector3[] normals { get; set; } = Array.Empty<Vector3>();
        public Vector2[] uv { get; set; } = Array.Empty<Vector2>();
        public int subMeshCount
        {
            get => _subMeshes.Count;
            set { while (_subMeshes.Count < value) _subMeshes.Add(Array.Empty<int>()); while (_subMeshes.Count > value) _subMeshes.RemoveAt(_subMeshes.Count - 1); }
        }
        public int[] triangles { get => _subMeshes.SelectMany(t => t).ToArray(); set { _subMeshes.Clear(); _subMeshes.Add((int[])value.Clone()); } }
        public int[] GetTriangles(int subMesh) => (int[])_subMeshes[subMesh].Clone();
    }

    public static class SystemInfo
    {
        /// <summary>
        /// A fixed value here; Unity reports the largest texture the graphics device in use
        /// supports.
        /// </summary>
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

    // ------------------------------------------------------------ particles

    public sealed class ParticleSystem : Component { }

    // ------------------------------------------------------------ audio

    public sealed class AudioClip : Object
    {
        public float length { get; set; }
    }

    /// <summary>Plays nothing; keeps the clip it was given.</summary>
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public void Play() { }
        public void PlayOneShot(AudioClip c) { }
    }

    public sealed class AudioListener : Behaviour
    {
    }

    // ------------------------------------------------------------ animation

    public sealed class AnimationClip : Object
    {
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip { get; internal set; }
        public float weight { get; internal set; }
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        public bool IsName(string name) =>
            state != null && (state == name || "Base Layer." + state == name || state == "Base Layer." + name);
    }

    /// <summary>Parameters and the state last played; no state machine runs.</summary>
    public sealed class Animator : Behaviour
    {
        private readonly Dictionary<string, object> _params = new();
        private readonly HashSet<string> _triggers = new();
        private string _state;
        public float speed = 1f;

        public void SetBool(string n, bool v) => _params[n] = v;
        public bool GetBool(string n) => _params.TryGetValue(n, out var v) && v is bool b && b;
        public void SetFloat(string n, float v) => _params[n] = v;
        public void SetInteger(string n, int v) => _params[n] = v;
        public int GetInteger(string n) => _params.TryGetValue(n, out var v) && v is int i ? i : 0;
        public void SetTrigger(string n) => _triggers.Add(n);
        /// <summary>Whether a trigger was set and not reset (the stand-in never consumes triggers).</summary>
        public bool IsTriggerSet(string n) => _triggers.Contains(n);

        public void Play(string stateName) => Play(stateName, -1, 0f);
        /// <summary>
        /// layer and normalizedTime are ignored and only the name is kept; Unity starts that state
        /// on the given layer at the given normalized time.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime) => _state = stateName;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => new() { state = _state };
        /// <summary>
        /// Always one clip of weight 1, new on each call and named after the part of the state name
        /// after its last dot, with an empty name when nothing was played; Unity returns the clips
        /// the state actually plays, whose names need not match the state's.
        /// </summary>
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layer) =>
            new[] { new AnimatorClipInfo { clip = new AnimationClip { name = _state?.Split('.').Last() ?? "" }, weight = 1f } };
        public bool IsInTransition(int layer) => false;
        /// <summary>The stand-in has no humanoid avatar, so, as Unity does for a generic rig, no bone is found.</summary>
        public Transform GetBoneTransform(HumanBodyBones bone) => null;
    }
}
