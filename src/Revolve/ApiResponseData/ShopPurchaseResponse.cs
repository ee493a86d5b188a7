/*
 * Purchase response: the Success flag plus the free and paid stone counts, read from the gem_free
 * and gem_payment keys.
 */
using Newtonsoft.Json;

namespace Revolve.ApiResponseData
{
	/// <summary>
	/// 課金の応答。購入後の石の数
	/// </summary>
	public class ShopPurchaseResponse : SuccessResponse
	{
		[JsonProperty("gem_free")]
		public int StoneFree;

		[JsonProperty("gem_payment")]
		public int StonePayment;
	}
}
