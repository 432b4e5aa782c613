// Stand-in for UnityEngine.Events: events with run-time listeners and scene-style persistent calls.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>
    /// A call as a scene file holds it: target, method name and an optional fixed argument.
    /// Instantiate points the target (and an object argument) at the copy, as Unity does.
    /// </summary>
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
        public Object objectArgument;
        public object argument;

        object Argument { get { return (object)objectArgument ?? argument; } }

        static bool Accepts(Type type, object value)
        {
            return type.IsInstanceOfType(value) || (value is IConvertible && (type.IsPrimitive || type.IsEnum || type == typeof(string)));
        }

        /// <summary>
        /// The method to call: with a fixed argument one whose first parameter takes it; without one a
        /// method with no parameters, then one whose parameters are all optional, then one with a
        /// single parameter (which takes the event's argument).
        /// </summary>
        internal static MethodInfo Find(Type type, string name, object argument)
        {
            List<MethodInfo> methods = new List<MethodInfo>();
            for (Type t = type; t != null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name)
                        methods.Add(m);
            Predicate<MethodInfo>[] rules = argument != null
                ? new Predicate<MethodInfo>[] { m => Fits(m, argument, 1), m => Fits(m, argument, int.MaxValue) }
                : new Predicate<MethodInfo>[]
                {
                    m => m.GetParameters().Length == 0,
                    m => Array.TrueForAll(m.GetParameters(), p => p.HasDefaultValue),
                    m => m.GetParameters().Length == 1,
                };
            foreach (Predicate<MethodInfo> rule in rules)
            {
                MethodInfo found = methods.Find(rule);
                if (found != null)
                    return found;
            }
            return null;
        }

        static bool Fits(MethodInfo m, object argument, int maxParameters)
        {
            ParameterInfo[] ps = m.GetParameters();
            if (ps.Length == 0 || ps.Length > maxParameters || !Accepts(ps[0].ParameterType, argument))
                return false;
            for (int i = 1; i < ps.Length; i++)
                if (!ps[i].HasDefaultValue)
                    return false;
            return true;
        }

        internal void Invoke(object eventArgument)
        {
            // Every stored call runs, since this class keeps no call state; in Unity a persistent
            // call can be switched off or set to run in the editor only, and then it does not run
            // in play.
            if (target == null)
                return;
            MethodInfo method = Find(target.GetType(), methodName, Argument);
            // A call whose method cannot be found throws MissingMethodException when the event
            // fires; Unity instead leaves such a call out and runs the rest of the event.
            if (method == null)
                throw new MissingMethodException(target.GetType().Name, methodName);
            ParameterInfo[] ps = method.GetParameters();
            object[] args = new object[ps.Length];
            for (int i = 0; i < ps.Length; i++)
            {
                Type type = ps[i].ParameterType;
                if (i == 0 && Argument != null)
                    args[0] = type.IsInstanceOfType(Argument) ? Argument
                        : type.IsEnum ? Enum.ToObject(type, Argument) : Convert.ChangeType(Argument, type);
                else if (i == 0 && eventArgument != null && type.IsInstanceOfType(eventArgument))
                    args[0] = eventArgument;
                else if (ps[i].HasDefaultValue)
                    args[i] = ps[i].DefaultValue;
                else
                    args[i] = type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            try
            {
                method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        List<PersistentCall> persistentCalls = new List<PersistentCall>();
        [NonSerialized] List<Delegate> listeners = new List<Delegate>();

        /// <summary>Wires target.methodName (public or private) as a scene file would; throws if no such method fits.</summary>
        public void AddPersistentListener(Object target, string methodName, object argument = null)
        {
            // Unity's UnityEventBase has no public method like this, because its persistent calls
            // come from serialized scene data. This stub also checks the method at once and throws
            // ArgumentException when none fits.
            if (PersistentCall.Find(target.GetType(), methodName, argument) == null)
                throw new ArgumentException(target.GetType().Name + " has no method " + methodName + " that fits this call");
            PersistentCall call = new PersistentCall { target = target, methodName = methodName };
            if (argument is Object obj)
                call.objectArgument = obj;
            else
                call.argument = argument;
            (persistentCalls ??= new List<PersistentCall>()).Add(call);
        }

        public int GetPersistentEventCount()
        {
            return persistentCalls == null ? 0 : persistentCalls.Count;
        }

        public void RemoveAllListeners()
        {
            listeners?.Clear();
        }

        protected void AddDelegate(Delegate d)
        {
            (listeners ??= new List<Delegate>()).Add(d);
        }

        protected void RemoveDelegate(Delegate d)
        {
            listeners?.Remove(d);
        }

        /// <summary>Persistent calls first, then run-time listeners, as Unity orders them.</summary>
        protected void InvokeAll(object eventArgument, Action<Delegate> callListener)
        {
            if (persistentCalls != null)
                foreach (PersistentCall call in persistentCalls.ToArray())
                    call.Invoke(eventArgument);
            if (listeners != null)
                foreach (Delegate d in listeners.ToArray())
                    callListener(d);
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddDelegate(call); }
        public void RemoveListener(UnityAction call) { RemoveDelegate(call); }
        public void Invoke() { InvokeAll(null, d => ((UnityAction)d)()); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddDelegate(call); }
        public void RemoveListener(UnityAction<T0> call) { RemoveDelegate(call); }
        public void Invoke(T0 arg0) { InvokeAll(arg0, d => ((UnityAction<T0>)d)(arg0)); }
    }
}
