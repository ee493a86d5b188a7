// The engine stand-in's core: the one world of scene objects, the lifecycle messages Unity sends
// (called by name on the most-derived declaration), coroutines, deferred destruction, cloning for
// Instantiate and the frame loop. Not part of Unity's API; the host drives it through StandIn.Host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StandIn
{
    public static class World
    {
        public const string KeptScene = "DontDestroyOnLoad";
        static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<float, Object>> pendingDestroy = new List<KeyValuePair<float, Object>>();
        static readonly List<Action> endOfFrame = new List<Action>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        internal static bool CreatingAsset;
        public static string ActiveScene = "";
        /// <summary>Exceptions thrown by game code inside messages and coroutines, as Unity logs them.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();
        /// <summary>Called once a frame after LateUpdate (frame-clock schedulers hook in here).</summary>
        public static event Action FrameEnd;
        /// <summary>Called by Reset, for stand-ins that keep static state.</summary>
        public static event Action Resetting;

        // ---- hierarchy ----
        internal static void AddRoot(GameObject go)
        {
            go.sceneName = ActiveScene;
            roots.Add(go);
        }
        internal static int RootIndex(GameObject go) { return roots.IndexOf(go); }
        internal static string SceneOf(GameObject go) { return go.transform.root.gameObject.sceneName; }
        public static IEnumerable<GameObject> Roots { get { return roots.Where(r => !r.destroyed).ToList(); } }
        internal static IEnumerable<GameObject> Tree(GameObject go)
        {
            yield return go;
            foreach (var c in go.transform.children.ToList())
                foreach (var g in Tree(c.gameObject)) yield return g;
        }
        internal static IEnumerable<GameObject> AllObjects() { return Roots.SelectMany(Tree).Where(g => !g.destroyed); }
        internal static IEnumerable<Object> FindObjectsOfType(Type type)
        {
            if (typeof(GameObject).IsAssignableFrom(type)) return AllObjects().Where(g => g.activeInHierarchy);
            return AllObjects().Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components).Where(c => !c.destroyed && type.IsInstanceOfType(c)
                    && (!(c is Behaviour b) || b.enabled));
        }
        internal static GameObject Find(string path)
        {
            if (path.Contains("/"))
            {
                var parts = path.TrimStart('/').Split(new[] { '/' }, 2);
                foreach (var r in Roots.Where(r => r.name == parts[0] && r.activeInHierarchy))
                {
                    var t = r.transform.Find(parts[1]);
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            return AllObjects().FirstOrDefault(g => g.name == path && g.activeInHierarchy);
        }
        internal static GameObject GameObjectOf(Object o) { return o is GameObject g ? g : ((Component)o).gameObject; }

        internal static void Reparent(Transform t, Transform p)
        {
            var go = t.gameObject;
            var before = ActiveBehaviours(go);
            if (t.parentValue != null) t.parentValue.children.Remove(t);
            else roots.Remove(go);
            t.parentValue = p;
            if (p != null)
            {
                p.children.Add(t);
                if (go.isAsset && !p.gameObject.isAsset) foreach (var g in Tree(go)) g.isAsset = false;
            }
            else if (!go.isAsset)
            {
                roots.Add(go);
                go.sceneName = ActiveScene;
            }
            Reactivate(go, before);
        }
        internal static void KeepOnLoad(GameObject go) { go.transform.root.gameObject.sceneName = KeptScene; }
        internal static void MoveToScene(GameObject go, string scene) { go.transform.root.gameObject.sceneName = scene; }

        // ---- components and lifecycle ----
        internal static Component AddComponent(GameObject go, Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (go.GetComponent(r.m_Type0) == null && !r.m_Type0.IsAbstract) AddComponent(go, r.m_Type0);
            if (typeof(Transform).IsAssignableFrom(type)) return go.transform;
            if (type == typeof(MonoBehaviour) || type.IsAbstract)
            {
                Debug.LogError("AddComponent: can't add the script behaviour " + type.Name + ": it is not a script class");
                return null;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = go;
            go.components.Add(c);
            if (!go.isAsset && go.activeInHierarchy) Activate(c);
            return c;
        }

        static void Activate(Component c)
        {
            if (!(c is Behaviour b) || b.destroyed || !b.go.activeInHierarchy) return;
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            if (b.enabled && !b.onEnableSent && !b.destroyed && b.go.activeInHierarchy)
            {
                b.onEnableSent = true;
                Send(b, "OnEnable");
            }
        }

        internal static List<Behaviour> ActiveBehaviours(GameObject go)
        {
            return Tree(go).SelectMany(g => g.components).OfType<Behaviour>().Where(b => b.onEnableSent).ToList();
        }

        internal static void Reactivate(GameObject go, List<Behaviour> before)
        {
            if (go.isAsset) return;
            foreach (var b in before)
                if (!b.isActiveAndEnabled && b.onEnableSent)
                {
                    b.onEnableSent = false;
                    Send(b, "OnDisable");
                    if (!b.go.activeInHierarchy && b is MonoBehaviour m) StopAllCoroutines(m);
                }
            foreach (var g in Tree(go).ToList())
                if (g.activeInHierarchy)
                    foreach (var c in g.components.ToList()) Activate(c);
        }

        internal static void RefreshBehaviour(Behaviour b)
        {
            if (b.go == null || b.go.isAsset) return;
            if (b.isActiveAndEnabled) Activate(b);
            else if (b.onEnableSent)
            {
                b.onEnableSent = false;
                Send(b, "OnDisable");
            }
        }

        /// <summary>The most-derived parameterless method of that name, public or not, as Unity finds messages.</summary>
        public static MethodInfo FindMessage(Type type, string name)
        {
            lock (messages)
            {
                if (messages.TryGetValue((type, name), out var m)) return m;
                for (var t = type; t != null && m == null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == 0 && !x.IsGenericMethodDefinition);
                messages[(type, name)] = m;
                return m;
            }
        }

        static object Send(Component c, string message)
        {
            var m = FindMessage(c.GetType(), message);
            if (m == null) return null;
            try
            {
                var result = m.Invoke(c, null);
                // Any message whose method returns an IEnumerator is run as a coroutine, Awake and
                // Update included; Unity does this only for some messages, such as Start.
                if (result is IEnumerator e && c is MonoBehaviour mb && !c.destroyed) StartCoroutine(mb, e);
                return result;
            }
            catch (TargetInvocationException e) { LogException(e.InnerException); }
            return null;
        }

        public static void LogException(Exception e)
        {
            Errors.Add(e);
            Console.Error.WriteLine("Exception: " + e);
        }

        // ---- destruction ----
        internal static void Destroy(Object obj, float t)
        {
            if (obj == null) return;
            lock (pendingDestroy) pendingDestroy.Add(new KeyValuePair<float, Object>(Time.time + t, obj));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                foreach (var b in ActiveBehaviours(go)) { b.onEnableSent = false; Send(b, "OnDisable"); }
                var all = Tree(go).ToList();
                foreach (var g in all)
                    foreach (var c in g.components.ToList())
                    {
                        if (c is Behaviour b && b.awoken) Send(b, "OnDestroy");
                        if (c is MonoBehaviour m) StopAllCoroutines(m);
                        c.destroyed = true;
                    }
                foreach (var g in all) g.destroyed = true;
                if (go.transform.parentValue != null) go.transform.parentValue.children.Remove(go.transform);
                roots.Remove(go);
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is Behaviour b)
                {
                    if (b.onEnableSent) { b.onEnableSent = false; Send(b, "OnDisable"); }
                    if (b.awoken) Send(b, "OnDestroy");
                }
                if (c is MonoBehaviour m) StopAllCoroutines(m);
                c.destroyed = true;
                c.go.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        // ---- instantiate ----
        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays)
        {
            // worldPositionStays is ignored: the clone keeps the original's local position,
            // rotation and scale under the new parent, which Unity does only when it is false.
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcGo = GameObjectOf(original);
            var map = new Dictionary<Object, Object>();
            var clone = Clone(srcGo, map);
            foreach (var pair in map.ToList())
                if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
            clone.name = srcGo.name + "(Clone)";
            foreach (var g in Tree(clone)) g.isAsset = false;
            if (parent != null)
            {
                clone.transform.parentValue = parent;
                parent.children.Add(clone.transform);
                if (parent.gameObject.isAsset) foreach (var g in Tree(clone)) g.isAsset = true;
            }
            else AddRoot(clone);
            if (!clone.isAsset)
                foreach (var g in Tree(clone).ToList())
                    if (g.activeInHierarchy)
                        foreach (var c in g.components.ToList()) Activate(c);
            return map[original];
        }

        static GameObject Clone(GameObject src, Dictionary<Object, Object> map)
        {
            var dst = new GameObject(src.name, true) { activeSelfValue = src.activeSelfValue, tag = src.tag, layer = src.layer };
            map[src] = dst;
            var st = (RectTransform)src.transform;
            var dt = (RectTransform)dst.transform;
            dt.localPosition = st.localPosition; dt.localScale = st.localScale; dt.localRotation = st.localRotation;
            dt.sizeDelta = st.sizeDelta; dt.anchorMin = st.anchorMin; dt.anchorMax = st.anchorMax; dt.pivot = st.pivot;
            map[st] = dt;
            foreach (var c in src.components.Skip(1).Where(c => !c.destroyed))
            {
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.go = dst;
                dst.components.Add(n);
                if (c is Behaviour b) ((Behaviour)n).enabled = b.enabled;
                map[c] = n;
            }
            foreach (var child in src.transform.children)
            {
                var cc = Clone(child.gameObject, map);
                cc.transform.parentValue = dt;
                dt.children.Add(cc.transform);
            }
            return dst;
        }

        static readonly HashSet<Type> engineBases = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour) };

        /// <summary>The fields Unity would serialize: public or [SerializeField], not static, readonly or [NonSerialized].
        /// The stand-in's own components keep all their state.</summary>
        public static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && !engineBases.Contains(t); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.Attributes.HasFlag(FieldAttributes.NotSerialized)) continue;
                    if (t.Assembly == typeof(World).Assembly || f.IsPublic || f.IsDefined(typeof(SerializeField), true)) yield return f;
                }
        }

        static void CopyFields(Object src, Object dst, Dictionary<Object, Object> map)
        {
            foreach (var f in SerializedFields(src.GetType()))
            {
                var v = f.GetValue(src);
                if (CopyValue(v, f.FieldType, map, 0, out var copy)) f.SetValue(dst, copy);
            }
        }

        static bool CopyValue(object v, Type type, Dictionary<Object, Object> map, int depth, out object copy)
        {
            copy = v;
            // A null field of a Serializable class or list type stays null in the clone; Unity's
            // serializer gives the clone a new default instance instead.
            if (v == null || type.IsValueType || v is string) return true;
            if (v is Object o) { copy = map.TryGetValue(o, out var m) ? m : o; return true; }
            if (v is UnityEngine.Events.UnityEventBase ev) { copy = ev.CloneWith(x => map.TryGetValue(x, out var m2) ? m2 : x); return true; }
            // Beyond four levels a value is not copied: a field keeps the clone's own initial
            // value, and an array or list element shares the original object; Unity's serializer
            // goes down ten levels.
            if (depth > 4) return false;
            if (v is Array arr)
            {
                var et = arr.GetType().GetElementType();
                var na = Array.CreateInstance(et, arr.Length);
                for (int i = 0; i < arr.Length; i++) { CopyValue(arr.GetValue(i), et, map, depth + 1, out var e); na.SetValue(e, i); }
                copy = na;
                return true;
            }
            if (v is IList list && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                var et = v.GetType().GetGenericArguments()[0];
                var nl = (IList)Activator.CreateInstance(v.GetType());
                foreach (var item in list) { CopyValue(item, et, map, depth + 1, out var e); nl.Add(e); }
                copy = nl;
                return true;
            }
            var vt = v.GetType();
            // Copies every instance field not marked NonSerialized, private ones without
            // SerializeField included; Unity copies only the public and SerializeField fields of
            // such a class.
            if (vt.IsDefined(typeof(SerializableAttribute), false) && vt.GetConstructor(Type.EmptyTypes) != null && !(v is Delegate))
            {
                var n = Activator.CreateInstance(vt);
                foreach (var f in vt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (!f.Attributes.HasFlag(FieldAttributes.NotSerialized) && CopyValue(f.GetValue(v), f.FieldType, map, depth + 1, out var e)) f.SetValue(n, e);
                copy = n;
                return true;
            }
            return false;
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            var c = new Coroutine { owner = owner, routine = routine };
            c.stack.Push(routine);
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                c.done = true;
                return c;
            }
            coroutines.Add(c);
            Step(c);
            return c;
        }
        internal static void StopCoroutine(MonoBehaviour owner, string methodName)
        {
            foreach (var c in coroutines.Where(c => ReferenceEquals(c.owner, owner) && c.methodName == methodName).ToList()) StopCoroutine(c);
        }
        internal static void StopCoroutine(Coroutine c) { if (c != null) { c.done = true; coroutines.Remove(c); } }
        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (var c in coroutines.Where(c => c.owner == (object)owner && c.routine == routine).ToList()) StopCoroutine(c);
        }
        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (var c in coroutines.Where(c => ReferenceEquals(c.owner, owner)).ToList()) StopCoroutine(c);
        }

        static void Step(Coroutine c)
        {
            while (!c.done)
            {
                var top = c.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e)
                {
                    LogException(e);
                    StopCoroutine(c);
                    return;
                }
                if (!moved)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) { StopCoroutine(c); return; }
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
                c.wait = y;
                c.readyFrame = Time.frameCount + 1;
                if (y is WaitForSeconds ws) c.resumeAt = Time.time + ws.seconds;
                if (y is WaitForSecondsRealtime wr) c.resumeAt = Time.realtimeSinceStartup + wr.waitTime;
                return;
            }
        }

        static bool Ready(Coroutine c)
        {
            switch (c.wait)
            {
                case WaitForSeconds _: return Time.time >= c.resumeAt - 1e-5f;
                case WaitForSecondsRealtime _: return Time.realtimeSinceStartup >= c.resumeAt - 1e-5f;
                case CustomYieldInstruction cy: return !cy.keepWaiting;
                case Coroutine other: return other.done;
                case AsyncOperation op: return op.isDone;
                // WaitForEndOfFrame resumes in the next frame's coroutine pass, before that
                // frame's LateUpdate; Unity resumes it at the end of the frame in which it was
                // yielded.
                case WaitForEndOfFrame _: return true;
                default: return Time.frameCount >= c.readyFrame;
            }
        }

        // ---- the frame ----
        static List<Behaviour> LiveBehaviours()
        {
            return AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<Behaviour>()
                .Where(b => b.enabled && !b.destroyed).ToList();
        }

        /// <summary>Runs one frame: Start, FixedUpdate (one fixed step a frame), Update, coroutines, LateUpdate, then deferred destruction.</summary>
        public static void Frame()
        {
            List<System.Threading.Tasks.Task> waiting;
            lock (pending) { waiting = pending.ToList(); pending.Clear(); }
            foreach (var t in waiting) t.Wait(TimeSpan.FromSeconds(30));
            Time.Advance();
            foreach (var b in LiveBehaviours())
                if (!b.started && b.isActiveAndEnabled) { b.started = true; Send(b, "Start"); }
            // FixedUpdate runs exactly once each frame, however much time has passed; Unity runs
            // as many fixed steps as the elapsed time needs, possibly none.
            foreach (var b in LiveBehaviours())
                if (b.started && b.isActiveAndEnabled) Send(b, "FixedUpdate");
            foreach (var b in LiveBehaviours())
                if (b.started && b.isActiveAndEnabled) Send(b, "Update");
            foreach (var c in coroutines.ToList())
            {
                if (c.done) continue;
                if (c.owner == null || !c.owner.gameObject.activeInHierarchy) { StopCoroutine(c); continue; }
                if (Ready(c)) Step(c);
            }
            foreach (var b in LiveBehaviours())
                if (b.started && b.isActiveAndEnabled) Send(b, "LateUpdate");
            FrameEnd?.Invoke();
            List<Action> actions;
            lock (endOfFrame) { actions = endOfFrame.ToList(); endOfFrame.Clear(); }
            foreach (var a in actions) a();
            List<KeyValuePair<float, Object>> due;
            lock (pendingDestroy)
            {
                due = pendingDestroy.Where(p => p.Key <= Time.time + 1e-5f).ToList();
                foreach (var p in due) pendingDestroy.Remove(p);
            }
            foreach (var p in due) DestroyNow(p.Value);
        }

        static readonly List<System.Threading.Tasks.Task> pending = new List<System.Threading.Tasks.Task>();
        /// <summary>Background work (a web request, a worker thread) that the next frame waits for, so it
        /// completes within a frame of game time however fast frames run.</summary>
        public static void Track(System.Threading.Tasks.Task task) { lock (pending) pending.Add(task); }

        /// <summary>Queues an action for the end of the current frame.</summary>
        public static void AtEndOfFrame(Action a) { lock (endOfFrame) endOfFrame.Add(a); }

        // ---- scenes ----
        internal static void LoadScene(string name)
        {
            // Objects are destroyed and the new scene is built at once, inside the call; Unity
            // completes LoadScene in the next frame, so code after the call still sees the old
            // scene.
            foreach (var r in roots.Where(r => r.sceneName != KeptScene).ToList()) DestroyNow(r);
            ActiveScene = name;
            Prefabs.InstantiateScene(name);
            if (started) return;
            started = true;
            if (onLoadMethods == null)
                onLoadMethods = Prefabs.GameTypes().SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    .Where(m => m.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute), false)).ToList();
            // Each such method runs once, after the first scene loads, whatever load type its
            // attribute names; Unity runs BeforeSceneLoad and the other load types at their own
            // points.
            foreach (var m in onLoadMethods) m.Invoke(null, null);
        }
        /// <summary>Whether the first scene has loaded; the [RuntimeInitializeOnLoadMethod] methods, run after it.</summary>
        static bool started;
        static List<MethodInfo> onLoadMethods;

        /// <summary>Empties the world for the next test: every object, coroutine and time.</summary>
        public static void Reset()
        {
            foreach (var r in roots.ToList()) DestroyNow(r);
            roots.Clear();
            coroutines.Clear();
            lock (pendingDestroy) pendingDestroy.Clear();
            lock (endOfFrame) endOfFrame.Clear();
            Errors.Clear();
            ActiveScene = "";
            started = false;
            Time.ResetClock();
            Resetting?.Invoke();
        }
    }
}
