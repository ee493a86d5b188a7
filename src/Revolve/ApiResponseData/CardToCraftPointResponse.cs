/*
 * Response to converting cards into B-metal, carrying only a success flag.
 */
using Newtonsoft.Json;

namespace Revolve.ApiResponseData
{
	/// <summary>
	/// カードのBメタル変換の応答
	/// </summary>
	public class CardToCraftPointResponse
	{
		[JsonProperty("success")]
		public bool Success;
	}
}
