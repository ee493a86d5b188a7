using Revolve.ModelData.Abstract;
using SQLiteTool;

namespace Revolve.ModelData
{
    /// <summary>
    /// マスター掛け合わせフラグの情報.
    /// </summary>
    internal class MasterExceptionMissionModelData : ModelDataAbstract
    {
        /// <summary>
        /// ミッションID.
        /// </summary>
        [SQLColumnName("mission_id")]
        public string MissionId;

        /// <summary>
        /// 判定条件.
        /// </summary>
        [SQLColumnName("flag_name")]
        public string FlagName;
    }
}
