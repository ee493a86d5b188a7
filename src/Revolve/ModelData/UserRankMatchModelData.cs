using System.Collections.Generic;
using Newtonsoft.Json;
using Revolve.ModelData.Abstract;

namespace Revolve.ModelData
{
    /// <summary>
    /// ユーザーのランクマッチの成績.
    /// </summary>
    [JsonObject("rank_match")]
    public class UserRankMatchModelData : ModelDataAbstract
    {
        /// <summary>
        /// ランクマッチID.
        /// </summary>
        [JsonProperty("rank_match_id")]
        public string RankMatchId;

        /// <summary>
        /// ランクポイント.
        /// </summary>
        [JsonProperty("point")]
        public int Point;

        /// <summary>
        /// 累計で獲得したランクポイント.
        /// </summary>
        [JsonProperty("gain_point")]
        public int GainPoint;

        /// <summary>
        /// 受取済みの報酬ID.
        /// </summary>
        [JsonProperty("receive_reward_ids")]
        public List<string> ReceiveRewardIds = new List<string>();
    }
}
