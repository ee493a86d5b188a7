// Plain stand-in for Photon Unity Networking (PUN classic) and the Photon server it talks to. The
// server's rooms, players and events live in the game server stand-in (its photon/ routes), so every
// copy of the program on this machine meets there. The game is one client (PhotonNetwork); a test may
// play other clients (StandIn.PhotonServer.Peer). Each client asks the server at once and polls it
// every frame for what the others did. Every answer comes at the end of the frame, as PUN sends it: a
// message by name (OnJoinedRoom...) to each active MonoBehaviour that has it; events raised in a room
// reach its other players the same way. Nothing of the game is computed.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using ExitGames.Client.Photon;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using StandIn;
using UnityEngine;

namespace ExitGames.Client.Photon
{
    public class Hashtable : Dictionary<object, object> { }
}

public class PhotonPlayer
{
    public int ID { get; internal set; }
    public string NickName { get; internal set; }
    public bool IsMasterClient { get; internal set; }
}

/// <summary>A room as the server last told its client.</summary>
public class Room
{
    internal PhotonServer.Peer peer;
    internal bool isOpen = true;
    public string Name { get; internal set; }
    public byte MaxPlayers { get; internal set; }
    /// <summary>Closing the room its client is in tells the server.</summary>
    public bool IsOpen { get { return isOpen; } set { isOpen = value; peer?.Open(value); } }
    public bool IsVisible { get; internal set; } = true;
    public Hashtable CustomProperties { get; internal set; } = new Hashtable();
    public int PlayerCount { get; internal set; }
}

public class RoomOptions
{
    public byte MaxPlayers;
    public bool IsVisible = true;
    public bool IsOpen = true;
    public Hashtable CustomRoomProperties;
    public string[] CustomRoomPropertiesForLobby;
}

public class TypedLobby
{
    public static readonly TypedLobby Default = new TypedLobby();
}

public class RaiseEventOptions
{
    public static readonly RaiseEventOptions Default = new RaiseEventOptions();
}

/// <summary>The game's Photon client.</summary>
public static class PhotonNetwork
{
    public delegate void EventCallback(byte eventCode, object content, int senderId);
    /// <summary>Events other players raise in the room.</summary>
    public static EventCallback OnEventCall;

    static PhotonServer.Peer peer;
    public static string playerName = "";
    public static bool connected { get { return peer != null; } }
    public static bool inRoom { get { return peer != null && peer.Room != null; } }
    public static Room room { get { return peer?.Room; } }
    public static PhotonPlayer player { get { return peer?.Player; } }

    static PhotonNetwork()
    {
        World.Resetting += () => { peer = null; OnEventCall = null; };
        // leaving the program leaves its room, as PUN disconnects when the application quits
        AppDomain.CurrentDomain.ProcessExit += (s, e) => { try { peer?.Leave(); } catch (HttpRequestException) { } };
    }

    static void Send(string message, params object[] args)
    {
        World.AtEndOfFrame(() =>
        {
            foreach (var b in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
            {
                var m = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (m != null && m.GetParameters().Length == args.Length) m.Invoke(b, args);
            }
        });
    }

    public static bool ConnectUsingSettings(string gameVersion)
    {
        if (peer != null) return false;
        peer = new PhotonServer.Peer(playerName) { Events = (code, content, sender) => World.AtEndOfFrame(() => OnEventCall?.Invoke(code, content, sender)) };
        peer.PlayerJoined = p => Send("OnPhotonPlayerConnected", p);
        peer.PlayerLeft = p => Send("OnPhotonPlayerDisconnected", p);
        peer.Lost = () => { peer = null; Send("OnDisconnectedFromPhoton"); };
        Send("OnConnectedToMaster");
        return true;
    }

    public static void Disconnect()
    {
        if (peer == null) return;
        peer.Close();
        peer = null;
        Send("OnDisconnectedFromPhoton");
    }

    public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers)
    {
        if (peer == null) return false;
        peer.Name = playerName;
        if (peer.JoinRandomRoom(expectedCustomRoomProperties, expectedMaxPlayers)) Send("OnJoinedRoom");
        else Send("OnPhotonRandomJoinFailed", (object)new object[] { (short)32760, "No match found" });
        return true;
    }

    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        if (peer == null) return false;
        peer.Name = playerName;
        if (peer.CreateRoom(roomName, roomOptions)) { Send("OnCreatedRoom"); Send("OnJoinedRoom"); }
        else Send("OnPhotonCreateRoomFailed", (object)new object[] { (short)32766, "A game with the specified id already exist." });
        return true;
    }

    public static bool JoinRoom(string roomName)
    {
        if (peer == null) return false;
        peer.Name = playerName;
        var failure = peer.JoinRoom(roomName);
        if (failure == null) Send("OnJoinedRoom");
        else Send("OnPhotonJoinRoomFailed", (object)failure);
        return true;
    }

    public static bool LeaveRoom()
    {
        if (!inRoom) return false;
        peer.Leave();
        Send("OnLeftRoom");
        return true;
    }

    /// <summary>Sends the event to the other players in the room.</summary>
    public static bool RaiseEvent(byte eventCode, object eventContent, bool sendReliable, RaiseEventOptions options)
    {
        if (!inRoom) return false;
        peer.RaiseEvent(eventCode, eventContent);
        return true;
    }
}

