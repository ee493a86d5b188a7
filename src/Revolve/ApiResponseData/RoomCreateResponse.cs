/*
 * Room creation response: the Success flag plus the room ID to share with the opponent.
 */
using Newtonsoft.Json;

namespace Revolve.ApiResponseData
{
	/// <summary>
	/// ルームマッチの部屋を作った応答。相手に伝えるルームID
	/// </summary>
	public class RoomCreateResponse : SuccessResponse
	{
		[JsonProperty("room_id")]
		public string RoomId;
	}
}
