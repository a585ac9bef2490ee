// Stand-in for the Unity player loop: object registry, lifecycle messages, frames, coroutines, Invoke timers,
// scene loading, serialized-field filling and Instantiate cloning. example/ and the tests drive it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Each frame advances by this one fixed step. FixedUpdate also uses it, scaled by
        /// timeScale, and runs once per frame. In Unity, FixedUpdate has its own fixed timestep
        /// (0.02 s by default) and may run zero or several times in one frame.
        /// </summary>
        public const float Step = 1f / 60f;
        public const string PersistentScene = "DontDestroyOnLoad";

        private static readonly List<GameObject> _roots = new();
        private static readonly List<MonoBehaviour> _behaviours = new();
        private static readonly List<Coroutine> _coroutines = new();
        private static readonly List<InvokeTimer> _invokes = new();
        private static readonly List<(Object obj, float at)> _pendingDestroy = new();
        private static readonly Dictionary<string, Action> _sceneSetups = new();
        private static readonly List<string> _sceneOrder = new();
        private static readonly Dictionary<(Type, string), MethodInfo> _methodCache = new();
        private static string _pendingScene;
        private static bool _loading;
        internal static string activeScene = "";
        internal static int activeSceneIndex = -1;

        /// <summary>Fired for every Debug message (message, type).</summary>
        public static event Action<string, LogType> Logged;
        /// <summary>Per-frame hooks of the stand-in libraries (DOTween and the like), run after Invoke timers.</summary>
        public static event Action LateTick;
        /// <summary>Run by Reset so that stand-in libraries drop their static state.</summary>
        public static event Action Resetting;
        /// <summary>Exceptions thrown by script methods; Unity logs them and goes on, and so does this loop.</summary>
        public static readonly List<Exception> Errors = new();
        public static bool QuitRequested { get; internal set; }

        /// <summary>Drops every object, timer and scene state, as a fresh player would start.</summary>
        public static void Reset()
        {
            foreach (var g in _roots.ToList()) DestroyNow(g);
            _roots.Clear(); _behaviours.Clear(); _coroutines.Clear(); _invokes.Clear(); _pendingDestroy.Clear();
            _pendingScene = null; _loading = false; activeScene = ""; activeSceneIndex = -1;
            _waits.Clear();
            Errors.Clear();
            QuitRequested = false;
            Time.Reset();
            Screen.width = 1920; Screen.height = 1080;
            Cursor.visible = true; Cursor.lockState = CursorLockMode.None;
            SceneManager.ClearHandlers();
            InputSystem.InputSystem.ResetDevices();
            Canvas.ClearHandlers();
            Resetting?.Invoke();
        }

        public static void RegisterScene(string name, Action setup)
        {
            if (!_sceneSetups.ContainsKey(name)) _sceneOrder.Add(name);
            _sceneSetups[name] = setup;
        }
        internal static int SceneIndex(string name) => _sceneOrder.IndexOf(name);

        // ---------------------------------------------------------------- logging

        internal static void Log(string message, LogType type)
        {
            Logged?.Invoke(message, type);
        }

        internal static void ReportException(Exception e)
        {
            if (e is TargetInvocationException { InnerException: not null } tie) e = tie.InnerException;
            Errors.Add(e);
            Log(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace, LogType.Exception);
        }

        // ---------------------------------------------------------------- registry

        internal static void Register(GameObject go, Transform t)
        {
            t._gameObject = go;
            go.transform = t;
            go._components.Add(t);
            go._scene = _loading ? activeScene : (activeScene.Length == 0 ? "" : activeScene);
            _roots.Add(go);
        }

        internal static void AddRoot(GameObject go) { if (!_roots.Contains(go)) _roots.Add(go); }
        internal static void RemoveRoot(GameObject go) => _roots.Remove(go);
        internal static void SetSceneRecursive(GameObject go, string scene)
        {
            foreach (var g in Subtree(go, true)) g._scene = scene;
        }

        /// <summary>Root objects in hierarchy order: the active scene's first, then DontDestroyOnLoad's.</summary>
        public static IEnumerable<GameObject> Roots =>
            _roots.Where(r => r._scene != PersistentScene).Concat(_roots.Where(r => r._scene == PersistentScene)).ToList();

        /// <summary>The object and its descendants, depth first in hierarchy order.</summary>
        public static IEnumerable<GameObject> Subtree(GameObject go, bool includeInactive)
        {
            if (go == null || (!includeInactive && !go.activeInHierarchy)) yield break;
            yield return go;
            foreach (var c in go.transform._children.ToList())
                foreach (var g in Subtree(c.gameObject, includeInactive))
                    yield return g;
        }

        /// <summary>Every live object in hierarchy order.</summary>
        public static IEnumerable<GameObject> AllObjects(bool includeInactive) =>
            Roots.SelectMany(r => Subtree(r, includeInactive)).ToList();

        internal static IEnumerable<T> FindObjects<T>(bool includeInactive) where T : Object
        {
            if (typeof(T) == typeof(GameObject)) return AllObjects(includeInactive).Cast<T>();
            return AllObjects(includeInactive).SelectMany(g => g._components).Where(c => !c._destroyed).OfType<T>();
        }

        /// <summary>GameObject.Find: an active object by name, or by a path ("a/b", "/root/b").</summary>
        internal static GameObject FindGameObject(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            if (!name.Contains('/')) return AllObjects(false).FirstOrDefault(g => g.name == name);
            var absolute = name.StartsWith("/");
            var parts = name.Trim('/').Split('/');
            var starts = absolute ? Roots.Where(r => r.activeInHierarchy) : AllObjects(false);
            foreach (var s in starts)
            {
                if (s.name != parts[0]) continue;
                var t = s.transform.Find(string.Join("/", parts.Skip(1)));
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }

        /// <summary>
        /// Objects addressed by a command: a name, or a path whose last part is the object's own name and whose
        /// earlier parts name its ancestors, nearest last (e.g. "ExitSystem/StartButton").
        /// </summary>
        public static IEnumerable<GameObject> FindByPath(string path, bool includeInactive)
        {
            var parts = path.Trim('/').Split('/');
            foreach (var g in AllObjects(includeInactive))
            {
                if (g.name != parts[^1]) continue;
                var t = g.transform._parent;
                var i = parts.Length - 2;
                for (; i >= 0 && t != null; t = t._parent)
                    if (t.gameObject.name == parts[i]) i--;
                if (i < 0) yield return g;
            }
        }

        // ---------------------------------------------------------------- components

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (go == null || go._destroyed) throw new NullReferenceException("AddComponent on a destroyed GameObject");
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (go.GetComponent(req.m_Type0) == null) AddComponent(go, req.m_Type0);
            if (type == typeof(Transform)) return go.transform;
            if (type == typeof(RectTransform))
            {
                if (go.transform is RectTransform existing) return existing;
                return ReplaceWithRect(go);
            }
            if (type.IsAbstract) throw new ArgumentException($"Cannot add abstract component {type.Name}");
            var c = (Component)Activator.CreateInstance(type, true);
            c._gameObject = go;
            go._components.Add(c);
            if (c is MonoBehaviour mb) _behaviours.Add(mb);
            if (c is Behaviour b && !_loading && go.activeInHierarchy) Activate(b);
            return c;
        }

        private static RectTransform ReplaceWithRect(GameObject go)
        {
            var old = go.transform;
            var rt = new RectTransform
            {
                _gameObject = go, _parent = old._parent, _localPosition = old._localPosition,
                _localRotation = old._localRotation, _localScale = old._localScale
            };
            rt._children.AddRange(old._children);
            foreach (var c in rt._children) c._parent = rt;
            if (old._parent != null) old._parent._children[old._parent._children.IndexOf(old)] = rt;
            go._components[go._components.IndexOf(old)] = rt;
            go.transform = rt;
            return rt;
        }

        // ---------------------------------------------------------------- lifecycle

        private static MethodInfo Method(Type type, string name)
        {
            if (_methodCache.TryGetValue((type, name), out var m)) return m;
            m = FindMethod(type, name);
            _methodCache[(type, name)] = m;
            return m;
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                var m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethodDefinition)
                    .OrderBy(x => x.GetParameters().Length).FirstOrDefault();
                if (m != null) return m;
            }
            return null;
        }

        /// <summary>Calls a message method (no parameters) if the object has one; exceptions are logged.</summary>
        internal static void CallMessage(Object target, string name)
        {
            var m = Method(target.GetType(), name);
            if (m == null || m.GetParameters().Length != 0) return;
            try
            {
                var r = m.Invoke(target, null);
                if (r is IEnumerator e && target is MonoBehaviour mb) StartCoroutine(mb, e);
            }
            catch (Exception e) { ReportException(e); }
        }

        /// <summary>Calls a method with one argument (or none), as SendMessage and engine callbacks do.</summary>
        internal static bool CallWithArg(Object target, string name, object arg)
        {
            var m = Method(target.GetType(), name);
            if (m == null) return false;
            try
            {
                var ps = m.GetParameters();
                object[] args = null;
                if (ps.Length == 1)
                {
                    var pt = ps[0].ParameterType;
                    var v = arg;
                    if (v != null && !pt.IsInstanceOfType(v)) v = Convert.ChangeType(v, pt);
                    if (v == null && pt.IsValueType) v = Activator.CreateInstance(pt);
                    args = new[] { v };
                }
                var r = m.Invoke(target, args);
                if (r is IEnumerator e && target is MonoBehaviour mb) StartCoroutine(mb, e);
            }
            catch (Exception e) { ReportException(e); }
            return true;
        }

        internal static bool SendMessage(GameObject go, string methodName, object value, SendMessageOptions options)
        {
            var found = false;
            if (go != null && go.activeInHierarchy)
                foreach (var c in go._components.OfType<MonoBehaviour>().ToList())
                    if (!c._destroyed) found |= CallWithArg(c, methodName, value);
            if (!found && options == SendMessageOptions.RequireReceiver)
                Debug.LogError($"SendMessage {methodName} has no receiver!");
            return found;
        }

        private static void Activate(Behaviour b)
        {
            if (b._destroyed || !b._gameObject.activeInHierarchy) return;
            if (b is MonoBehaviour mb)
            {
                if (!mb._awoken) { mb._awoken = true; CallMessage(mb, "Awake"); }
                if (mb._enabled && !mb._onEnableCalled && !mb._destroyed && mb._gameObject.activeInHierarchy)
                {
                    mb._onEnableCalled = true;
                    CallMessage(mb, "OnEnable");
                }
            }
            else if (b._enabled) b.OnEngineEnable();
        }

        private static void Deactivate(Behaviour b)
        {
            if (b is MonoBehaviour mb)
            {
                if (!mb._onEnableCalled) return;
                mb._onEnableCalled = false;
                CallMessage(mb, "OnDisable");
            }
            else b.OnEngineDisable();
        }

        internal static void SetEnabled(Behaviour b, bool value)
        {
            if (b._enabled == value) return;
            b._enabled = value;
            if (_loading || b._destroyed || !b._gameObject.activeInHierarchy) return;
            if (value) Activate(b); else Deactivate(b);
        }

        internal static void SetActive(GameObject go, bool value)
        {
            if (go._activeSelf == value || go._destroyed) return;
            var was = go.activeInHierarchy;
            go._activeSelf = value;
            ActiveChanged(go, was);
        }

        /// <summary>Sends Awake/OnEnable or OnDisable through a subtree whose activeInHierarchy changed.</summary>
        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            var now = go.activeInHierarchy;
            if (_loading || now == wasActive) return;
            if (now)
            {
                foreach (var g in Subtree(go, false).ToList())
                    foreach (var b in g._components.OfType<Behaviour>().ToList())
                        if (g.activeInHierarchy) Activate(b);
            }
            else
            {
                foreach (var g in SubtreeAll(go).ToList())
                {
                    if (!g._activeSelf && g != go) continue;
                    foreach (var b in g._components.OfType<Behaviour>().ToList()) Deactivate(b);
                    _coroutines.RemoveAll(c => c.owner != null && c.owner._gameObject == g && Stop(c));
                }
            }
        }

        private static bool Stop(Coroutine c) { c.done = true; return true; }

        private static IEnumerable<GameObject> SubtreeAll(GameObject go)
        {
            yield return go;
            foreach (var c in go.transform._children.ToList())
                if (c.gameObject._activeSelf)
                    foreach (var g in SubtreeAll(c.gameObject)) yield return g;
        }

        internal static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            var root = go.transform.root.gameObject;
            SetSceneRecursive(root, PersistentScene);
        }

        // ---------------------------------------------------------------- destruction

        internal static void Destroy(Object obj, float t)
        {
            if (obj is null || obj._destroyed) return;
            _pendingDestroy.Add((obj, Time.time + Math.Max(0f, t)));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj._destroyed) return;
            switch (obj)
            {
                case GameObject go:
                    var wasActive = go.activeInHierarchy;
                    foreach (var c in go.transform._children.ToList()) DestroyNow(c.gameObject);
                    foreach (var comp in go._components.ToList())
                    {
                        if (comp is Behaviour b && wasActive) Deactivate(b);
                        if (comp is MonoBehaviour mb && mb._awoken) CallMessage(mb, "OnDestroy");
                        KillComponent(comp);
                    }
                    if (go.transform._parent != null) go.transform._parent._children.Remove(go.transform);
                    _roots.Remove(go);
                    go._destroyed = true;
                    break;
                case Transform:
                    Debug.LogError("Destroying the transform component is not allowed.");
                    break;
                case Component comp:
                    if (comp is Behaviour b2 && comp._gameObject.activeInHierarchy) Deactivate(b2);
                    if (comp is MonoBehaviour mb2 && mb2._awoken) CallMessage(mb2, "OnDestroy");
                    KillComponent(comp);
                    comp._gameObject._components.Remove(comp);
                    break;
                default:
                    obj._destroyed = true;
                    break;
            }
        }

        private static void KillComponent(Component c)
        {
            c._destroyed = true;
            if (c is MonoBehaviour mb)
            {
                _behaviours.Remove(mb);
                _coroutines.RemoveAll(x => x.owner == mb && Stop(x));
                _invokes.RemoveAll(x => x.owner == mb);
            }
        }

        // ---------------------------------------------------------------- coroutines and Invoke

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{owner.name}' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine };
            _coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutine(MonoBehaviour owner, Coroutine c) { if (c != null) { c.done = true; _coroutines.Remove(c); } }

        private sealed class Wait
        {
            public object instruction;
            public float until = -1f;
            public bool endOfFrame;
            public int frame;
        }
        private static readonly Dictionary<Coroutine, Wait> _waits = new();

        /// <summary>Runs a coroutine until its next yield and records what it waits for.</summary>
        private static void Advance(Coroutine co)
        {
            bool more;
            try { more = !co.done && co.routine.MoveNext(); }
            catch (Exception e) { ReportException(e); more = false; }
            if (more)
            {
                var y = co.routine.Current;
                var w = new Wait { instruction = y, frame = Time.frameCount };
                switch (y)
                {
                    case WaitForSeconds ws: w.until = Time.time + ws.seconds; break;
                    case WaitForEndOfFrame: w.endOfFrame = true; break;
                }
                _waits[co] = w;
                return;
            }
            co.done = true;
            _waits.Remove(co);
            _coroutines.Remove(co);
        }

        private static bool Ready(Coroutine co, bool endOfFrame)
        {
            if (!_waits.TryGetValue(co, out var w)) return true;
            if (w.endOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            switch (w.instruction)
            {
                case null: return w.frame < Time.frameCount;
                case WaitForSeconds: return Time.time >= w.until - 1e-5f;
                case AsyncOperation op: return op.isDone;
                default: return w.frame < Time.frameCount;
            }
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in _coroutines.ToList())
            {
                if (co.done || co.owner == null || co.owner._destroyed) { _coroutines.Remove(co); continue; }
                if (!co.owner._gameObject.activeInHierarchy) continue;
                if (Ready(co, endOfFrame)) Advance(co);
            }
        }

        private sealed class InvokeTimer
        {
            public MonoBehaviour owner;
            public string method;
            public float at;
        }

        internal static void Invoke(MonoBehaviour owner, string method, float time) =>
            _invokes.Add(new InvokeTimer { owner = owner, method = method, at = Time.time + Math.Max(0, time) });

        internal static void CancelInvoke(MonoBehaviour owner, string method) =>
            _invokes.RemoveAll(i => ReferenceEquals(i.owner, owner) && i.method == method);

        private static void RunInvokes()
        {
            foreach (var inv in _invokes.OrderBy(i => i.at).ToList())
            {
                if (!_invokes.Contains(inv)) continue;
                if (inv.owner._destroyed) { _invokes.Remove(inv); continue; }
                if (Time.time < inv.at - 1e-5f || !inv.owner._gameObject.activeInHierarchy) continue;
                _invokes.Remove(inv);
                if (!CallWithArg(inv.owner, inv.method, null))
                    Debug.LogError($"Trying to Invoke method: {inv.owner.GetType().Name}.{inv.method} couldn't be called.");
            }
        }

        // ---------------------------------------------------------------- frames

        /// <summary>Runs one frame of the player loop.</summary>
        public static void Frame()
        {
            Time.BeginFrame(Step);
            InputSystem.InputSystem.BeginFrame();
            Canvas.SyncScreenCanvases();

            foreach (var mb in _behaviours.ToList())
                if (!mb._destroyed && !mb._started && mb.isActiveAndEnabled && mb._awoken)
                {
                    mb._started = true;
                    CallMessage(mb, "Start");
                }

            // FixedUpdate and the physics step run exactly once per frame here whenever timeScale
            // is above zero. Unity instead collects elapsed time and runs as many fixed steps as
            // fit, so it can run none or several in a single frame.
            if (Time.timeScale > 0f)
            {
                Time.inFixedTimeStep = true;
                Call("FixedUpdate");
                Rigidbody.StepAll(Step * Time.timeScale);
                Time.inFixedTimeStep = false;
            }
            Call("Update");
            RunCoroutines(false);
            RunInvokes();
            try { LateTick?.Invoke(); } catch (Exception e) { ReportException(e); }
            Call("LateUpdate");
            try { Canvas.RaiseWillRender(); } catch (Exception e) { ReportException(e); }
            RunCoroutines(true);

            foreach (var (obj, at) in _pendingDestroy.ToList())
                if (Time.time >= at - 1e-5f) { _pendingDestroy.Remove((obj, at)); DestroyNow(obj); }

            if (_pendingScene != null)
            {
                var s = _pendingScene;
                _pendingScene = null;
                DoLoadScene(s);
            }
        }

        private static void Call(string message)
        {
            foreach (var mb in _behaviours.ToList())
            {
                if (mb._destroyed || !mb._started || !mb.isActiveAndEnabled) continue;
                var m = Method(mb.GetType(), message);
                if (m == null || m.GetParameters().Length != 0) continue;
                try { m.Invoke(mb, null); }
                catch (Exception e) { ReportException(e); }
            }
        }

        /// <summary>Runs frames for the given seconds of unscaled time.</summary>
        public static void Run(float seconds)
        {
            var frames = (int)Math.Round(seconds / Step);
            for (var i = 0; i < frames && !QuitRequested; i++) Frame();
        }

        public static void Frames(int n)
        {
            for (var i = 0; i < n && !QuitRequested; i++) Frame();
        }

        // ---------------------------------------------------------------- scenes

        internal static void RequestLoad(string name) => _pendingScene = name;

        /// <summary>Loads a scene now (the player's first load, or a test's).</summary>
        public static void LoadSceneNow(string name) => DoLoadScene(name);

        private static void DoLoadScene(string name)
        {
            if (!_sceneSetups.TryGetValue(name, out var setup))
            {
                Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            var old = SceneManager.GetActiveScene();
            foreach (var g in _roots.Where(r => r._scene != PersistentScene).ToList()) DestroyNow(g);
            _pendingDestroy.RemoveAll(p => p.obj._destroyed);
            if (old.IsValid()) SceneManager.RaiseUnloaded(old);

            activeScene = name;
            activeSceneIndex = SceneIndex(name);
            Construct(setup);
            var scene = SceneManager.GetActiveScene();
            SceneManager.RaiseLoaded(scene, old);
        }

        /// <summary>
        /// Builds objects as a scene file would be read: no Awake/OnEnable while build runs, then the serialized
        /// fields of the new roots are filled, then their active components get Awake/OnEnable in hierarchy order.
        /// </summary>
        public static void Construct(Action build)
        {
            var before = new HashSet<GameObject>(_roots);
            var was = _loading;
            _loading = true;
            try { build(); }
            catch (Exception e) { ReportException(e); }
            var created = _roots.Where(r => !before.Contains(r)).ToList();
            foreach (var r in created) Fill(r);
            _loading = was;
            if (was) return;
            Canvas.SyncScreenCanvases();
            foreach (var r in created)
                foreach (var g in Subtree(r, false).ToList())
                    foreach (var b in g._components.OfType<Behaviour>().ToList())
                        if (g.activeInHierarchy) Activate(b);
        }

        // ---------------------------------------------------------------- serialized fields

        private static readonly Assembly StubAssembly = typeof(Engine).Assembly;
        private static readonly Dictionary<Type, Type> ConcreteFor = new()
        {
            [typeof(Collider)] = typeof(BoxCollider),
            [typeof(Renderer)] = typeof(MeshRenderer),
        };

        internal static bool IsSerialized(FieldInfo f) =>
            !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsNotSerialized
            && (f.IsPublic || f.IsDefined(typeof(SerializeField), false));

        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }

        /// <summary>
        /// As a scene file would: each still-null serialized field of the game's components under root whose type is
        /// GameObject, Transform/RectTransform or a stand-in component gets a new child named after the field.
        /// </summary>
        public static void Fill(GameObject root)
        {
            foreach (var g in Subtree(root, true).ToList())
                foreach (var c in g._components.ToList())
                {
                    if (c.GetType().Assembly == StubAssembly) continue;
                    foreach (var f in Fields(c.GetType()))
                    {
                        if (!IsSerialized(f)) continue;
                        var current = f.GetValue(c);
                        if (current is Object o ? o : current != null) continue;
                        var ft = f.FieldType;
                        if (ft != typeof(GameObject) && !typeof(Component).IsAssignableFrom(ft)) continue;
                        if (ft != typeof(GameObject) && ft.Assembly != StubAssembly) continue;
                        if (ft.IsAbstract && !ConcreteFor.ContainsKey(ft)) continue;
                        // Here an unassigned serialized reference gets a new child object and
                        // component, and abstract Collider and Renderer fields are given a
                        // BoxCollider and a MeshRenderer. Unity leaves such a field empty when a
                        // scene loads, so reading it gives null.
                        var child = new GameObject(char.ToUpperInvariant(f.Name[0]) + f.Name.Substring(1));
                        child._scene = g._scene;
                        if (g.transform is RectTransform || ft == typeof(RectTransform)) child.AddComponent<RectTransform>();
                        child.transform.SetParent(g.transform, false);
                        object value = child;
                        if (ft == typeof(Transform) || ft == typeof(RectTransform)) value = child.transform;
                        else if (ft != typeof(GameObject))
                        {
                            var concrete = ConcreteFor.TryGetValue(ft, out var ct) ? ct : ft;
                            value = child.GetComponent(concrete) ?? child.AddComponent(concrete);
                        }
                        f.SetValue(c, value);
                    }
                }
        }

        // ---------------------------------------------------------------- Instantiate

        internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null) throw new ArgumentException("Instantiate supports GameObjects and components.");
            var map = new Dictionary<object, object>();
            var top = CloneTree(srcGo, map);
            top.name = srcGo.name + "(Clone)";
            foreach (var kv in map.ToList())
                if (kv.Key is Component sc && kv.Value is Component dc && sc is not Transform)
                    CopyFields(sc, dc, map, sc.GetType().Assembly == StubAssembly);
            var t = top.transform;
            if (parent != null)
            {
                t._parent = parent;
                parent._children.Add(t);
                SetSceneRecursive(top, parent.gameObject._scene);
                if (worldStays && pos == null)
                {
                    t.position = srcGo.transform.position;
                    t.rotation = srcGo.transform.rotation;
                }
            }
            else
            {
                SetSceneRecursive(top, _loading || activeScene.Length > 0 ? activeScene : "");
                _roots.Add(top);
                if (pos == null && srcGo.transform._parent != null)
                {
                    t._localPosition = srcGo.transform.position;
                    t._localRotation = srcGo.transform.rotation;
                }
            }
            if (pos != null) { t.position = pos.Value; t.rotation = rot.Value; }
            if (!_loading && top.activeInHierarchy)
                foreach (var g in Subtree(top, false).ToList())
                    foreach (var b in g._components.OfType<Behaviour>().ToList())
                        if (g.activeInHierarchy) Activate(b);
            return map[original] as Object;
        }

        private static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name, register: false) { tag = src.tag, layer = src.layer };
            go._activeSelf = src._activeSelf;
            map[src] = go;
            foreach (var c in src._components)
            {
                if (c._destroyed) continue;
                if (c is Transform st)
                {
                    Transform t = st is RectTransform srt
                        ? new RectTransform { anchorMin = srt.anchorMin, anchorMax = srt.anchorMax, pivot = srt.pivot, sizeDelta = srt.sizeDelta }
                        : new Transform();
                    t._gameObject = go;
                    t._localPosition = st._localPosition; t._localRotation = st._localRotation; t._localScale = st._localScale;
                    go.transform = t;
                    go._components.Add(t);
                    map[st] = t;
                    continue;
                }
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy._gameObject = go;
                if (c is Behaviour b) ((Behaviour)copy)._enabled = b._enabled;
                go._components.Add(copy);
                if (copy is MonoBehaviour mb) _behaviours.Add(mb);
                map[c] = copy;
            }
            foreach (var child in src.transform._children)
            {
                if (child._destroyed) continue;
                var cg = CloneTree(child.gameObject, map);
                cg.transform._parent = go.transform;
                go.transform._children.Add(cg.transform);
            }
            return go;
        }

        private static void CopyFields(object src, object dst, Dictionary<object, object> map, bool all)
        {
            for (var t = src.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                if (t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Object)) break;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Components of this stub assembly have every field copied, including
                    // non-serialized and readonly ones. Game scripts get only serialized fields of
                    // serializable types, which is the part Unity copies for scripts on
                    // Instantiate.
                    if (f.IsInitOnly && !all) continue;
                    if (!all && !IsSerialized(f)) continue;
                    if (!all && !SerializableType(f.FieldType)) continue;
                    var value = CloneValue(f.GetValue(src), map, all);
                    if (value != Skip) f.SetValue(dst, value);
                }
            }
        }

        private static bool SerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return SerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableType(t.GetGenericArguments()[0]);
            if (t.IsValueType) return true;
            return t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t) && !t.IsGenericType
                   || t.Namespace != null && t.Namespace.StartsWith("UnityEngine.Events");
        }

        private static object CloneValue(object v, Dictionary<object, object> map, bool all)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case string: return v;
                case Delegate: return v;
                case Array arr:
                    var na = Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
                    for (var i = 0; i < arr.Length; i++) na.SetValue(CloneValue(arr.GetValue(i), map, all), i);
                    return na;
                case IList list when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var nl = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var e in list) nl.Add(CloneValue(e, map, all));
                    return nl;
            }
            var type = v.GetType();
            if (type.IsPrimitive || type.IsEnum || type.IsValueType) return v;
            if (type.IsSerializable || type.Namespace != null && type.Namespace.StartsWith("UnityEngine"))
            {
                if (map.TryGetValue(v, out var done)) return done;
                if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) == null) return v;
                var copy = Activator.CreateInstance(type, true);
                map[v] = copy;
                CopyFields(v, copy, map, true);
                return copy;
            }
            return Skip;
        }

        private static readonly object Skip = new();
    }

    public enum LogType { Error, Warning, Log, Exception }
}
