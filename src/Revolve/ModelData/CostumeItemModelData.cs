using Revolve.ModelData.Abstract;
using SQLiteTool;

namespace Revolve.ModelData
{
    /// <summary>
    /// コスチュームアイテムテーブルのデータ.
    /// </summary>
    public class CostumeItemModelData : ModelDataAbstract
    {
        /// <summary>
        /// コスチュームItemID.
        /// </summary>
        [SQLColumnName("item_id")]
        public string ItemId;

        /// <summary>
        /// 対象とする相方.
        /// </summary>
        [SQLColumnName("target")]
        public string Target;

        /// <summary>
        /// 名前.
        /// </summary>
        [SQLColumnName("name")]
        public string Name;

        /// <summary>
        /// 相方画像ID.
        /// </summary>
        [SQLColumnName("partner_image_id")]
        public string PartnerImageId;
    }
}
