// The game server stand-in's photon/ routes: the rooms of the Photon stand-in (stubs/Photon), held here so that
// every copy of the program on this machine meets in them. Each client names itself with a key of its own; the
// server keeps its player, its room and the messages waiting for it (players coming and going, events raised by
// the others), which the client fetches with photon/poll.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class Server
    {
        class PhotonRoom
        {
            public string Name;
            public int MaxPlayers;
            public bool IsOpen, IsVisible;
            public JObject Properties;
            public readonly List<PhotonClient> Players = new List<PhotonClient>();
        }

        class PhotonClient
        {
            public int Id;
            public string Name;
            public PhotonRoom Room;
            public readonly List<JObject> Inbox = new List<JObject>();
        }

        readonly List<PhotonRoom> photonRooms = new List<PhotonRoom>();
        readonly Dictionary<string, PhotonClient> photonClients = new Dictionary<string, PhotonClient>();
        int lastPhotonPlayerId;

        static JObject PhotonPlayer(PhotonClient c) { return new JObject { ["id"] = c.Id, ["name"] = c.Name, ["master"] = c.Room != null && c.Room.Players[0] == c }; }

        static JObject PhotonRoomState(PhotonRoom r)
        {
            return r == null ? null : new JObject
            {
                ["name"] = r.Name, ["max"] = r.MaxPlayers, ["open"] = r.IsOpen, ["visible"] = r.IsVisible, ["props"] = r.Properties,
                ["players"] = new JArray(r.Players.Select(PhotonPlayer)),
            };
        }

        static JObject PhotonFailure(short code, string message) { return new JObject { ["code"] = code, ["message"] = message }; }

        object Photon(string route, Dictionary<string, string> form)
        {
            string Arg(string key) { return form.TryGetValue(key, out var v) ? v : ""; }
            if (route == "rooms") return new JArray(photonRooms.Select(PhotonRoomState));
            if (!photonClients.TryGetValue(Arg("client"), out var client)) photonClients[Arg("client")] = client = new PhotonClient();
            client.Name = Arg("name");
            JObject failure = null;
            switch (route)
            {
                case "create":
                    var name = Arg("room") == "" ? Guid.NewGuid().ToString("N") : Arg("room");
                    if (client.Room != null) failure = PhotonFailure(-2, "Already in a room");
                    else if (photonRooms.Any(r => r.Name == name)) failure = PhotonFailure(32766, "A game with the specified id already exist.");
                    else
                    {
                        var room = new PhotonRoom
                        {
                            Name = name, MaxPlayers = int.Parse(Arg("max")), IsOpen = Arg("open") == "True", IsVisible = Arg("visible") == "True",
                            Properties = Arg("props") == "" ? new JObject() : JObject.Parse(Arg("props")),
                        };
                        photonRooms.Add(room);
                        PhotonEnter(client, room);
                    }
                    break;
                case "join":
                    var named = photonRooms.FirstOrDefault(r => r.Name == Arg("room"));
                    if (client.Room != null) failure = PhotonFailure(-2, "Already in a room");
                    else if (named == null) failure = PhotonFailure(32758, "Game does not exist");
                    else if (!named.IsOpen || (named.MaxPlayers > 0 && named.Players.Count >= named.MaxPlayers)) failure = PhotonFailure(32765, "Game full");
                    else PhotonEnter(client, named);
                    break;
                case "join_random":
                    // an open, visible room, not full, with every property asked for
                    var expected = Arg("props") == "" ? new JObject() : JObject.Parse(Arg("props"));
                    int max = int.Parse(Arg("max"));
                    var found = photonRooms.FirstOrDefault(r => r.IsOpen && r.IsVisible && (r.MaxPlayers == 0 || r.Players.Count < r.MaxPlayers)
                        && (max == 0 || r.MaxPlayers == max) && expected.Properties().All(p => JToken.DeepEquals(r.Properties[p.Name], p.Value)));
                    if (client.Room != null || found == null) failure = PhotonFailure(32760, "No match found");
                    else PhotonEnter(client, found);
                    break;
                case "leave":
                    PhotonLeave(client);
                    break;
                case "open":
                    if (client.Room != null) client.Room.IsOpen = Arg("open") == "True";
                    break;
                case "raise":
                    if (client.Room != null)
                    {
                        var e = new JObject { ["event"] = int.Parse(Arg("code")), ["content"] = JToken.Parse(Arg("content")), ["sender"] = client.Id };
                        foreach (var other in client.Room.Players.Where(p => p != client)) other.Inbox.Add(e);
                    }
                    break;
                case "poll":
                    var messages = new JArray(client.Inbox);
                    client.Inbox.Clear();
                    return new JObject { ["room"] = PhotonRoomState(client.Room), ["player"] = PhotonPlayer(client), ["messages"] = messages };
                default:
                    return new { error = "no route photon/" + route };
            }
            return new JObject { ["failure"] = failure, ["room"] = PhotonRoomState(client.Room), ["player"] = PhotonPlayer(client) };
        }

        void PhotonEnter(PhotonClient client, PhotonRoom room)
        {
            // Player ids here come from one counter shared by every room and change on each entry.
            // Photon numbers actors within each room, starting from 1.
            client.Id = ++lastPhotonPlayerId;
            client.Inbox.Clear();
            foreach (var other in room.Players) other.Inbox.Add(new JObject { ["joined"] = PhotonPlayer(client) });
            room.Players.Add(client);
            client.Room = room;
        }

        /// <summary>Leaves the room: an empty room is gone; the others hear of it (the first of them is the master now).</summary>
        void PhotonLeave(PhotonClient client)
        {
            var room = client.Room;
            if (room == null) return;
            var left = PhotonPlayer(client);
            room.Players.Remove(client);
            client.Room = null;
            client.Inbox.Clear();
            if (room.Players.Count == 0) photonRooms.Remove(room);
            foreach (var other in room.Players) other.Inbox.Add(new JObject { ["left"] = left });
        }
    }
}
