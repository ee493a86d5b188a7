// The host API of the engine stand-in (not Unity's): start a scene, run frames or seconds, tap, long-press
// or drag an object by path as a finger would, type into an InputField, and print the active hierarchy with
// every Text's text (and each tinted Image's colour). The example host and the tests both drive the game through it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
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
        /// like its first part. A part "Name[N]" takes only the N-th (from 1) of the active objects of that name: among its
        /// parent's children, or for the first part among all objects in hierarchy order.</summary>
        public static GameObject Find(string path)
        {
            var parts = path.Trim('/').Split('/');
            return Pick(World.Roots.Concat(World.AllObjects()).Distinct(), parts[0]).SelectMany(g => Descend(g, parts, 1)).FirstOrDefault();
        }
        static IEnumerable<GameObject> Pick(IEnumerable<GameObject> objects, string part)
        {
            var m = Regex.Match(part, @"^(.*)\[(\d+)\]$");
            var name = m.Success ? m.Groups[1].Value : part;
            var found = objects.Where(g => g.activeInHierarchy && (g.name == name || g.name == name + "(Clone)"));
            return m.Success ? found.Skip(int.Parse(m.Groups[2].Value) - 1).Take(1) : found;
        }
        static IEnumerable<GameObject> Descend(GameObject g, string[] parts, int i)
        {
            if (i == parts.Length) return new[] { g };
            return Pick(g.transform.Cast<Transform>().Select(t => t.gameObject), parts[i]).SelectMany(c => Descend(c, parts, i + 1));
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
        public static bool Tap(string path) { return Tap(Found(path)); }

        /// <summary>Taps that object (one of several with the same path, such as the items of a list).</summary>
        public static bool Tap(GameObject go)
        {
            if (!Reachable(go)) return false;
            var data = Pointer(go);
            Send<IPointerDownHandler>(go, h => h.OnPointerDown(data));
            Send<IPointerUpHandler>(go, h => h.OnPointerUp(data));
            Send<IPointerClickHandler>(go, h => h.OnPointerClick(data));
            World.Frame();
            return true;
        }

        /// <summary>Presses the object for that many seconds, then lets go: pointer down, frames while held, pointer up and click.</summary>
        public static bool LongPress(string path, float seconds = 1f) { return LongPress(Found(path), seconds); }

        public static bool LongPress(GameObject go, float seconds = 1f)
        {
            if (!Reachable(go)) return false;
            var data = Pointer(go);
            Send<IPointerDownHandler>(go, h => h.OnPointerDown(data));
            RunSeconds(seconds);
            Send<IPointerUpHandler>(go, h => h.OnPointerUp(data));
            Send<IPointerClickHandler>(go, h => h.OnPointerClick(data));
            World.Frame();
            return true;
        }

        /// <summary>Drags the object by (dx, dy) screen units over that many frames: pointer down, begin drag, a drag each
        /// frame, pointer up and end drag (a drag is no click).</summary>
        public static bool Drag(string path, float dx, float dy, int frames = 10) { return Drag(Found(path), dx, dy, frames); }

        public static bool Drag(GameObject go, float dx, float dy, int frames = 10)
        {
            if (!Reachable(go)) return false;
            var data = Pointer(go);
            var step = new Vector2(dx / frames, dy / frames);
            Send<IPointerDownHandler>(go, h => h.OnPointerDown(data));
            World.Frame();
            data.dragging = true;
            Send<IBeginDragHandler>(go, h => h.OnBeginDrag(data));
            for (int i = 0; i < frames; i++)
            {
                data.delta = step;
                data.position += step;
                Send<IDragHandler>(go, h => h.OnDrag(data));
                World.Frame();
            }
            data.dragging = false;
            Send<IPointerUpHandler>(go, h => h.OnPointerUp(data));
            Send<IEndDragHandler>(go, h => h.OnEndDrag(data));
            World.Frame();
            return true;
        }

        static GameObject Found(string path)
        {
            var go = Find(path);
            if (go == null) throw new InvalidOperationException("Nothing active at " + path);
            return go;
        }
        static bool Reachable(GameObject go) { return !InputBlocked && !go.GetComponentsInParent<CanvasGroup>().Any(g => !g.blocksRaycasts); }
        static PointerEventData Pointer(GameObject go)
        {
            var at = new Vector2(go.transform.position.x, go.transform.position.y);
            return new PointerEventData(EventSystem.current) { pointerPress = go, pointerEnter = go, position = at, pressPosition = at };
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
            foreach (var i in go.GetComponents<Image>().Where(i => i.enabled && i.color != Color.white)) sb.Append(" <").Append(i.color).Append('>');
            sb.AppendLine();
            foreach (Transform c in go.transform)
                if (c.gameObject.activeSelf) Print(sb, c.gameObject, depth + 1);
        }
    }
}
