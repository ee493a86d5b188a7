using Revolve.ModelData.Abstract;
using SQLiteTool;

namespace Revolve.ModelData
{
    /// <summary>
    /// マスターバトルデータPtに関するデータ.
    /// </summary>
    public class MasterBattlePointRewardModelData : ModelDataAbstract
    {
        /// <summary>
        /// データID.
        /// </summary>
        [SQLColumnName("reward_id")]
        public string RewartId;

        /// <summary>
        /// ランクグループID.
        /// </summary>
        [SQLColumnName("group_id")]
        public int GroupId;

        /// <summary>
        /// 必要ポイント.
        /// </summary>
        [SQLColumnName("point")]
        public int Point;

        /// <summary>
        /// 名前.
        /// </summary>
        [SQLColumnName("name")]
        public string RewardName;

        /// <summary>
        /// アイテムID.
        /// </summary>
        [SQLColumnName("item_id")]
        public string ItemId;

        /// <summary>
        /// アイテム数.
        /// </summary>
        [SQLColumnName("item_amount")]
        public int ItemAmount;
    }
}
