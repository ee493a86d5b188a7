using Newtonsoft.Json;
using Revolve.ModelData.Abstract;

namespace Revolve.ModelData
{
    /// <summary>
    /// プロフィールのデータ.
    /// </summary>
    [JsonObject("profile")]
    public class ProfileModelData : ModelDataAbstract
    {
        /// <summary>
        /// フォローの状態.
        /// </summary>
        public enum eFollowState
        {
            /// <summary>
            /// ProfileModelData.State is a plain int read from the server's "state" field. Code
            /// must cast it to this enum to compare. The numbers here must therefore stay as they
            /// are. Renumbering or reordering them silently changes which follow state a reply maps
            /// to.
            /// </summary>
            eNone = 0,
            eFollow = 1,
            /// <summary>
            /// Mutual follow, distinct from one-way eFollow and eFollower.
            /// </summary>
            eEachFollow = 2,
            eFollower = 3
        }

        /// <summary>
        /// プレイヤーID.
        /// </summary>
        [JsonProperty("player_id")]
        public string PlayerId;

        /// <summary>
        /// プレイヤー名.
        /// </summary>
        [JsonProperty("name")]
        public string Name;

        /// <summary>
        /// 称号ID.
        /// </summary>
        [JsonProperty("title_id")]
        public string TitleId;

        /// <summary>
        /// メインカードのID.
        /// </summary>
        [JsonProperty("main_card_id")]
        public string MainCardId;

        /// <summary>
        /// 相方ID.
        /// </summary>
        [JsonProperty("partner_id")]
        public string PartnerId;

        /// <summary>
        /// コスチュームID.
        /// </summary>
        [JsonProperty("costume_id")]
        public string CostumeId;

        /// <summary>
        /// ランク.
        /// </summary>
        [JsonProperty("rank")]
        public int Rank;

        /// <summary>
        /// 最終ログイン日時.
        /// </summary>
        [JsonProperty("login_at")]
        public string LoginAt;

        /// <summary>
        /// フォローの状態.
        /// </summary>
        [JsonProperty("state")]
        public int State;

        /// <summary>
        /// ランク戦でのランク.
        /// </summary>
        [JsonProperty("rank_match_rank")]
        public int BattleRank;
    }
}
