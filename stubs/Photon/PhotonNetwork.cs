// Plain stand-in for Photon Unity Networking (PUN classic) and the Photon server it talks to. The
// server is StandIn.PhotonServer: rooms on this machine only, each with its properties and players.
// The game is one client (PhotonNetwork); a test may play other clients (PhotonServer.Peer). Every
// answer comes at the end of the frame, as PUN sends it: a message by name (OnJoinedRoom...) to each
// active MonoBehaviour that has it; events raised in a room reach its other players the same way.
// Nothing of the game is computed.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ExitGames.Client.Photon;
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

public class Room
{
    public string Name { get; internal set; }
    public byte MaxPlayers { get; internal set; }
    public bool IsOpen { get; set; } = true;
    public bool IsVisible { get; set; } = true;
    public Hashtable CustomProperties { get; internal set; } = new Hashtable();
    internal readonly List<PhotonServer.Peer> players = new List<PhotonServer.Peer>();
    public int PlayerCount { get { return players.Count; } }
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

    static PhotonNetwork() { World.Resetting += () => { peer = null; OnEventCall = null; }; }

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
        Send("OnConnectedToMaster");
        return true;
    }

    public static void Disconnect()
    {
        if (peer == null) return;
        peer.Leave();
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
    /// <summary>The Photon server: the rooms of this machine and the clients in them.</summary>
    public static class PhotonServer
    {
        static readonly List<Room> rooms = new List<Room>();
        static int lastPlayerId;

        static PhotonServer() { World.Resetting += () => { rooms.Clear(); lastPlayerId = 0; }; }

        public static IReadOnlyList<Room> Rooms { get { return rooms; } }

        /// <summary>One client of the server; a test may act as another player with one of its own.</summary>
        public class Peer
        {
            public string Name;
            public Room Room { get; private set; }
            public PhotonPlayer Player { get; private set; }
            /// <summary>Events of the other players (code, content, sender id), as they arrive.</summary>
            public Action<byte, object, int> Events;
            public Action<PhotonPlayer> PlayerJoined, PlayerLeft;
            public readonly List<KeyValuePair<byte, object>> Received = new List<KeyValuePair<byte, object>>();

            public Peer(string name) { Name = name; }

            void Enter(Room room)
            {
                Player = new PhotonPlayer { ID = ++lastPlayerId, NickName = Name, IsMasterClient = room.players.Count == 0 };
                foreach (var other in room.players) other.PlayerJoined?.Invoke(Player);
                room.players.Add(this);
                Room = room;
            }

            public bool CreateRoom(string name, RoomOptions options)
            {
                if (Room != null) return false;
                name = name ?? Guid.NewGuid().ToString("N");
                if (rooms.Any(r => r.Name == name)) return false;
                var room = new Room
                {
                    Name = name, MaxPlayers = options?.MaxPlayers ?? 0, IsOpen = options?.IsOpen ?? true, IsVisible = options?.IsVisible ?? true,
                    CustomProperties = options?.CustomRoomProperties ?? new Hashtable(),
                };
                rooms.Add(room);
                Enter(room);
                return true;
            }

            /// <summary>Null when joined, else Photon's error code and message.</summary>
            public object[] JoinRoom(string name)
            {
                if (Room != null) return new object[] { (short)-2, "Already in a room" };
                var room = rooms.FirstOrDefault(r => r.Name == name);
                if (room == null) return new object[] { (short)32758, "Game does not exist" };
                if (!room.IsOpen || (room.MaxPlayers > 0 && room.PlayerCount >= room.MaxPlayers)) return new object[] { (short)32765, "Game full" };
                Enter(room);
                return null;
            }

            /// <summary>Joins an open, visible room that is not full and has those properties.</summary>
            public bool JoinRandomRoom(Hashtable expected, byte maxPlayers)
            {
                if (Room != null) return false;
                var room = rooms.FirstOrDefault(r => r.IsOpen && r.IsVisible && (r.MaxPlayers == 0 || r.PlayerCount < r.MaxPlayers)
                    && (maxPlayers == 0 || r.MaxPlayers == maxPlayers)
                    && (expected == null || expected.All(e => r.CustomProperties.TryGetValue(e.Key, out var v) && Equals(v, e.Value))));
                if (room == null) return false;
                Enter(room);
                return true;
            }

            public void RaiseEvent(byte code, object content)
            {
                if (Room == null) return;
                foreach (var other in Room.players.Where(p => p != this))
                {
                    other.Received.Add(new KeyValuePair<byte, object>(code, content));
                    other.Events?.Invoke(code, content, Player.ID);
                }
            }

            public void Leave()
            {
                if (Room == null) return;
                var room = Room;
                room.players.Remove(this);
                Room = null;
                if (room.players.Count == 0) rooms.Remove(room);
                else
                {
                    room.players[0].Player.IsMasterClient = true;
                    foreach (var other in room.players) other.PlayerLeft?.Invoke(Player);
                }
            }
        }
    }
}
