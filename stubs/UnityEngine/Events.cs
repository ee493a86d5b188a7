// Stand-in for UnityEngine.Events: events with runtime listeners and the persistent calls a
// prefab file sets (a method by name on a component of the target object, with the event's
// arguments or with one fixed argument, as the inspector sets).
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase
    {
        readonly List<(Object target, string method, string argument)> persistent = new List<(Object, string, string)>();
        internal void AddPersistent(Object target, string method, string argument = null) { persistent.Add((target, method, argument)); }
        public int GetPersistentEventCount() { return persistent.Count; }

        internal UnityEventBase CloneWith(Func<Object, Object> remap)
        {
            var n = (UnityEventBase)Activator.CreateInstance(GetType());
            foreach (var p in persistent) n.persistent.Add((remap(p.target), p.method, p.argument));
            return n;
        }

        protected void InvokePersistent(object[] args)
        {
            foreach (var p in persistent.ToList())
            {
                var go = p.target as GameObject;
                // Only GameObject targets are called in this stub: it searches their components,
                // and then the object itself, for a public method of that name. Unity instead
                // calls the method on the target object itself, which for a component target is
                // that component.
                if (go == null) continue;
                foreach (var c in go.GetComponents<Component>().Cast<object>().Append(go))
                {
                    var m = c.GetType().GetMethods(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public)
                        .FirstOrDefault(x => x.Name == p.method && (p.argument == null ? x.GetParameters().Length <= args.Length : x.GetParameters().Length == 1));
                    if (m == null) continue;
                    // A fixed argument is parsed from text into the parameter's type here, while
                    // Unity stores it already typed.
                    m.Invoke(c, p.argument == null ? args.Take(m.GetParameters().Length).ToArray() : new[] { Argument(p.argument, m.GetParameters()[0].ParameterType) });
                    break;
                }
            }
        }

        /// <summary>A fixed argument (string, number, bool or enum name) as the method's parameter type.</summary>
        static object Argument(string value, Type type)
        {
            if (type.IsEnum) return Enum.Parse(type, value);
            return Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveListener(UnityAction call) { listeners.Remove(call); }
        public void RemoveAllListeners() { listeners.Clear(); }
        public void Invoke()
        {
            InvokePersistent(new object[0]);
            foreach (var l in listeners.ToList()) l();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { listeners.Remove(call); }
        public void RemoveAllListeners() { listeners.Clear(); }
        public void Invoke(T0 arg0)
        {
            InvokePersistent(new object[] { arg0 });
            foreach (var l in listeners.ToList()) l(arg0);
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        readonly List<UnityAction<T0, T1>> listeners = new List<UnityAction<T0, T1>>();
        public void AddListener(UnityAction<T0, T1> call) { listeners.Add(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { listeners.Remove(call); }
        public void RemoveAllListeners() { listeners.Clear(); }
        public void Invoke(T0 arg0, T1 arg1)
        {
            InvokePersistent(new object[] { arg0, arg1 });
            foreach (var l in listeners.ToList()) l(arg0, arg1);
        }
    }
}
