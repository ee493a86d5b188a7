/*
 * Account creation or takeover response: the inherited Success flag plus the pass code, player ID
 * and session, mapped from snake_case JSON keys.
 */
using Newtonsoft.Json;
using Revolve.ModelData;

namespace Revolve.ApiResponseData
{
	/// <summary>
	/// アカウント作成・引継ぎの応答
	/// </summary>
	public class AccountCreateResponse : SuccessResponse
	{
		[JsonProperty("pass_code")]
		public string PassCode;

		[JsonProperty("player_id")]
		public string PlayerId;

		[JsonProperty("session")]
		public SessionModelData Session;
	}
}
