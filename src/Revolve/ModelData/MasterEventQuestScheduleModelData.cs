using Revolve.ModelData.Abstract;
using SQLiteTool;

namespace Revolve.ModelData
{
    /// <summary>
    /// イベントスケジュール情報.
    /// </summary>
    public class MasterEventQuestScheduleModelData : ScheduleRepeatModelDataAbstract
    {
        /// <summary>
        /// クエストID.
        /// </summary>
        [SQLColumnName("quest_id")]
        public string QuestId;

        /// <summary>
        /// バナー画像.
        /// </summary>
        [SQLColumnName("banner_img")]
        public string BannerImage;
    }
}
