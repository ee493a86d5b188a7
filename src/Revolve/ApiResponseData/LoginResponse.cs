using Newtonsoft.Json;
using Revolve.ModelData;

namespace Revolve.ApiResponseData
{
	/// <summary>
	/// ログインの応答
	/// </summary>
	public class LoginResponse : SuccessResponse
	{
		[JsonProperty("player_id")]
		public string PlayerId;

		[JsonProperty("session")]
		public SessionModelData Session;
	}
}
