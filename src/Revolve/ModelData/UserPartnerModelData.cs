using Newtonsoft.Json;
using Revolve.ModelData.Abstract;

namespace Revolve.ModelData
{
    /// <summary>
    /// ユーザーの相方のデータ.
    /// </summary>
    [JsonObject("partner")]
    public class UserPartnerModelData : ModelDataAbstract
    {
        /// <summary>
        /// 相方ID.
        /// </summary>
        [JsonProperty("partner_id")]
        public string PartnerId;

        /// <summary>
        /// 衣装ID.
        /// </summary>
        [JsonProperty("costume_id")]
        public string CostumeId;

        /// <summary>
        /// メダル数.
        /// </summary>
        [JsonProperty("medal")]
        public int Medal;
    }
}
