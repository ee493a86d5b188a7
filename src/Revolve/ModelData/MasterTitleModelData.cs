using Revolve.ModelData.Abstract;
using SQLiteTool;

namespace Revolve.ModelData
{
    /// <summary>
    /// マスターの称号のデータ.
    /// </summary>
    public class MasterTitleModelData : ModelDataAbstract
    {
        /// <summary>
        /// 称号ID.
        /// </summary>
        [SQLColumnName("title_id")]
        public string TitleId;

        /// <summary>
        /// 称号.
        /// </summary>
        [SQLColumnName("title")]
        public string Title;
    }
}
