using Revolve.ModelData.Abstract;
using SQLiteTool;

namespace Revolve.ModelData
{
    /// <summary>
    /// マスタースケジュールのパック販売データ.
    /// </summary>
    public class MasterPackScheduleModelData : ScheduleModelDataAbstract
    {
        /// <summary>
        /// 名称.
        /// </summary>
        [SQLColumnName("name")]
        public string Name;

        /// <summary>
        /// パックID.
        /// </summary>
        [SQLColumnName("pack_id")]
        public string PackId;
    }
}
