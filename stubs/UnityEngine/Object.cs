// Stand-in for UnityEngine.Object, ScriptableObject and the serialization attributes: Unity's
// destroyed-object equality, Destroy at the end of the frame, Instantiate as a copy of the
// serialized fields with references inside the copied tree pointing into the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int _nextId;
        readonly int _id = ++_nextId;
        internal bool _destroyed;
        string _name = "";

        public virtual string name { get => _name; set => _name = value; }
        public int GetInstanceID() => _id;

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o._destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object o) => o is Object u ? this == u : o == null && _destroyed;
        public override int GetHashCode() => _id;
        public override string ToString() => name + " (" + GetType().Name + ")";

        public static void Destroy(Object obj) => Engine.Destroy(obj, 0);
        public static void Destroy(Object obj, float t) => Engine.Destroy(obj, t);
        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);
        public static void DontDestroyOnLoad(Object target) => Engine.DontDestroyOnLoad(target);

        public static Object FindObjectOfType(Type type) => Engine.FindObjects(type).FirstOrDefault();
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static T[] FindObjectsOfType<T>() where T : Object => Engine.FindObjects(typeof(T)).Cast<T>().ToArray();

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null, false, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Instantiate(original, parent, false, null);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => Instantiate(original, parent, worldPositionStays, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Instantiate(original, position, rotation, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
            => Instantiate(original, parent, false, t => { t.position = position; t.rotation = rotation; });

        static T Instantiate<T>(T original, Transform parent, bool worldPositionStays, Action<Transform> place) where T : Object
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (!(original is Component) && !(original is GameObject)) return (T)Cloner.CloneAsset(original);
            var srcGo = original is Component c ? c.gameObject : (GameObject)(Object)original;
            var copy = Cloner.CloneTree(srcGo, out var map);
            copy.name = srcGo.name + "(Clone)";
            copy.transform.SetParent(parent, worldPositionStays);
            place?.Invoke(copy.transform);
            Engine.Awaken(copy);
            return (T)map[original];
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type t)
        {
            var so = (ScriptableObject)Activator.CreateInstance(t, true);
            so.name = t.Name;
            return so;
        }
    }

    /// <summary>Copies what Unity serializes: public and [SerializeField] fields.</summary>
    static class Cloner
    {
        static readonly Dictionary<Type, FieldInfo[]> _fields = new Dictionary<Type, FieldInfo[]>();

        internal static FieldInfo[] Fields(Type t)
        {
            if (_fields.TryGetValue(t, out var f)) return f;
            var list = new List<FieldInfo>();
            for (var x = t; x != null && x != typeof(object) && x != typeof(Object); x = x.BaseType)
                foreach (var fi in x.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!fi.IsInitOnly && !fi.IsNotSerialized && (fi.IsPublic || fi.IsDefined(typeof(SerializeField))) && Serializable(fi.FieldType))
                        list.Add(fi);
            return _fields[t] = list.ToArray();
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            // Arrays and lists whose elements are themselves arrays or lists pass this check and
            // get copied here. Unity does not serialize such nested collections, so in a Unity
            // clone those fields stay at their defaults.
            if (t.IsArray) return Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract && !t.IsSealed) return false;
            // Any struct counts as serializable here. Unity serializes a custom struct field only
            // when the struct is marked [Serializable], with its own built-in value types as the
            // exception.
            return t.IsValueType || t.IsDefined(typeof(SerializableAttribute), false);
        }

        internal static Object CloneAsset(Object src)
        {
            var copy = (Object)Activator.CreateInstance(src.GetType(), true);
            copy.name = src.name + "(Clone)";
            CopyFields(src, copy, new Dictionary<Object, Object>());
            return copy;
        }

        internal static GameObject CloneTree(GameObject src, out Dictionary<Object, Object> map)
        {
            map = new Dictionary<Object, Object>();
            var pairs = new List<(Component, Component)>();
            var root = CopyObjects(src, null, map, pairs);
            foreach (var (s, d) in pairs) CopyFields(s, d, map);
            return root;
        }

        static GameObject CopyObjects(GameObject src, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(src.name, src.transform.GetType() == typeof(RectTransform) ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            go.SetActiveSilently(src.activeSelf);
            go.layer = src.layer;
            go.tag = src.tag;
            map[src] = go;
            var t = go.transform;
            t.SetParent(parent, false);
            t.CopyLocalFrom(src.transform);
            map[src.transform] = t;
            foreach (var c in src.GetComponents<Component>())
            {
                if (c is Transform) continue;
                var d = go.AddComponentSilently(c.GetType());
                if (c is Behaviour b) ((Behaviour)d).SetEnabledSilently(b.enabled);
                map[c] = d;
                pairs.Add((c, d));
            }
            if (src.transform is RectTransform rs) pairs.Add((rs, t));
            foreach (Transform child in src.transform) CopyObjects(child.gameObject, t, map, pairs);
            return go;
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            foreach (var f in Fields(src.GetType())) f.SetValue(dst, CopyValue(f.GetValue(src), map));
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                // A null field of a serializable class type stays null in the copy here, whereas
                // Unity's serializer fills such a field with a new default instance.
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case string _: return v;
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(CopyValue(a.GetValue(i), map), i);
                    return arr;
                case IList l when v.GetType().IsGenericType:
                    var list = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var e in l) list.Add(CopyValue(e, map));
                    return list;
            }
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || (t.IsValueType && t.Namespace == "UnityEngine")) return v;
            var copy = t.IsValueType ? v : Activator.CreateInstance(t, true);
            CopyFields(v, copy, map);
            return copy;
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    /// <summary>
    /// The limits are dropped in this stub, whereas Unity's RangeAttribute keeps them in its min
    /// and max fields.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class CreateAssetMenuAttribute : Attribute { public string menuName { get; set; } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    /// <summary>
    /// The given types are dropped in this stub, so nothing adds the required components. Unity
    /// adds them when the component carrying this attribute is added.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public sealed class RequireComponent : Attribute { public RequireComponent(Type t) { } public RequireComponent(Type t, Type t2) { } }
}
