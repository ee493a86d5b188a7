using Newtonsoft.Json;
using Revolve.ModelData.Abstract;

namespace Revolve.ModelData
{
    /// <summary>
    /// ユーザーカードのデータ.
    /// </summary>
    [JsonObject("card")]
    public class UserCardModelData : ModelDataAbstract
    {
        /// <summary>
        /// カードid.
        /// </summary>
        [JsonProperty("card_master_id")]
        public string CardId;

        /// <summary>
        /// 所持数.
        /// </summary>
        [JsonProperty("num")]
        public int Num;
    }
}
