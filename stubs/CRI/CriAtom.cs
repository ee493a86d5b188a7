// Plain stand-in for the CRI ADX2 (audio) and Sofdec2 (movie) middleware: cue sheets, players and
// playbacks whose status runs Prep, Playing, PlayEnd over simulated game time. Nothing sounds.
using System.Collections.Generic;
using UnityEngine;

public class CriAtomCueSheet
{
    public string name;
    public string acbFile;
    public string awbFile;
}

/// <summary>The library object: holds the registered cue sheets.</summary>
public class CriAtom : MonoBehaviour
{
    static readonly Dictionary<string, CriAtomCueSheet> sheets = new Dictionary<string, CriAtomCueSheet>();
    public bool dontDestroyOnLoad;
    public static bool CueSheetsAreLoading { get { return false; } }

    void Awake()
    {
        if (dontDestroyOnLoad) DontDestroyOnLoad(gameObject);
    }

    public static CriAtomCueSheet AddCueSheet(string name, string acbFile, string awbFile)
    {
        var sheet = new CriAtomCueSheet { name = name, acbFile = acbFile, awbFile = awbFile };
        sheets[name] = sheet;
        return sheet;
    }
    public static void RemoveCueSheet(string name) { sheets.Remove(name); }
    /// <summary>The sheet registered under that name, or null.</summary>
    public static CriAtomCueSheet GetCueSheet(string name)
    {
        CriAtomCueSheet sheet;
        return name != null && sheets.TryGetValue(name, out sheet) ? sheet : null;
    }
}

/// <summary>One playing cue: Prep on its first frame, Playing for CueSeconds, then PlayEnd; a loop plays until stopped.</summary>
public struct CriAtomExPlayback
{
    public const float CueSeconds = 1f;
    public enum Status { Prep, Playing, PlayEnd, Removed }
    internal CriAtomExPlayer player;
    internal int id;
    internal float startedAt;

    public Status status
    {
        get
        {
            if (player == null || player.stoppedId >= id) return Status.Removed;
            if (Time.time <= startedAt) return Status.Prep;
            if (player.loop || Time.time < startedAt + CueSeconds || player.paused) return Status.Playing;
            return Status.PlayEnd;
        }
    }
    public void Stop() { if (player != null && player.stoppedId < id) player.stoppedId = id; }
}

/// <summary>Plays cues of a registered sheet at a volume.</summary>
public class CriAtomExPlayer
{
    static int lastId;
    internal int stoppedId;
    internal bool loop, paused;
    public string CueSheet { get; private set; }
    public string CueName { get; private set; }
    public float Volume { get; private set; } = 1f;

    public void SetCue(string cueSheet, string cueName) { CueSheet = cueSheet; CueName = cueName; }
    public void SetVolume(float volume) { Volume = volume; }
    public void Loop(bool value) { loop = value; }
    public CriAtomExPlayback Start()
    {
        paused = false;
        return new CriAtomExPlayback { player = this, id = ++lastId, startedAt = Time.time };
    }
    public void Stop() { stoppedId = lastId; }
    public void Pause(bool value) { paused = value; }
}

namespace CriMana
{
    /// <summary>The movie library; Init readies it.</summary>
    public class CriManaPlayer : MonoBehaviour
    {
        public static bool IsInitialized { get; private set; }
        public static void Init() { IsInitialized = true; }
    }
}
