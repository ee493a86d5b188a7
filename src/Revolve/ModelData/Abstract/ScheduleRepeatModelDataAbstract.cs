using Newtonsoft.Json;
using SQLiteTool;

namespace Revolve.ModelData.Abstract
{
    /// <summary>
    /// マスタースケジュールを繰り返し利用するテーブルの抽象クラス.
    /// </summary>
    public abstract class ScheduleRepeatModelDataAbstract : ScheduleModelDataAbstract
    {
        /// <summary>
        /// 開放時間.
        /// </summary>
        [SQLColumnName("open_hour")]
        [JsonProperty("open_hour")]
        public string OpenHour;

        /// <summary>
        /// CT.CTがあるなしで使い分けるのはAPIが分けられないため一つのキーに.
        /// </summary>
        [SQLColumnName("cool_time")]
        [JsonProperty("cool_time")]
        public string CoolTime;

    }
}
