// Unity's legacy Animation component, as the engine stand-in plays it: a clip lasts ClipLength
// seconds of game time; nothing moves.
namespace UnityEngine
{
    public class Animation : Behaviour
    {
        public const float ClipLength = 0.5f;
        float endsAt = -1f;
        public bool isPlaying { get { return Time.time < endsAt; } }
        public bool Play() { endsAt = Time.time + ClipLength; return true; }
        public void Stop() { endsAt = -1f; }
    }
}
