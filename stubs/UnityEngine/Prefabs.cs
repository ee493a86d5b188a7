// The prefab-file loader of the engine stand-in. A .prefab file under src/Resources holds one
// GameObject a line, two spaces of indent per child level:
//   Name: Component, Component | field=value, field=>ChildName, onClick=>Target.Method, onClick=>Target.Method(arg)
// Types go by short or full name. A value in quotes may hold ", "; "\n" is a line break. Vectors
// and colours are numbers with spaces. `=>A;B` lists references (or persistent calls); `active=false`
// starts the object inactive. Every serialized reference that the file leaves unset gets a child
// of its own named after the field, carrying that component (a few levels deep); arrays and lists
// get none unless listed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using Object = UnityEngine.Object;

namespace StandIn
{
    /// <summary>
    /// Turns the indented text files under the Resources folder into GameObject trees, where Unity
    /// would deserialize its own asset files. Parse builds every object and component line by line,
    /// keeping a stack of the latest object at each depth to find a line's parent. It holds field
    /// assignments back until all lines exist, so a reference may name an object defined later, and
    /// then fills the remaining unset references through Wire. World.CreatingAsset is raised for
    /// the whole parse and lowered even when a line throws. Load caches the first top-level object
    /// per path and returns that same asset on every call, while InstantiateScene parses the file
    /// afresh and instantiates each top-level object as a scene root under its file name. The
    /// component type table is built once and dropped when a name is not found, so the next lookup
    /// rescans the loaded assemblies.
    /// </summary>
    public static class Prefabs
    {
        static readonly Dictionary<string, GameObject> cache = new Dictionary<string, GameObject>();
        static Dictionary<string, Type> types;

        /// <summary>The Resources root: src/Resources copied beside the program.</summary>
        public static string ResourcesRoot = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static string FindFile(string path, params string[] extensions)
        {
            foreach (var ext in extensions)
            {
                var f = Path.Combine(ResourcesRoot, path + ext);
                if (File.Exists(f)) return f;
            }
            return null;
        }

        /// <summary>The prefab asset at that path (loaded once, never live), or null without a file.</summary>
        public static GameObject Load(string path)
        {
            lock (cache)
            {
                if (cache.TryGetValue(path, out var go) && go != null) return go;
                var file = FindFile(path, ".prefab");
                if (file == null) return null;
                var list = Parse(file);
                go = list.Count > 0 ? list[0] : null;
                cache[path] = go;
                return go;
            }
        }

        /// <summary>Instantiates every top-level object of Scenes/&lt;name&gt;.prefab as a root of the scene.</summary>
        public static void InstantiateScene(string name)
        {
            var file = FindFile("Scenes/" + name, ".prefab");
            if (file == null) throw new FileNotFoundException("Scene '" + name + "' has no file Scenes/" + name + ".prefab");
            foreach (var root in Parse(file))
            {
                var go = (GameObject)World.Instantiate(root, null, false);
                go.name = root.name;
            }
        }

        static List<GameObject> Parse(string file)
        {
            var tops = new List<GameObject>();
            var stack = new List<GameObject>();
            var pending = new List<(GameObject go, string member, string value)>();
            World.CreatingAsset = true;
            try
            {
                foreach (var raw in File.ReadAllLines(file))
                {
                    if (raw.Trim().Length == 0 || raw.TrimStart().StartsWith("#")) continue;
                    int depth = (raw.Length - raw.TrimStart(' ').Length) / 2;
                    var line = raw.Trim();
                    string fields = null;
                    int bar = line.IndexOf(" | ", StringComparison.Ordinal);
                    if (bar >= 0) { fields = line.Substring(bar + 3); line = line.Substring(0, bar); }
                    int colon = line.IndexOf(':');
                    var name = (colon >= 0 ? line.Substring(0, colon) : line).Trim();
                    var go = new GameObject(name, true);
                    if (colon >= 0)
                        foreach (var t in line.Substring(colon + 1).Split(',').Select(s => s.Trim()).Where(s => s.Length > 0))
                            World.AddComponent(go, FindType(t));
                    if (depth == 0) tops.Add(go);
                    else
                    {
                        var parent = stack[depth - 1].transform;
                        go.transform.parentValue = parent;
                        parent.children.Add(go.transform);
                    }
                    if (stack.Count > depth) stack.RemoveRange(depth, stack.Count - depth);
                    stack.Add(go);
                    if (fields != null)
                        foreach (var f in SplitFields(fields))
                        {
                            int eq = f.IndexOf('=');
                            pending.Add((go, f.Substring(0, eq).Trim(), f.Substring(eq + 1)));
                        }
                }
                foreach (var (go, member, value) in pending) Apply(go, member, value);
                foreach (var top in tops)
                    foreach (var g in World.Tree(top).ToList())
                        foreach (var c in g.components.ToList()) Wire(c, pending.Where(p => p.go == g).Select(p => p.member).ToList(), 0);
            }
            finally { World.CreatingAsset = false; }
            return tops;
        }

