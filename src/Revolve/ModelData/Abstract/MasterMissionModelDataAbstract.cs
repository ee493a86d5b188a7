using SQLiteTool;

namespace Revolve.ModelData.Abstract
{
    /// <summary>
    /// マスターテーブルのミッションの抽象クラス.
    /// </summary>
    public abstract class MasterMissionModelDataAbstract : ModelDataAbstract
    {
        /// <summary>
        /// ミッションID.
        /// </summary>
        [SQLColumnName("mission_id")]
        public string MissionId;

        /// <summary>
        /// 説明.
        /// </summary>
        [SQLColumnName("description")]
        public string Description;

        /// <summary>
        /// 遷移先のウィンドウ.
        /// </summary>
        [SQLColumnName("link_window")]
        public string LinkWindow;

        /// <summary>
        /// 報酬ID.
        /// </summary>
        [SQLColumnName("reward_id")]
        public string RewardId;

        /// <summary>
        /// 報酬数.
        /// </summary>
        [SQLColumnName("reward_amount")]
        public int RewardAmount;
    }
}
