// Stand-in for UnityEngine.Object: destroyed-counts-as-null equality, Destroy, Instantiate (deep copy).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName = "";

        public virtual string name
        {
            get => objectName;
            set => objectName = value;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => o is not null && !o.destroyed;

        public override bool Equals(object other) => ReferenceEquals(this, other) || (other is null && destroyed);

        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);

        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static void Destroy(Object obj, float t = 0f) => Engine.Destroy(obj, t);

        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null)
            {
                return;
            }
            if (go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go.keep = true;
        }

        public static T Instantiate<T>(T original) where T : Object => Clone(original, null, false, default, default);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => Clone(original, parent, false, default, default);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => Clone(original, null, true, position, rotation);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
            => Clone(original, parent, true, position, rotation);

        static T Clone<T>(T original, Transform parent, bool placed, Vector3 position, Quaternion rotation) where T : Object
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source is null)
            {
                // This is only a shallow copy, so reference fields, lists and arrays stay shared
                // with the original; Unity's Instantiate of a ScriptableObject or other
                // non-GameObject object copies its serialized fields in depth.
                Object copy = (Object)original.MemberwiseClone();
                copy.name = original.name + "(Clone)";
                return (T)copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component from, Component to)>();
            GameObject root = CopyTree(source.transform, map, pairs);
            foreach (var (from, to) in pairs)
            {
                CopyFields(from, to, map);
            }
            root.name = source.name + "(Clone)";
            Transform tr = root.transform;
            if (parent != null)
            {
                tr.Attach(parent);
            }
            if (placed)
            {
                tr.position = position;
                tr.rotation = rotation;
            }
            else if (parent == null)
            {
                tr.localPosition = source.transform.position;
                tr.localRotation = source.transform.rotation;
            }
            Engine.Wake(root);
            return (T)map[original];
        }

        static GameObject CopyTree(Transform from, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            GameObject src = from.gameObject;
            var go = new GameObject(src.name, (Transform)Activator.CreateInstance(from.GetType(), true));
            go.tag = src.tag;
            go.active = src.active;
            go.transform.CopyFrom(from);
            map[src] = go;
            map[from] = go.transform;
            foreach (Component c in src.components)
            {
                if (c is Transform)
                {
                    continue;
                }
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (Transform child in from.children)
            {
                CopyTree(child, map, pairs).transform.Attach(go.transform);
            }
            return go;
        }

        static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();

        // Instance fields of the type and its bases, stopping at the engine's own base classes; [NonSerialized]
        // ones are left out, as Unity does not copy them.
        static List<FieldInfo> Fields(Type type)
        {
            if (!fieldCache.TryGetValue(type, out var list))
            {
                list = new List<FieldInfo>();
                for (Type t = type; t != null && t != typeof(object) && t != typeof(MonoBehaviour) && t != typeof(Behaviour)
                    && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    {
                        // Every instance field not marked [NonSerialized] is copied here,
                        // including private fields without [SerializeField] and types Unity cannot
                        // serialize; Unity copies only serialized fields and leaves the rest of
                        // the clone at their defaults.
                        if (!f.IsNotSerialized)
                        {
                            list.Add(f);
                        }
                    }
                }
                fieldCache[type] = list;
            }
            return list;
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            if (from is Behaviour b)
            {
                ((Behaviour)to).enabledFlag = b.enabledFlag;
            }
            foreach (FieldInfo f in Fields(from.GetType()))
            {
                f.SetValue(to, Remap(f.GetValue(from), map));
            }
        }

        // References into the copied hierarchy go to the copies; containers and [Serializable] classes are copied.
        static object Remap(object value, Dictionary<object, object> map)
        {
            if (value == null || value is string || value is Object && !map.ContainsKey(value))
            {
                return value;
            }
            if (map.TryGetValue(value, out object mapped))
            {
                return mapped;
            }
            Type type = value.GetType();
            if (type.IsValueType)
            {
                return value;
            }
            if (value is Array array)
            {
                var copy = (Array)array.Clone();
                map[value] = copy;
                if (!type.GetElementType().IsValueType && copy.Length > 0)
                {
                    int[] index = new int[array.Rank];
                    for (int n = 0; n < array.Length; n++)
                    {
                        copy.SetValue(Remap(array.GetValue(index), map), index);
                        for (int r = array.Rank - 1; r >= 0 && ++index[r] == array.GetLength(r); r--)
                        {
                            index[r] = 0;
                        }
                    }
                }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                map[value] = list;
                foreach (object item in (IList)value)
                {
                    list.Add(Remap(item, map));
                }
                return list;
            }
            if (type.IsSerializable && !(type.Namespace ?? "").StartsWith("System"))
            {
                object copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
                // Recording the copy here keeps shared references shared and lets cycles close.
                // Unity's plain serialization instead gives each field its own copy and turns a
                // null field of a [Serializable] class into a new instance.
                map[value] = copy;
                foreach (FieldInfo f in Fields(type))
                {
                    f.SetValue(copy, Remap(f.GetValue(value), map));
                }
                return copy;
            }
            return value;
        }
    }
}
