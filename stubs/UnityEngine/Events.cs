// Stand-in for UnityEngine.Events: events with runtime listeners and the persistent calls a
// prefab file sets (a method by name on a component of the target object, or "Method(text)": a
// method given that one argument (text, or a number or flag read from it), as the inspector's static argument).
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
        readonly List<KeyValuePair<Object, string>> persistent = new List<KeyValuePair<Object, string>>();
        internal void AddPersistent(Object target, string method) { persistent.Add(new KeyValuePair<Object, string>(target, method)); }
        public int GetPersistentEventCount() { return persistent.Count; }

        internal UnityEventBase CloneWith(Func<Object, Object> remap)
        {
            var n = (UnityEventBase)Activator.CreateInstance(GetType());
            foreach (var p in persistent) n.persistent.Add(new KeyValuePair<Object, string>(remap(p.Key), p.Value));
            return n;
        }

        protected void InvokePersistent(object[] args)
        {
            foreach (var p in persistent.ToList())
            {
                var go = p.Key as GameObject;
                if (go == null) continue;
                var open = p.Value.IndexOf('(');
                var name = open < 0 ? p.Value : p.Value.Substring(0, open);
                var callArgs = open < 0 ? args : new object[] { p.Value.Substring(open + 1, p.Value.Length - open - 2) };
                foreach (var c in go.GetComponents<Component>())
                {
                    var m = c.GetType().GetMethods(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public)
                        .FirstOrDefault(x => x.Name == name && (open < 0 ? x.GetParameters().Length <= args.Length : x.GetParameters().Length == 1));
                    if (m == null) continue;
                    if (open >= 0) callArgs = new[] { Convert.ChangeType(callArgs[0], m.GetParameters()[0].ParameterType, System.Globalization.CultureInfo.InvariantCulture) };
                    m.Invoke(c, callArgs.Take(m.GetParameters().Length).ToArray());
                    break;
                }
            }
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
