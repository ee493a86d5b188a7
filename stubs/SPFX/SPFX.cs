// Plain stand-in for the SPFX effect runtime. An effect object carries an SPFXInstance; KickTrigger
// plays the clip of that trigger, which raises the clip events its prefab file lists
// (clipEvents: "trigger:seconds:name" entries) through SPFXSystem.ClipEventEventCallback at those
// seconds of game time. Nothing is drawn.
using System.Collections;
using System.Linq;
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
        internal static void Raise(CLIPEVENTDATA data) { ClipEventEventCallback?.Invoke(data); }
    }

    public class SPFXInstance : MonoBehaviour
    {
        public string[] clipEvents = new string[0];
        int playing;

        /// <summary>True while a kicked clip still has events to raise.</summary>
        public bool IsPlaying { get { return playing > 0; } }

        public void KickTrigger(int trigger)
        {
            foreach (var e in clipEvents.Select(x => x.Split(':')).Where(x => int.Parse(x[0]) == trigger))
                StartCoroutine(Raise(float.Parse(e[1], System.Globalization.CultureInfo.InvariantCulture), e[2]));
        }

        IEnumerator Raise(float seconds, string name)
        {
            playing++;
            yield return new WaitForSeconds(seconds);
            playing--;
            SPFXSystem.Raise(new CLIPEVENTDATA { StrParam1 = name });
        }
    }
}
