using Revolve.ModelData.Abstract;
using SQLiteTool;

namespace Revolve.ModelData
{
    /// <summary>
    /// マスターTipsのデータ.
    /// </summary>
    public class MasterTipsModelData : ModelDataAbstract
    {
        /// <summary>
        /// ID.
        /// </summary>
        public int Id;

        /// <summary>
        /// タイトル.
        /// </summary>
        [SQLColumnName("title")]
        public string Title;

        /// <summary>
        /// 説明.
        /// </summary>
        [SQLColumnName("description")]
        public string Description;
    }
}
