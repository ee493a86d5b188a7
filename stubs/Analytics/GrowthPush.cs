// Plain stand-in for the GrowthPush SDK (push notifications and segment tags): it records what the
// game sends and sends nothing. A requested device token arrives at the end of the frame.
using System.Collections.Generic;
using StandIn;

public class GrowthPush
{
    public enum Environment { Development, Production }

    static GrowthPush instance = new GrowthPush();

    static GrowthPush() { World.Resetting += () => instance = new GrowthPush(); }

    public static GrowthPush GetInstance() { return instance; }

    public string ApplicationId { get; private set; }
    public Environment Env { get; private set; }
    public readonly Dictionary<string, string> Tags = new Dictionary<string, string>();
    public readonly List<KeyValuePair<string, string>> Events = new List<KeyValuePair<string, string>>();
    string deviceToken = "";

    public void Initialize(string applicationId, string credentialId, Environment environment, bool adInfo)
    {
        ApplicationId = applicationId;
        Env = environment;
    }

    public void RequestDeviceToken(string senderId)
    {
        World.AtEndOfFrame(() => deviceToken = "device-token-" + senderId);
    }

    public string GetDeviceToken() { return deviceToken; }

    public void SetTag(string name) { SetTag(name, null); }
    public void SetTag(string name, string value) { Tags[name] = value; }

    public void TrackEvent(string name, string value) { Events.Add(new KeyValuePair<string, string>(name, value)); }
    public void TrackEvent(string name, string value, string gameObjectName, string methodName) { TrackEvent(name, value); }
}
