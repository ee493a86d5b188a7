using Newtonsoft.Json;
using Revolve.ModelData.Abstract;

namespace Revolve.ModelData
{
    /// <summary>
    /// 報酬のデータ.
    /// </summary>
    [JsonObject("reward_data")]
    public class RewadModelData : ModelDataAbstract
    {
        /// <summary>
        /// アイテムのid.
        /// </summary>
        [JsonProperty("item")]
        public string Id;

        /// <summary>
        /// 報酬の種類.
        /// </summary>
        [JsonProperty("type")]
        public string Type;

        /// <summary>
        /// 報酬の個数.
        /// </summary>
        [JsonProperty("num")]
        public int Num;
    }
}
