// Stand-in for the Unity player loop: the host's entry (frames, scenes, object registry, messages).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal sealed class Invocation
        {
            internal readonly MonoBehaviour owner;
            internal readonly string method;
            internal readonly double time;
            internal bool dead;

            internal Invocation(MonoBehaviour owner, string method, double time)
            {
                this.owner = owner;
                this.method = method;
                this.time = time;
            }
        }

        static readonly Dictionary<int, Action> builders = new Dictionary<int, Action>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<(Object obj, double time)> destroys = new List<(Object, double)>();
        static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
        static int pendingScene = -1;

        // True while a registered scene builder runs: Awake waits until the build ends.
        public static bool BuildingScene { get; private set; }

        public static IEnumerable<GameObject> Objects => objects.Where(o => !o.destroyed).ToArray();

        public static IEnumerable<GameObject> Roots => objects.Where(o => !o.destroyed && o.tr.parentT == null).ToArray();

        public static void RegisterScene(int buildIndex, Action build) => builders[buildIndex] = build;

        // Steps frames of length dt until the given (unscaled) seconds have passed.
        public static void Run(float seconds, float dt = 1f / 60f)
        {
            for (float t = 0f; t < seconds - 1e-4f; t += dt)
            {
                Step(dt);
            }
        }

        // One frame: time, Start, physics triggers, Update, coroutines and Invokes, LateUpdate, OnGUI, end of
        // frame (WaitForEndOfFrame, destroys, a pending scene load).
        public static void Step(float dt = 1f / 60f)
        {
            Time.Advance(dt);
            Input.BeginFrame();
            StartPending();
            // No FixedUpdate is sent and trigger checks run once per frame, whereas Unity steps
            // physics and FixedUpdate at a fixed rate, zero or more times a frame.
            Physics.StepTriggers();
            Each("Update");
            RunCoroutines(false);
            RunInvokes();
            Each("LateUpdate");
            GUI.BeginFrame();
            // OnGUI is sent once a frame here; Unity sends it once per GUI event, at least for
            // layout and repaint.
            Each("OnGUI");
            RunCoroutines(true);
            DestroyDue();
            LoadPending();
            DestroyDue();
        }

        static void StartPending()
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.awoken && !mb.started && mb.isActiveAndEnabled)
                {
                    mb.started = true;
                    var start = FindMethod(mb.GetType(), "Start", 0);
                    if (start != null && Call(mb, start) is IEnumerator routine)
                    {
                        mb.StartCoroutine(routine);
                    }
                    var focus = FindMethod(mb.GetType(), "OnApplicationFocus", 1);
                    if (focus != null)
                    {
                        Call(mb, focus, new object[] { true });
                    }
                }
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (Alive(c) && c.AtEndOfFrame == endOfFrame && (endOfFrame || c.Ready()))
                {
                    c.Advance();
                }
            }
            coroutines.RemoveAll(c => c.done);
        }

        static void RunInvokes()
        {
            foreach (Invocation i in invokes.ToArray())
            {
                if (!i.dead && (i.owner.destroyed || Time.now >= i.time))
                {
                    i.dead = true;
                    var m = i.owner.destroyed ? null : FindMethod(i.owner.GetType(), i.method, 0);
                    if (m != null)
                    {
                        Call(i.owner, m);
                    }
                    else if (!i.owner.destroyed)
                    {
                        Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
                    }
                }
            }
            invokes.RemoveAll(i => i.dead);
        }

        // A fresh world: every object gone (no messages), clock, input, prefs and loops cleared; scene
        // builders stay registered.
        public static void Reset()
        {
            foreach (GameObject go in objects)
            {
                Kill(go, false);
            }
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
            loads.Clear();
            pendingScene = -1;
            BuildingScene = false;
            Time.Reset();
            Input.Reset();
            PlayerPrefs.Reset();
            Application.targetFrameRate = -1;
            QualitySettings.vSyncCount = 1;
            QualitySettings.shadows = ShadowQuality.All;
            Physics.ResetState();
            GUI.ResetState();
        }

        static void Each(string message)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.started && mb.isActiveAndEnabled)
                {
                    var m = FindMethod(mb.GetType(), message, 0);
                    if (m != null)
                    {
                        Call(mb, m);
                    }
                }
            }
        }

        // The first method of that name and parameter count on the type or its bases, most derived first.
        internal static MethodInfo FindMethod(Type type, string name, int parameters)
        {
            var key = (type, name, parameters);
            if (!methods.TryGetValue(key, out MethodInfo m))
            {
                for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    m = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == parameters);
                }
                methods[key] = m;
            }
            return m;
        }

        // Calls a message; an exception is logged the way Unity logs it and the frame goes on.
        internal static object Call(object target, MethodInfo m, object[] args = null)
        {
            try
            {
                return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return null;
            }
        }

        /// <summary>
        /// This sends only Awake, while Unity follows Awake with OnEnable when the behaviour is
        /// enabled.
        /// </summary>
        internal static void Awake(MonoBehaviour mb)
        {
            mb.awoken = true;
            var m = FindMethod(mb.GetType(), "Awake", 0);
            if (m != null)
            {
                Call(mb, m);
            }
        }

        // Awakes the not yet awake behaviours of an object that is (now) active in the hierarchy.
        internal static void Wake(GameObject go)
        {
            if (!BuildingScene && go.activeInHierarchy)
            {
                WakeTree(go.tr);
            }
        }

        static void WakeTree(Transform t)
        {
            foreach (Component c in t.go.components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.awoken && !mb.destroyed && mb.go.activeInHierarchy)
                {
                    Awake(mb);
                }
            }
            foreach (Transform child in t.children.ToArray())
            {
                if (child.go.active)
                {
                    WakeTree(child);
                }
            }
        }

        // Coroutines stop when their object is no longer active in the hierarchy.
        internal static void Deactivated()
        {
            foreach (Coroutine c in coroutines)
            {
                Alive(c);
            }
        }

        static bool Alive(Coroutine c)
        {
            if (!c.done && (c.owner.destroyed || !c.owner.go.activeInHierarchy))
            {
                c.done = true;
            }
            return !c.done;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                return null;
            }
            if (!owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(owner, routine);
            coroutines.Add(c);
            c.Advance();
            return c;
        }

        internal static void Destroy(Object obj, float t)
        {
            if (obj)
            {
                destroys.Add((obj, Time.now + t));
            }
        }

        static void DestroyDue()
        {
            var due = destroys.Where(d => d.time <= Time.now).ToList();
            destroys.RemoveAll(d => d.time <= Time.now);
            foreach (var d in due)
            {
                DestroyNow(d.obj);
            }
            objects.RemoveAll(o => o.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj)
            {
                return;
            }
            switch (obj)
            {
                case GameObject go:
                    go.tr.parentT?.children.Remove(go.tr);
                    Kill(go, true);
                    break;
                case Transform:
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    break;
                case Component c:
                    // Unity sends OnDisable before OnDestroy to an enabled, active behaviour; this
                    // path sends only OnDestroy.
                    if (c is MonoBehaviour mb && mb.awoken)
                    {
                        SendOnDestroy(mb);
                    }
                    c.destroyed = true;
                    c.go.components.Remove(c);
                    break;
                default:
                    obj.destroyed = true;
                    break;
            }
        }

        // Destroys an object, its components and its children (OnDestroy to awake behaviours if asked).
        static void Kill(GameObject go, bool messages)
        {
            if (go.destroyed)
            {
                return;
            }
            // As with a single component, only OnDestroy is sent here, with no OnDisable first as
            // in Unity.
            if (messages)
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed)
                    {
                        SendOnDestroy(mb);
                    }
                }
            }
            go.destroyed = true;
            foreach (Component c in go.components)
            {
                c.destroyed = true;
            }
            foreach (Transform child in go.tr.children.ToArray())
            {
                Kill(child.go, messages);
            }
        }

        static void SendOnDestroy(MonoBehaviour mb)
        {
            var m = FindMethod(mb.GetType(), "OnDestroy", 0);
            if (m != null)
            {
                Call(mb, m);
            }
        }

        internal static void RequestLoad(int buildIndex, AsyncOperation op)
        {
            pendingScene = buildIndex;
            if (op != null)
            {
                loads.Add(op);
            }
        }

        // Destroys every root not kept by DontDestroyOnLoad, runs the builder, then the waiting Awakes.
        static void LoadPending()
        {
            if (pendingScene < 0)
            {
                return;
            }
            int index = pendingScene;
            pendingScene = -1;
            foreach (GameObject root in Roots)
            {
                if (!root.keep)
                {
                    DestroyNow(root);
                }
            }
            if (builders.TryGetValue(index, out Action build))
            {
                BuildingScene = true;
                try
                {
                    build();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
                BuildingScene = false;
                foreach (MonoBehaviour mb in behaviours.ToArray())
                {
                    if (!mb.awoken && !mb.destroyed && mb.go.activeInHierarchy)
                    {
                        Awake(mb);
                    }
                }
            }
            else
            {
                Debug.LogError("Scene with build index " + index + " couldn't be loaded because it has not been registered.");
            }
            foreach (AsyncOperation op in loads)
            {
                op.done = true;
            }
            loads.Clear();
        }
    }
}
