// Stand-in for UnityEngine.Object, ScriptableObject and the attributes the scripts carry.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        private static int _nextId;
        private readonly int _id = ++_nextId;
        private string _name = "";
        internal bool _destroyed;

        public virtual string name { get => _name; set => _name = value ?? ""; }
        public HideFlags hideFlags { get; set; }
        public override string ToString() => $"{name} ({GetType().FullName})";
        public override int GetHashCode() => _id;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && !this;

        private static bool IsNull(Object o) => o is null || o._destroyed;
        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);

        public static void Destroy(Object obj) => Engine.Destroy(obj, 0f);
        public static void Destroy(Object obj, float t) => Engine.Destroy(obj, t);
        public static void DontDestroyOnLoad(Object target) => Engine.DontDestroyOnLoad(target);

        public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original, null, false, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Engine.Clone(original, parent, false, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)Engine.Clone(original, null, true, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
            (T)Engine.Clone(original, parent, true, position, rotation);

        public static T FindAnyObjectByType<T>() where T : Object => Engine.FindObjects<T>(false).FirstOrDefault();
        public static T[] FindObjectsByType<T>(FindObjectsInactive inactive, FindObjectsSortMode mode) where T : Object =>
            Engine.FindObjects<T>(inactive == FindObjectsInactive.Include).ToArray();
    }

    public enum FindObjectsInactive { Exclude, Include }
    /// <summary>
    /// Only None is defined here, while Unity's enum also offers sorting by instance ID.
    /// </summary>
    public enum FindObjectsSortMode { None }
    /// <summary>
    /// Only None is defined here, while Unity's HideFlags has many more flags. Setting hideFlags in
    /// this stub only stores the value.
    /// </summary>
    [Flags] public enum HideFlags { None = 0 }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            // An abstract or unconstructible type makes Activator throw here, where Unity logs an
            // error and returns null.
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            Engine.CallMessage(so, "Awake");
            Engine.CallMessage(so, "OnEnable");
            return so;
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute { public readonly string header; public HeaderAttribute(string header) => this.header = header; }
    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute { public readonly string tooltip; public TooltipAttribute(string tooltip) => this.tooltip = tooltip; }
    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public readonly float min, max;
        public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
    }
    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public readonly Type m_Type0;
        public RequireComponent(Type t) => m_Type0 = t;
    }
}