namespace StandIn
{
    /// <summary>The Photon server: the rooms in the game server stand-in and the clients in them.</summary>
    public static class PhotonServer
    {
        static readonly HttpClient http = new HttpClient();
        static readonly List<Peer> peers = new List<Peer>();

        static PhotonServer()
        {
            World.Resetting += () => peers.Clear();
            World.FrameEnd += () =>
            {
                foreach (var p in peers.Where(p => p.Room != null).ToList())
                {
                    try { p.Poll(); }
                    catch (HttpRequestException) { p.Close(); p.Lost?.Invoke(); }
                }
            };
        }

        /// <summary>Where the game server stand-in is, as the game finds it.</summary>
        static string Url
        {
            get
            {
                var url = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
                return (string.IsNullOrEmpty(url) ? Resources.Load<TextAsset>("Settings/server").text.Trim() : url) + "photon/";
            }
        }

        static JToken Call(string route, Dictionary<string, string> form)
        {
            using (var res = http.Send(new HttpRequestMessage(HttpMethod.Post, Url + route) { Content = new FormUrlEncodedContent(form) }))
                return JToken.Parse(res.Content.ReadAsStringAsync().Result);
        }

        public static IReadOnlyList<Room> Rooms { get { return Call("rooms", new Dictionary<string, string>()).Select(r => ToRoom(r, null)).ToList(); } }

        static Room ToRoom(JToken r, Peer peer)
        {
            if (r == null || r.Type == JTokenType.Null) return null;
            var room = new Room
            {
                peer = peer, Name = (string)r["name"], MaxPlayers = (byte)(int)r["max"], isOpen = (bool)r["open"], IsVisible = (bool)r["visible"],
                PlayerCount = r["players"].Count(),
            };
            foreach (var p in (JObject)r["props"]) room.CustomProperties[p.Key] = ((JValue)p.Value).Value;
            return room;
        }

        static PhotonPlayer ToPlayer(JToken p) { return new PhotonPlayer { ID = (int)p["id"], NickName = (string)p["name"], IsMasterClient = (bool)p["master"] }; }

        /// <summary>One client of the server; a test may act as another player with one of its own.</summary>
        public class Peer
        {
            readonly string key = Guid.NewGuid().ToString("N");
            public string Name;
            public Room Room { get; private set; }
            public PhotonPlayer Player { get; private set; }
            /// <summary>Events of the other players (code, content, sender id), as they arrive.</summary>
            public Action<byte, object, int> Events;
            public Action<PhotonPlayer> PlayerJoined, PlayerLeft;
            /// <summary>The server no longer answers.</summary>
            public Action Lost;
            public readonly List<KeyValuePair<byte, object>> Received = new List<KeyValuePair<byte, object>>();

            public Peer(string name)
            {
                Name = name;
                peers.Add(this);
            }

            JToken Call(string route, params string[] args)
            {
                var form = new Dictionary<string, string> { { "client", key }, { "name", Name } };
                for (int i = 0; i < args.Length; i += 2) form[args[i]] = args[i + 1];
                var res = PhotonServer.Call(route, form);
                Room = ToRoom(res["room"], this);
                Player = ToPlayer(res["player"]);
                return res;
            }

            /// <summary>Null when it went well, else Photon's error code and message.</summary>
            object[] Failure(JToken res)
            {
                var f = res["failure"];
                return f.Type == JTokenType.Null ? null : new object[] { (short)f["code"], (string)f["message"] };
            }

            public bool CreateRoom(string name, RoomOptions options)
            {
                return Failure(Call("create", "room", name ?? "", "max", (options?.MaxPlayers ?? 0).ToString(), "open", (options?.IsOpen ?? true).ToString(),
                    "visible", (options?.IsVisible ?? true).ToString(), "props", JsonConvert.SerializeObject(options?.CustomRoomProperties ?? new Hashtable()))) == null;
            }

            /// <summary>Null when joined, else Photon's error code and message.</summary>
            public object[] JoinRoom(string name) { return Failure(Call("join", "room", name ?? "")); }

            /// <summary>Joins an open, visible room that is not full and has those properties.</summary>
            public bool JoinRandomRoom(Hashtable expected, byte maxPlayers)
            {
                return Failure(Call("join_random", "props", JsonConvert.SerializeObject(expected ?? new Hashtable()), "max", maxPlayers.ToString())) == null;
            }

            public void RaiseEvent(byte code, object content)
            {
                if (Room != null) Call("raise", "code", code.ToString(), "content", JsonConvert.SerializeObject(content));
            }

            internal void Open(bool open) { Call("open", "open", open.ToString()); }

            public void Leave() { Call("leave"); }

            /// <summary>Leaves and stops asking the server.</summary>
            internal void Close()
            {
                peers.Remove(this);
                if (Room != null) Leave();
            }

            /// <summary>Takes what the others did since the last poll: players coming and going, events.</summary>
            internal void Poll()
            {
                foreach (var m in Call("poll")["messages"])
                {
                    if (m["joined"] != null) PlayerJoined?.Invoke(ToPlayer(m["joined"]));
                    else if (m["left"] != null) PlayerLeft?.Invoke(ToPlayer(m["left"]));
                    else
                    {
                        var code = (byte)(int)m["event"];
                        var content = m["content"].Type == JTokenType.Array ? m["content"].ToObject<string[]>() : m["content"].ToObject<object>();
                        Received.Add(new KeyValuePair<byte, object>(code, content));
                        Events?.Invoke(code, content, (int)m["sender"]);
                    }
                }
            }
        }
    }
}
