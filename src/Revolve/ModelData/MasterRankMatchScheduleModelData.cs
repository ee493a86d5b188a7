using Revolve.ModelData.Abstract;
using SQLiteTool;

namespace Revolve.ModelData
{
    /// <summary>
    /// マスタースケジュールのランクマッチデータ.
    /// </summary>
    public class MasterRankMatchScheduleModelData : ScheduleModelDataAbstract
    {
        /// <summary>
        /// 対戦カードID.
        /// </summary>
        [SQLColumnName("rank_match_id")]
        public string RankMatchId;

        /// <summary>
        /// 表示簡易情報.
        /// </summary>
        [SQLColumnName("open_index")]
        public int OpenIndex;

        /// <summary>
        /// ランクグループ.
        /// </summary>
        [SQLColumnName("battle_rank_group_id")]
        public int BattleRankGroupId;

        /// <summary>
        /// 報酬グループID.
        /// </summary>
        [SQLColumnName("reward_group_id")]
        public int RewardGroupId;
    }
}
