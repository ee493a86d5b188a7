using Revolve.ModelData.Abstract;
using SQLiteTool;

namespace Revolve.ModelData
{
    /// <summary>
    /// マスターテーブルのアチーブメントの情報.
    /// </summary>
    public class MasterAchieveMissionModelData : MasterMissionModelDataAbstract
    {
        /// <summary>
        /// 並び順.
        /// </summary>
        [SQLColumnName("priority")]
        public int Priority;

        /// <summary>
        /// 開放条件.
        /// </summary>
        [SQLColumnName("open_mission")]
        public string OpenMission;

        /// <summary>
        /// 強制順.
        /// </summary>
        [SQLColumnName("forced_order")]
        public int ForcedOrder;
    }
}
