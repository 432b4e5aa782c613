// Stand-in for UnityEngine.GameObject: components, activation, tags, component search, SendMessage.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum PrimitiveType
    {
        Sphere,
        Capsule,
        Cylinder,
        Cube,
        Plane,
        Quad
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform tr;
        internal bool active = true;
        internal bool keep;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name, params Type[] components)
            : this(name, Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform())
        {
            foreach (Type t in components)
            {
                AddComponent(t);
            }
        }

        internal GameObject(string name, Transform transform)
        {
            this.name = name;
            Attach(transform);
            Engine.objects.Add(this);
        }

        public Transform transform => tr;

        /// <summary>
        /// Any string is accepted here; Unity throws a UnityException when a tag is set that is not
        /// defined in the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public bool activeSelf => active;

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = tr; t != null; t = t.parentT)
                {
                    if (!t.go.active)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (active == value)
            {
                return;
            }
            active = value;
            if (value)
            {
                Engine.Wake(this);
            }
            else
            {
                Engine.Deactivated();
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(tr is RectTransform))
                {
                    ReplaceTransform();
                }
                return tr;
            }
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type needed in r.types)
                {
                    if (GetComponent(needed) == null)
                    {
                        AddComponent(needed);
                    }
                }
            }
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (c is MonoBehaviour mb && activeInHierarchy && !Engine.BuildingScene)
            {
                Engine.Awake(mb);
            }
            return c;
        }

        internal void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
            if (c is Transform t)
            {
                tr = t;
            }
            else if (c is MonoBehaviour mb)
            {
                Engine.behaviours.Add(mb);
            }
        }

        // A UI object's plain Transform becomes a RectTransform in place (same parent, children, locals).
        void ReplaceTransform()
        {
            Transform old = tr;
            var rt = new RectTransform();
            rt.CopyFrom(old);
            rt.go = this;
            components[components.IndexOf(old)] = rt;
            tr = rt;
            rt.parentT = old.parentT;
            if (old.parentT != null)
            {
                old.parentT.children[old.parentT.children.IndexOf(old)] = rt;
            }
            rt.children.AddRange(old.children);
            foreach (Transform child in old.children)
            {
                child.parentT = rt;
            }
            old.destroyed = true;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t)
                {
                    return t;
                }
            }
            return default;
        }

        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        // The object itself is always searched; children that are inactive (or under an inactive child) are not.
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(tr, includeInactive, list);
            return list.ToArray();
        }

        static void Collect<T>(Transform t, bool includeInactive, List<T> list)
        {
            list.AddRange(t.go.components.OfType<T>());
            foreach (Transform child in t.children)
            {
                if (includeInactive || child.go.active)
                {
                    Collect(child, includeInactive, list);
                }
            }
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = tr; t != null; t = t.parentT)
            {
                T c = t.go.GetComponent<T>();
                if (c != null)
                {
                    return c;
                }
            }
            return default;
        }

        // Calls the named method (0 or 1 parameter, any access, found on the most derived type first) on
        // every MonoBehaviour of this object.
        public void SendMessage(string methodName, object value = null)
        {
            // A message that no behaviour on the object accepts is dropped without a word; with
            // Unity's default options, a message without a receiver logs an error.
            foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>().ToArray())
            {
                Type t = mb.GetType();
                var m = value != null
                    ? Engine.FindMethod(t, methodName, 1) ?? Engine.FindMethod(t, methodName, 0)
                    : Engine.FindMethod(t, methodName, 0) ?? Engine.FindMethod(t, methodName, 1);
                if (m != null && !mb.destroyed)
                {
                    Engine.Call(mb, m, m.GetParameters().Length == 1 ? new[] { value } : null);
                }
            }
        }

        /// <summary>
        /// An undefined tag simply finds nothing here, where Unity throws; as in Unity, only an
        /// object active in the hierarchy is returned.
        /// </summary>
        public static GameObject FindWithTag(string tag)
            => Engine.objects.FirstOrDefault(o => !o.destroyed && o.tag == tag && o.activeInHierarchy);

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            // Every shape gets a BoxCollider and a MeshRenderer here, with no MeshFilter and no
            // mesh; Unity adds a MeshFilter holding the shape's mesh and a collider that matches
            // the shape, for example a SphereCollider for a sphere.
            var go = new GameObject(type.ToString());
            go.AddComponent<BoxCollider>();
            go.AddComponent<MeshRenderer>();
            return go;
        }
    }
}
