using Revolve.ModelData.Abstract;
using SQLiteTool;

namespace Revolve.ModelData
{
    /// <summary>
    /// マスターディスプレイカテゴリテーブルのデータ.
    /// </summary>
    public class MasterDisplayCategoryModelData : ModelDataAbstract
    {
        /// <summary>
        /// カテゴリ名.
        /// </summary>
        [SQLColumnName("category_name")]
        public string CategoryName;

        /// <summary>
        /// カテゴリID.
        /// </summary>
        [SQLColumnName("category_id")]
        public string CategoryId;

        /// <summary>
        /// 表示名.
        /// </summary>
        [SQLColumnName("display_name")]
        public string DisplayName;
    }
}
