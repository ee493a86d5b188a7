// Plain stand-ins for the crash-reporting and AppsFlyer attribution SDKs: they record what the game
// sends and send nothing.
using System.Collections.Generic;

namespace UnityEngine.CrashLog
{
    public static class CrashReporting
    {
        public static string AppId { get; private set; }
        public static string Version { get; private set; }
        public static string UserId { get; private set; }
        public static void Init(string appId, string version, string userId) { AppId = appId; Version = version; UserId = userId; }
    }
}

public static class AppsFlyer
{
    public static readonly List<KeyValuePair<string, Dictionary<string, string>>> SentEvents = new List<KeyValuePair<string, Dictionary<string, string>>>();
    public static string DevKey { get; private set; }
    /// <summary>
    /// The appId is ignored here, unlike in AppsFlyer.
    /// </summary>
    public static void initSDK(string devKey, string appId) { DevKey = devKey; }
    /// <summary>
    /// Does nothing here; AppsFlyer's startSDK starts the SDK and its tracking.
    /// </summary>
    public static void startSDK() { }
    public static void sendEvent(string eventName, Dictionary<string, string> eventValues)
    {
        SentEvents.Add(new KeyValuePair<string, Dictionary<string, string>>(eventName, eventValues));
    }
}
