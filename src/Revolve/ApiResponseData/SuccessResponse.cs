/*
 * Base response holding only the success flag; several responses inherit it.
 */
using Newtonsoft.Json;

namespace Revolve.ApiResponseData
{
	/// <summary>
	/// 成否だけを返すAPIの応答
	/// </summary>
	public class SuccessResponse
	{
		[JsonProperty("success")]
		public bool Success;
	}
}
