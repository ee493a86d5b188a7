using Revolve.ModelData.Abstract;
using SQLiteTool;

namespace Revolve.ModelData
{
    /// <summary>
    /// 汎用マスターの情報.
    /// </summary>
    internal class MasterDefineModelData : ModelDataAbstract
    {
        /// <summary>
        /// ID.
        /// </summary>
        [SQLColumnName("id")]
        public int DefineId;

        /// <summary>
        /// 情報.
        /// </summary>
        [SQLColumnName("data")]
        public string DefineData;
    }
}
