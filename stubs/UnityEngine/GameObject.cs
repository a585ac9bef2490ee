// Stand-in for UnityEngine.GameObject: name, tag, layer, activation, components, lookups and messages.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new();
        internal bool _activeSelf = true;
        internal string _scene;
        private Transform _transform;

        public GameObject(string name) : this(name, Array.Empty<Type>()) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Engine.Register(this, new Transform());
            foreach (var t in components) AddComponent(t);
        }
        internal GameObject(string name, bool register)
        {
            this.name = name;
        }

        public Transform transform { get => _transform; internal set => _transform = value; }
        /// <summary>
        /// Any string is accepted here, whereas Unity throws a UnityException when the tag is not
        /// defined in the tag manager.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is stored here, whereas Unity accepts only layers 0 to 31 and logs an error for
        /// others.
        /// </summary>
        public int layer { get; set; }
        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy
        {
            get
            {
                if (_destroyed) return false;
                for (var t = transform; t != null; t = t._parent)
                    if (!t.gameObject._activeSelf) return false;
                return true;
            }
        }
        public Scene scene => SceneManager.SceneOf(this);

        public void SetActive(bool value) => Engine.SetActive(this, value);
        public bool CompareTag(string t) => tag == t;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type) => Engine.AddComponent(this, type);

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) =>
            _components.FirstOrDefault(c => !c._destroyed && type.IsInstanceOfType(c));
        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component is Object o ? o : component != null;
        }
        public T[] GetComponents<T>() => _components.Where(c => !c._destroyed).OfType<T>().ToArray();

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) =>
            Engine.Subtree(this, includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();
        public T GetComponentInParent<T>() => GetComponentInParent<T>(false);
        public T GetComponentInParent<T>(bool includeInactive)
        {
            for (var t = transform; t != null; t = t._parent)
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy) continue;
                var c = t.gameObject.GetComponent<T>();
                if (c is Object o ? o : c != null) return c;
            }
            return default;
        }
        public void SendMessage(string methodName, object value, SendMessageOptions options) => Engine.SendMessage(this, methodName, value, options);
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            var found = false;
            for (var t = transform; t != null; t = t._parent)
                found |= Engine.SendMessage(t.gameObject, methodName, value, SendMessageOptions.DontRequireReceiver);
            if (!found && options == SendMessageOptions.RequireReceiver) Debug.LogError($"SendMessage {methodName} has no receiver!");
        }
        public void BroadcastMessage(string methodName, object parameter) => BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver);
        public void BroadcastMessage(string methodName, SendMessageOptions options) => BroadcastMessage(methodName, null, options);
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            var found = false;
            foreach (var g in Engine.Subtree(this, false).ToList())
                found |= Engine.SendMessage(g, methodName, parameter, SendMessageOptions.DontRequireReceiver);
            if (!found && options == SendMessageOptions.RequireReceiver) Debug.LogError($"BroadcastMessage {methodName} has no receiver!");
        }

        public static GameObject Find(string name) => Engine.FindGameObject(name);
        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws a
        /// UnityException.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Engine.AllObjects(false).FirstOrDefault(g => g.tag == tag);
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
