using Newtonsoft.Json;
using Revolve.ModelData.Abstract;

namespace Revolve.ModelData
{
    /// <summary>
    ///    デッキのデータ.
    /// </summary>
    [JsonObject("deck")]
    public class DeckModelData : ModelDataAbstract
    {
        /// <summary>
        /// デッキID.
        /// </summary>
        [JsonProperty("id")]
        public int DeckId;

        /// <summary>
        /// 全カードのID.
        /// </summary>
        [JsonProperty("cards")]
        public string CardIds;

        /// <summary>
        /// 名前.
        /// </summary>
        [JsonProperty("deck_name")]
        public string Name;

        /// <summary>
        /// リーダーのカードID.
        /// </summary>
        [JsonProperty("leader_card_id")]
        public string LeaderCardId;
    }
}
