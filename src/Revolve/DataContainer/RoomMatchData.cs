/*
 * Immutable record of the last room match: the room ID and this player's MatchRoomMode, both fixed
 * at construction.
 */
namespace Revolve.DataContainer
{
    /// <summary>
    /// 最後に対戦したルームマッチの部屋と自分の役
    /// </summary>
    public class RoomMatchData
    {
        public string RoomId { get; private set; }
        public MatchRoom.MatchRoomMode MatchMode { get; private set; }

        public RoomMatchData(string roomId, MatchRoom.MatchRoomMode mode)
        {
            RoomId = roomId;
            MatchMode = mode;
        }
    }
}
