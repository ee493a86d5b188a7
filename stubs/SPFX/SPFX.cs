// Stand-in for the SPFX effect player: an effect prefab loads, plays over game time and ends; its
// clip events go out through SPFXSystem.ClipEventEventCallback. Nothing is drawn.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SPFX
{
    /// <summary>An event an effect clip raises while it plays.</summary>
    public class CLIPEVENTDATA
    {
        public string name;
        public SPFXInstance instance;
    }

    public static class SPFXSystem
    {
        public delegate void ClipEventEvent(CLIPEVENTDATA data);
        public static event ClipEventEvent ClipEventEventCallback;

        internal static void Raise(CLIPEVENTDATA data) { ClipEventEventCallback?.Invoke(data); }
    }

    /// <summary>One effect. Play runs it for Length seconds (again and again while IsLoop), then raises
    /// "End"; with IsAutoRelease its GameObject is destroyed at the end. Kicked triggers are recorded.</summary>
    public class SPFXInstance : MonoBehaviour
    {
        public float Length = 1f;
        /// <summary>Plays by itself once it is in the scene, unless Play was called first.</summary>
        public bool PlayOnAwake = true;
        public bool IsAutoRelease { get; set; }
        public bool IsLoop { get; set; }
        public bool IsLoaded { get; private set; }
        public bool IsPlaying { get; private set; }
        public readonly Dictionary<string, Texture> SwappedTextures = new Dictionary<string, Texture>();
        public readonly List<int> KickedTriggers = new List<int>();

        public void SwapTexture(string slot, Texture texture) { SwappedTextures[slot] = texture; }
        public void Load() { IsLoaded = true; }
        public void KickTrigger(int index) { KickedTriggers.Add(index); }

        void Start() { if (PlayOnAwake && !IsPlaying) Play(); }

        public void Play()
        {
            if (!IsLoaded) Load();
            IsPlaying = true;
            StartCoroutine(Run());
        }

        IEnumerator Run()
        {
            do
            {
                yield return new WaitForSeconds(Length);
            } while (IsLoop);
            IsPlaying = false;
            SPFXSystem.Raise(new CLIPEVENTDATA { name = "End", instance = this });
            if (IsAutoRelease) Destroy(gameObject);
        }
    }
}
