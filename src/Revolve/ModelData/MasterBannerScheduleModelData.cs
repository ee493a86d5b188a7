using Revolve.ModelData.Abstract;
using SQLiteTool;

namespace Revolve.ModelData
{
    /// <summary>
    /// マスタースケジュールのバナー表示スケジュールデータ.
    /// </summary>
    public class MasterBannerScheduleModelData : ScheduleRepeatModelDataAbstract
    {
        /// <summary>
        /// バナーの表示画像.
        /// </summary>
        [SQLColumnName("banner_img")]
        public string BannerImage;

        /// <summary>
        /// 表示優先度.
        /// </summary>
        [SQLColumnName("priority")]
        public int Priority;
    }
}
