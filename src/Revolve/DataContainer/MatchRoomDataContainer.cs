/*
 * Stores a room id, node id and match mode on a singleton MonoBehaviour, each read through its
 * getter and written only through its Set method, which assigns the value without any check.
 */
using System;
using Revolve.Network;
using Revolve.Network.Photon;
using Revolve.Network.Photon.Result.MatchingFlow;
using Revolve.Network.Photon.ResultCode.MatchingFlow;
using Revolve.Scene;
using Revolve.Utility.MonoBehaviour;

namespace Revolve.DataContainer
{
    /// <summary>
    /// Obsolete makes every use compile with a warning, but the class still works.
    /// </summary>
    [Obsolete]
    public class MatchRoomDataContainer : SingletonMonoBehaviour<MatchRoomDataContainer>
    {
        public string RoomId
        {
            get { return roomId; }
        }

        public string NodeId
        {
            get { return nodeId; }
        }

        public MatchRoom.MatchRoomMode MatchMode
        {
            get { return matchMode; }
        }

        public void SetRoomId(string roomId)
        {
            this.roomId = roomId;
        }

        public void SetNodeId(string nodeId)
        {
            this.nodeId = nodeId;
        }

        public void SetMatchMode(MatchRoom.MatchRoomMode mode)
        {
            matchMode = mode;
        }

        /// <summary>
        /// Holds the enum's default value until SetMatchMode is called.
        /// </summary>
        MatchRoom.MatchRoomMode matchMode;
        /// <summary>
        /// Both ids read as the text "Obsolete" until a Set call replaces them, and a setter stores
        /// null as given.
        /// </summary>
        string roomId = "Obsolete";
        string nodeId = "Obsolete";
    }
}
