// Plain stand-in for the SPFX effect player: an effect plays for the length its prefab gives, raises
// the clip events its prefab lists ("seconds name") at their times after Play, and those of a
// trigger's clip ("@trigger seconds name") at their times after that trigger is kicked; it records
// the triggers kicked and the textures swapped. A trigger the prefab lists in endTriggers ends it at
// once; a looping effect starts over, an auto-released one is destroyed at its end. Nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace SPFX
{
    public class CLIPEVENTDATA
    {
        public string StrParam1;
    }

    public static class SPFXSystem
    {
        public delegate void ClipEventEvent(CLIPEVENTDATA data);
        public static event ClipEventEvent ClipEventEventCallback;
        internal static void Raise(string name) { ClipEventEventCallback?.Invoke(new CLIPEVENTDATA { StrParam1 = name }); }
    }

    public class SPFXInstance : MonoBehaviour
    {
        public float length = 1f;
        public string[] clipEvents = new string[0];
        public int[] endTriggers = new int[0];
        public bool playOnAwake = true;
        public bool IsAutoRelease { get; set; }
        public bool IsLoop { get; set; }
        public readonly List<int> KickedTriggers = new List<int>();
        public readonly Dictionary<string, Texture> SwappedTextures = new Dictionary<string, Texture>();
        float startedAt = -1f;
        int raised;
        bool ended;

        public bool Playing { get { return startedAt >= 0f && !ended; } }
        public bool PlayEnded { get { return ended; } }

        void Awake() { if (playOnAwake) Play(); }
        public void Load() { }
        public void Play() { startedAt = Time.time; raised = 0; ended = false; }
        public void KickTrigger(int trigger)
        {
            KickedTriggers.Add(trigger);
            if (Array.IndexOf(endTriggers, trigger) >= 0) ended = true;
            foreach (var e in clipEvents)
            {
                var part = e.Split(new[] { ' ' }, 3);
                if (part[0] == "@" + trigger) StartCoroutine(RaiseAfter(float.Parse(part[1], CultureInfo.InvariantCulture), part[2]));
            }
        }

        IEnumerator RaiseAfter(float seconds, string name)
        {
            yield return new WaitForSeconds(seconds);
            SPFXSystem.Raise(name);
        }
        public void SwapTexture(string name, Texture texture) { SwappedTextures[name] = texture; }

        void Update()
        {
            if (!Playing) return;
            var t = Time.time - startedAt;
            while (raised < clipEvents.Length)
            {
                var e = clipEvents[raised].Split(new[] { ' ' }, 2);
                if (e[0].StartsWith("@")) { raised++; continue; }
                if (float.Parse(e[0], CultureInfo.InvariantCulture) > t) break;
                raised++;
                SPFXSystem.Raise(e[1]);
            }
            if (t < length) return;
            if (IsLoop) { Play(); return; }
            ended = true;
            if (IsAutoRelease) Destroy(gameObject);
        }
    }
}
