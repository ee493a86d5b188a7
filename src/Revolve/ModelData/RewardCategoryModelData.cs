using Revolve.ModelData.Abstract;
using SQLiteTool;

namespace Revolve.ModelData
{
    /// <summary>
    /// 報酬メニューカテゴリのデータ.
    /// </summary>
    public class RewardCategoryModelData : ModelDataAbstract
    {
        /// <summary>
        /// ID.
        /// </summary>
        [SQLColumnName("id")]
        public int Id;

        /// <summary>
        /// カテゴリ名.
        /// </summary>
        [SQLColumnName("name")]
        public string Name;

        /// <summary>
        /// 表示名.
        /// </summary>
        [SQLColumnName("disp_name")]
        public string DisplayName;
    }
}
