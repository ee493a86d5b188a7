/*
 * Pack purchase response: the drawn card IDs plus the free and paid stone counts after buying.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Revolve.ApiResponseData
{
	/// <summary>
	/// パック購入の応答。引いたカードと購入後の石の数
	/// </summary>
	public class PackBuyResponse : SuccessResponse
	{
		[JsonProperty("cards")]
		public List<string> Cards;

		/// <summary>
		/// The JSON gem keys map to the Stone fields.
		/// </summary>
		[JsonProperty("gem_free")]
		public int StoneFree;

		[JsonProperty("gem_payment")]
		public int StonePayment;
	}
}
