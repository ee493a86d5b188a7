using Newtonsoft.Json;
using Revolve.ModelData.Abstract;

namespace Revolve.ModelData
{
    /// <summary>
    /// ユーザーのデータ.
    /// </summary>
    [JsonObject("user")]
    public class UserModelData : ModelDataAbstract
    {
        /// <summary>
        /// ユーザーID.
        /// </summary>
        [JsonProperty("uid")]
        public int Uid;

        /// <summary>
        /// プレイヤーID.
        /// </summary>
        [JsonProperty("player_id")]
        public string PlayerId;

        /// <summary>
        /// 名前.
        /// </summary>
        [JsonProperty("name")]
        public string Name;

        /// <summary>
        /// ランク.
        /// </summary>
        [JsonProperty("rank")]
        public int Rank;

        /// <summary>
        /// 経験値.
        /// </summary>
        [JsonProperty("exp")]
        public int Exp;

        /// <summary>
        /// 相方ID.
        /// </summary>
        [JsonProperty("partner_id")]
        public string PartnerId;

        /// <summary>
        /// 所持ゴールド.
        /// </summary>
        [JsonProperty("gold")]
        public int Gold;

        /// <summary>
        /// クラフトポイント.
        /// </summary>
        [JsonProperty("ether")]
        public int CraftPoint;

        /// <summary>
        /// 無償ジェム.
        /// </summary>
        [JsonProperty("gem_free")]
        public int StoneFree;

        /// <summary>
        /// 有償ジェム.
        /// </summary>
        [JsonProperty("gem_payment")]
        public int StonePayment;

        /// <summary>
        /// フォロー数.
        /// </summary>
        [JsonProperty("follow_count")]
        public int FollowCount;

        /// <summary>
        /// フォロー数上限.
        /// </summary>
        [JsonProperty("max_follow_num")]
        public int MaxFollowNum;
    }
}
