using System;
using Revolve.ModelData.Abstract;
using SQLiteTool;

namespace Revolve.ModelData
{
    /// <summary>
    /// マスターテーブルのイベントミッションの情報.
    /// </summary>
    public class MasterEventMissionModelData : MasterMissionModelDataAbstract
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
        /// 開始時間.
        /// </summary>
        [SQLColumnName("start_at")]
        public DateTime? StartAt;

        /// <summary>
        /// 終了時間.
        /// </summary>
        [SQLColumnName("end_at")]
        public DateTime? EndAt;
    }
}
