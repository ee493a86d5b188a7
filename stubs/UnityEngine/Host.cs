// The host API of the engine stand-in (not Unity's): start a scene, run frames or seconds, tap an
// object by path as a finger would, type into an InputField, and print the active hierarchy with
// every Text's text. The example host and the tests both drive the game through it.
using System;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace StandIn
{
    public static class Host
    {
        /// <summary>Resets the world and loads the scene, as a player loads its first scene.</summary>
        public static void Start(string scene)
        {
            World.Reset();
            UnityEngine.SceneManagement.SceneManager.LoadScene(scene);
        }

        /// <summary>Frames keep the clock's pace (1/60 s each), as on a device; off, they run as fast as they can (tests).</summary>
        public static bool Paced;
        static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
        static double nextFrameAt;

        public static void RunFrames(int n)
        {
            for (int i = 0; i < n; i++)
            {
                if (Paced)
                {
                    var now = clock.Elapsed.TotalSeconds;
                    // a late frame moves the clock on rather than running the missed ones in a burst
                    nextFrameAt = Math.Max(nextFrameAt, now - Time.FrameSeconds);
                    if (nextFrameAt > now) System.Threading.Thread.Sleep(TimeSpan.FromSeconds(nextFrameAt - now));
                    nextFrameAt += Time.FrameSeconds;
                }
                World.Frame();
            }
        }

        /// <summary>Runs frames for that many seconds of unscaled game time.</summary>
        public static void RunSeconds(float seconds) { RunFrames((int)Math.Ceiling(seconds / Time.FrameSeconds)); }

        /// <summary>Runs frames until the condition holds, at most that many seconds; true when it held.</summary>
        public static bool RunUntil(Func<bool> condition, float seconds)
        {
            for (int i = 0; i < seconds / Time.FrameSeconds; i++)
            {
                if (condition()) return true;
                World.Frame();
            }
            return condition();
        }

        /// <summary>An active object by a path of names ("(Clone)" may be left off) from a root, else from any object named
        /// like its first part.</summary>
        public static GameObject Find(string path)
        {
            var parts = path.Trim('/').Split('/');
            return World.Roots.Concat(World.AllObjects()).Where(g => g.activeInHierarchy)
                .Select(g => Descend(g, parts, 0)).FirstOrDefault(g => g != null);
        }
        static bool Matches(GameObject g, string part) { return g.name == part || g.name == part + "(Clone)"; }
        static GameObject Descend(GameObject g, string[] parts, int i)
        {
            if (!g.activeInHierarchy || !Matches(g, parts[i])) return null;
            if (i == parts.Length - 1) return g;
            foreach (Transform c in g.transform)
            {
                var r = Descend(c.gameObject, parts, i + 1);
                if (r != null) return r;
            }
            return null;
        }

        /// <summary>Input reaches the UI unless every EventSystem in the world is disabled.</summary>
        public static bool InputBlocked
        {
            get
            {
                var systems = World.AllObjects().SelectMany(g => g.components).OfType<EventSystem>().Where(e => !e.destroyed).ToList();
                return systems.Count > 0 && !systems.Any(e => e.isActiveAndEnabled);
            }
        }

        /// <summary>Taps the object: pointer down, up and click reach the first object up the hierarchy that handles each.</summary>
        public static bool Tap(string path)
        {
            var go = Find(path);
            if (go == null) throw new InvalidOperationException("Nothing active at " + path);
            return Tap(go);
        }

        /// <summary>Taps that object (one of several with the same path, such as the items of a list).</summary>
        public static bool Tap(GameObject go)
        {
            if (InputBlocked || go.GetComponentsInParent<CanvasGroup>().Any(g => !g.blocksRaycasts)) return false;
            var data = new PointerEventData(EventSystem.current) { pointerPress = go, pointerEnter = go };
            Send<IPointerDownHandler>(go, h => h.OnPointerDown(data));
            Send<IPointerUpHandler>(go, h => h.OnPointerUp(data));
            Send<IPointerClickHandler>(go, h => h.OnPointerClick(data));
            World.Frame();
            return true;
        }

        static void Send<T>(GameObject go, Action<T> call)
        {
            for (var t = go.transform; t != null; t = t.parent)
            {
                var handlers = t.gameObject.GetComponents<T>().Where(h => ((Behaviour)(object)h).isActiveAndEnabled).ToList();
                if (handlers.Count == 0) continue;
                foreach (var h in handlers)
                {
                    try { call(h); }
                    catch (Exception e) { World.LogException(e); }
                }
                return;
            }
        }

        /// <summary>Types into the InputField at that path, then ends the edit as the keyboard's done key does.</summary>
        public static void Type(string path, string text)
        {
            var go = Find(path);
            var field = go == null ? null : go.GetComponentInChildren<InputField>();
            if (field == null) throw new InvalidOperationException("No InputField at " + path);
            try
            {
                field.text = text;
                field.onEndEdit.Invoke(field.text);
            }
            catch (Exception e) { World.LogException(e); }
            World.Frame();
        }

        /// <summary>The active hierarchy (or the subtree at a path), one object a line, with each Text's text.</summary>
        public static string Show(string path = null)
        {
            var sb = new StringBuilder();
            if (string.IsNullOrEmpty(path))
                foreach (var r in World.Roots.Where(r => r.activeInHierarchy)) Print(sb, r, 0);
            else
            {
                var go = Find(path);
                if (go == null) sb.AppendLine("(nothing active at " + path + ")");
                else Print(sb, go, 0);
            }
            return sb.ToString();
        }

        static void Print(StringBuilder sb, GameObject go, int depth)
        {
            sb.Append(' ', depth * 2).Append(go.name);
            foreach (var t in go.GetComponents<Text>().Where(t => t.enabled && !string.IsNullOrEmpty(t.text)))
                sb.Append(" \"").Append(t.text.Replace("\n", "\\n")).Append('"');
            foreach (var f in go.GetComponents<InputField>()) sb.Append(" [").Append(f.text).Append(']');
            sb.AppendLine();
            foreach (Transform c in go.transform)
                if (c.gameObject.activeSelf) Print(sb, c.gameObject, depth + 1);
        }
    }
}
