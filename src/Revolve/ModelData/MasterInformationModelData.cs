using Newtonsoft.Json;
using Revolve.ModelData.Abstract;

namespace Revolve.ModelData
{
    /// <summary>
    /// お知らせのデータ.
    /// </summary>
    [JsonObject("information_data")]
    public class MasterInformationModelData : ScheduleModelDataAbstract
    {
        /// <summary>
        /// 重要度高お知らせカテゴリ.
        /// </summary>
        public const int InformationCategoryImportant = 1;

        /// <summary>
        /// メンテナンス時間のお知らせカテゴリ.
        /// </summary>
        public const int InformationCategoryMaintenance = 2;

        /// <summary>
        /// アップデート情報のカテゴリ.
        /// </summary>
        public const int InformationCategoryUpdate = 3;

        /// <summary>
        /// イベント情報のカテゴリ.
        /// </summary>
        public const int InformationCategoryEvent = 4;

        /// <summary>
        /// その他情報のカテゴリ.
        /// </summary>
        public const int InformationCategoryOther = 5;

        /// <summary>
        /// お知らせID.
        /// </summary>
        [JsonProperty("information_id")]
        public string InformationId;

        /// <summary>
        /// タイトル.
        /// </summary>
        [JsonProperty("title")]
        public string Title;

        /// <summary>
        /// 画像ファイル名.
        /// </summary>
        [JsonProperty("title_img")]
        public string ImagePath;

        /// <summary>
        /// 本文.
        /// </summary>
        [JsonProperty("description")]
        public string Description;

        /// <summary>
        /// 表示順番.
        /// </summary>
        [JsonProperty("num")]
        public int Num;

        /// <summary>
        /// お知らせカテゴリー.
        /// </summary>
        [JsonProperty("category")]
        public int Category;

        /// <summary>
        /// 作成日.
        /// </summary>
        [JsonProperty("created_at")]
        public string CreatedAt;

        /// <summary>
        /// 更新日.
        /// </summary>
        [JsonProperty("update_at")]
        public string UpdatedAt;
    }
}
