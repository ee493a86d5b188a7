using Newtonsoft.Json;
using SQLiteTool;

namespace Revolve.ModelData.Abstract
{
    /// <summary>
    /// スケジュールテーブルのデータの抽象クラス.
    /// スケジュールを持つテーブルの基底クラスで使用する.
    /// </summary>
    public abstract class ScheduleModelDataAbstract : ModelDataAbstract
    {
        /// <summary>
        /// 開始日時.
        /// </summary>
        [SQLColumnName("start_at")]
        [JsonProperty("start_at")]
        public string StartAt;

        /// <summary>
        /// 終了日時.
        /// </summary>
        [SQLColumnName("end_at")]
        [JsonProperty("end_at")]
        public string EndAt;
    }
}