        static IEnumerable<string> SplitFields(string s)
        {
            var cur = new System.Text.StringBuilder();
            bool quoted = false;
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '"') quoted = !quoted;
                if (!quoted && s[i] == ',' && i + 1 < s.Length && s[i + 1] == ' ' && s.IndexOf('=', i) > 0 && IsFieldStart(s, i + 2))
                {
                    yield return cur.ToString();
                    cur.Clear();
                    i++;
                    continue;
                }
                cur.Append(s[i]);
            }
            if (cur.Length > 0) yield return cur.ToString();
        }
        static bool IsFieldStart(string s, int i)
        {
            int j = i;
            while (j < s.Length && (char.IsLetterOrDigit(s[j]) || s[j] == '_' || s[j] == '.')) j++;
            return j > i && j < s.Length && s[j] == '=';
        }

        public static Type FindType(string name)
        {
            if (types == null)
            {
                types = new Dictionary<string, Type>();
                foreach (var t in GameTypes().Where(t => typeof(Component).IsAssignableFrom(t)))
                {
                    types[t.FullName] = t;
                    if (!types.ContainsKey(t.Name) || t.Assembly != typeof(World).Assembly) types[t.Name] = t;
                }
            }
            if (types.TryGetValue(name, out var found)) return found;
            types = null;
            throw new InvalidOperationException("Prefab file names an unknown component: " + name);
        }

        /// <summary>The types of the stand-ins and of every assembly beside the program that uses them.</summary>
        internal static IEnumerable<Type> GameTypes()
        {
            var stubs = typeof(World).Assembly.GetName().Name;
            foreach (var dll in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
            {
                try { Assembly.Load(AssemblyName.GetAssemblyName(dll)); } catch (Exception) { }
            }
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (asm != typeof(World).Assembly && !asm.GetReferencedAssemblies().Any(r => r.Name == stubs)) continue;
                Type[] all;
                try { all = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { all = e.Types.Where(t => t != null).ToArray(); }
                foreach (var t in all) yield return t;
            }
        }

        // ---- field values ----
        static void Apply(GameObject go, string member, string value)
        {
            if (member == "active") { go.activeSelfValue = bool.Parse(value); return; }
            if (member == "tag") { go.tag = value; return; }
            Component target = null;
            MemberInfo info = null;
            var dot = member.LastIndexOf('.');
            var comps = go.components.AsEnumerable();
            if (dot > 0)
            {
                var typeName = member.Substring(0, dot);
                comps = comps.Where(c => c.GetType().Name == typeName || c.GetType().FullName == typeName);
                member = member.Substring(dot + 1);
            }
            foreach (var c in comps)
            {
                info = FindMember(c.GetType(), member);
                if (info != null) { target = c; break; }
            }
            if (info == null) throw new InvalidOperationException("No component of '" + go.name + "' has a member '" + member + "'");
            var type = info is FieldInfo fi ? fi.FieldType : ((PropertyInfo)info).PropertyType;
            object v;
            if (typeof(UnityEventBase).IsAssignableFrom(type))
            {
                var ev = (UnityEventBase)Get(info, target);
                foreach (var call in value.Substring(1).Split(';'))
                {
                    int paren = call.IndexOf('(');
                    var method = paren < 0 ? call : call.Substring(0, paren);
                    var d = method.LastIndexOf('.');
                    ev.AddPersistent(Lookup(go, method.Substring(0, d)), method.Substring(d + 1), paren < 0 ? null : call.Substring(paren + 1, call.Length - paren - 2));
                }
                return;
            }
            v = value.StartsWith(">") ? Reference(go, value.Substring(1), type) : Convert(value, type);
            if (info is FieldInfo f) f.SetValue(target, v); else ((PropertyInfo)info).SetValue(target, v);
        }

        static MemberInfo FindMember(Type t, string name)
        {
            for (; t != null; t = t.BaseType)
            {
                var flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                var f = t.GetField(name, flags);
                if (f != null) return f;
                var p = t.GetProperty(name, flags);
                if (p != null && p.CanWrite) return p;
                if (p != null && typeof(UnityEventBase).IsAssignableFrom(p.PropertyType)) return p;
            }
            return null;
        }
        static object Get(MemberInfo m, object target) { return m is FieldInfo f ? f.GetValue(target) : ((PropertyInfo)m).GetValue(target); }

        static GameObject Lookup(GameObject from, string name)
        {
            var root = from.transform.root.gameObject;
            var t = name.Contains("/") ? root.transform.Find(name) : null;
            var found = t != null ? t.gameObject : World.Tree(root).FirstOrDefault(g => g.name == name);
            if (found == null) throw new InvalidOperationException("Prefab reference to a missing object: " + name);
            return found;
        }

        static object Reference(GameObject from, string names, Type type)
        {
            var et = ElementType(type);
            if (et != null)
            {
                var items = names.Split(';').Select(n => Reference(from, n, et)).ToList();
                return MakeCollection(type, et, items);
            }
            var go = Lookup(from, names);
            if (type == typeof(GameObject)) return go;
            if (type == typeof(Transform) || type == typeof(RectTransform)) return go.transform;
            return go.GetComponent(type);
        }

        static Type ElementType(Type type)
        {
            if (type.IsArray) return type.GetElementType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return type.GetGenericArguments()[0];
            return null;
        }
        static object MakeCollection(Type type, Type et, List<object> items)
        {
            if (type.IsArray)
            {
                var a = Array.CreateInstance(et, items.Count);
                for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
                return a;
            }
            var l = (IList)Activator.CreateInstance(type);
            foreach (var i in items) l.Add(i);
            return l;
        }

        static object Convert(string value, Type type)
        {
            if (value.Length >= 2 && value[0] == '"' && value[value.Length - 1] == '"') value = value.Substring(1, value.Length - 2);
            value = value.Replace("\\n", "\n");
            var inv = CultureInfo.InvariantCulture;
            var et = ElementType(type);
            if (et != null) return MakeCollection(type, et, value.Split(';').Select(s => Convert(s, et)).ToList());
            if (type == typeof(string)) return value;
            if (type.IsEnum) return Enum.Parse(type, value);
            if (type == typeof(int)) return int.Parse(value, inv);
            if (type == typeof(long)) return long.Parse(value, inv);
            if (type == typeof(float)) return float.Parse(value, inv);
            if (type == typeof(double)) return double.Parse(value, inv);
            if (type == typeof(bool)) return bool.Parse(value);
            if (typeof(Object).IsAssignableFrom(type)) return Resources.Load(value, type);
            var n = value.Split(' ').Select(s => float.Parse(s, inv)).ToArray();
            if (type == typeof(Vector2)) return new Vector2(n[0], n[1]);
            if (type == typeof(Vector3)) return new Vector3(n[0], n[1], n.Length > 2 ? n[2] : 0);
            if (type == typeof(Color)) return new Color(n[0], n[1], n[2], n.Length > 3 ? n[3] : 1);
            throw new InvalidOperationException("Prefab value of unsupported type " + type.Name);
        }

        // ---- wiring of unset references ----
        static void Wire(Component c, List<string> set, int depth)
        {
            if (depth > 3 || c is Transform || c.GetType().Assembly == typeof(World).Assembly) return;
            foreach (var f in World.SerializedFields(c.GetType()))
            {
                var t = f.FieldType;
                if (!set.Contains(f.Name) && f.GetValue(c) == null && ElementType(t) != null)
                {
                    f.SetValue(c, MakeCollection(t, ElementType(t), new List<object>()));
                    continue;
                }
                if (set.Contains(f.Name) || f.GetValue(c) != null || !typeof(Object).IsAssignableFrom(t) || t.IsAbstract) continue;
                if (t != typeof(GameObject) && !typeof(Component).IsAssignableFrom(t)) continue;
                var child = new GameObject(f.Name, true);
                child.transform.parentValue = c.transform;
                c.transform.children.Add(child.transform);
                if (t == typeof(GameObject)) { f.SetValue(c, child); continue; }
                if (typeof(Transform).IsAssignableFrom(t)) { f.SetValue(c, child.transform); continue; }
                var added = World.AddComponent(child, t);
                f.SetValue(c, added);
                foreach (var other in child.components.ToList()) Wire(other, new List<string>(), depth + 1);
            }
        }

        public static void ClearCache() { lock (cache) cache.Clear(); }
    }
}
