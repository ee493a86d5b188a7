// Stand-in for Unity's UnityEngine.Object, Component, Behaviour and MonoBehaviour: the object
// model and the lifecycle messages that the engine stand-in (StandIn.World) drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string _name;
        public virtual string name { get { return _name; } set { _name = value; } }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b) { return IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object o) { return o is Object other ? this == other : o == null && destroyed; }
        public override int GetHashCode() { return base.GetHashCode(); }
        /// <summary>
        /// Unity writes the type's full name with its namespace, such as UnityEngine.GameObject.
        /// This writes only the short type name.
        /// </summary>
        public override string ToString() { return name + " (" + GetType().Name + ")"; }
        /// <summary>
        /// Unity gives each live object a unique instance ID. This returns the object's default
        /// hash code, which need not be unique.
        /// </summary>
        public int GetInstanceID() { return base.GetHashCode(); }

        public static Object Instantiate(Object original) { return World.Instantiate(original, null, false); }
        public static Object Instantiate(Object original, Transform parent) { return World.Instantiate(original, parent, false); }
        public static Object Instantiate(Object original, Transform parent, bool worldPositionStays) { return World.Instantiate(original, parent, worldPositionStays); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            var o = World.Instantiate(original, null, false);
            World.GameObjectOf(o).transform.position = position;
            return o;
        }
        public static T Instantiate<T>(T original) where T : Object { return (T)World.Instantiate(original, null, false); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)World.Instantiate(original, parent, false); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)World.Instantiate(original, parent, worldPositionStays); }

        public static void Destroy(Object obj) { World.Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { World.Destroy(obj, t); }
        public static void DestroyImmediate(Object obj) { World.DestroyNow(obj); }
        public static void DontDestroyOnLoad(Object target) { World.KeepOnLoad(World.GameObjectOf(target)); }

        public static Object FindObjectOfType(Type type) { return World.FindObjectsOfType(type).FirstOrDefault(); }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object[] FindObjectsOfType(Type type) { return World.FindObjectsOfType(type).ToArray(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return World.FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }
        public override string name { get { return go.name; } set { go.name = value; } }

        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public Component GetComponent(Type type) { return go.GetComponent(type); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return go.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }
        public T[] GetComponentsInParent<T>(bool includeInactive = false) { return go.GetComponentsInParent<T>(includeInactive); }
        public bool CompareTag(string t) { return go.tag == t; }
        public void SendMessage(string methodName) { go.SendMessage(methodName); }
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        internal bool awoken, started, onEnableSent;
        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                World.RefreshBehaviour(this);
            }
        }
        public bool isActiveAndEnabled { get { return _enabled && !destroyed && go != null && go.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        public bool useGUILayout { get; set; }

        public Coroutine StartCoroutine(IEnumerator routine) { return World.StartCoroutine(this, routine); }
        public Coroutine StartCoroutine(string methodName)
        {
            var m = World.FindMessage(GetType(), methodName);
            var c = StartCoroutine((IEnumerator)m.Invoke(this, null));
            c.methodName = methodName;
            return c;
        }
        /// <summary>Starts the named coroutine with one argument; StopCoroutine(name) stops it.</summary>
        public Coroutine StartCoroutine(string methodName, object value)
        {
            System.Reflection.MethodInfo m = null;
            for (var t = GetType(); t != null && m == null; t = t.BaseType)
                m = t.GetMethods(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == methodName && x.GetParameters().Length == 1);
            var c = StartCoroutine((IEnumerator)m.Invoke(this, new[] { value }));
            c.methodName = methodName;
            return c;
        }
        /// <summary>Stops the coroutines this behaviour started by this method name.</summary>
        public void StopCoroutine(string methodName) { World.StopCoroutine(this, methodName); }
        public void StopCoroutine(Coroutine routine) { World.StopCoroutine(routine); }
        public void StopCoroutine(IEnumerator routine) { World.StopCoroutine(this, routine); }
        public void StopAllCoroutines() { World.StopAllCoroutines(this); }
        /// <summary>
        /// The delayed call runs as a coroutine of this behaviour, so StopAllCoroutines cancels it
        /// here. In Unity, StopAllCoroutines leaves a pending Invoke running.
        /// </summary>
        public void Invoke(string methodName, float time) { StartCoroutine(InvokeLater(methodName, time)); }
        IEnumerator InvokeLater(string methodName, float time)
        {
            yield return new WaitForSeconds(time);
            World.FindMessage(GetType(), methodName)?.Invoke(this, null);
        }
        public static void print(object message) { Debug.Log(message); }
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    /// <summary>A static method Unity calls once, after the first scene has loaded.</summary>
    [AttributeUsage(AttributeTargets.Method)] public class RuntimeInitializeOnLoadMethodAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field)] public class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
    [AttributeUsage(AttributeTargets.Field)] public class MultilineAttribute : Attribute { public MultilineAttribute() { } public MultilineAttribute(int lines) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type0;
        /// <summary>
        /// Unity's attribute also has constructors for two and three types, which fill m_Type1 and
        /// m_Type2. This one takes a single type only.
        /// </summary>
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
    [AttributeUsage(AttributeTargets.Class)] public class DisallowMultipleComponent : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
}
