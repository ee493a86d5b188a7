using Newtonsoft.Json;
using Revolve.ModelData.Abstract;

namespace Revolve.ModelData
{
    /// <summary>
    /// ユーザーの交換履歴.
    /// </summary>
    [JsonObject("exchange")]
    public class UserExchangeModelData : ModelDataAbstract
    {
        /// <summary>
        /// 交換の種類.
        /// </summary>
        [JsonProperty("type")]
        public string Type;

        /// <summary>
        /// 交換ID.
        /// </summary>
        [JsonProperty("exchange_id")]
        public string ExchangeId;

        /// <summary>
        /// 交換回数.
        /// </summary>
        [JsonProperty("count")]
        public int Count;
    }
}
