// Stand-in for CRI Mana movie playback on a uGUI graphic. Nothing is decoded: a movie of 1280x720
// prepares for one frame, plays for MovieLength seconds of game time, then reports PlayEnd.
using UnityEngine;
using UnityEngine.UI;

namespace CriMana
{
    public struct MovieInfo { public uint width, height; }

    public class Player
    {
        public enum Status { Stop, Dechead, WaitPrep, Prep, Ready, Playing, PlayEnd, Error }
        public const float MovieLength = 2f;
        internal float startedAt = -1f;
        internal int startedFrame;
        public MovieInfo movieInfo { get { return new MovieInfo { width = 1280, height = 720 }; } }
        public Status status
        {
            get
            {
                if (startedAt < 0) return Status.Stop;
                if (Time.frameCount == startedFrame) return Status.Prep;
                return Time.time - startedAt < MovieLength ? Status.Playing : Status.PlayEnd;
            }
        }
    }
}

public class CriManaMovieControllerForUI : MonoBehaviour
{
    public Graphic target;
    public readonly CriMana.Player player = new CriMana.Player();
    public void Play()
    {
        if (target == null) target = GetComponent<Graphic>();
        player.startedAt = Time.time;
        player.startedFrame = Time.frameCount;
    }
}
