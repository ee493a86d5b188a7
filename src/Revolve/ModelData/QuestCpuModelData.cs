using Revolve.ModelData.Abstract;
using SQLiteTool;

namespace Revolve.ModelData
{
    /// <summary>
    /// クエストの敵CPUデータのデータ.
    /// </summary>
    public class QuestCpuModelData : ModelDataAbstract
    {
        /// <summary>
        /// CPU　のID.
        /// </summary>
        [SQLColumnName("cpu_id")]
        public string CpuId;

        /// <summary>
        /// CPUの名前.
        /// </summary>
        [SQLColumnName("name")]
        public string Name;

        /// <summary>
        /// CPUのイメージアセットのID.
        /// </summary>
        [SQLColumnName("image")]
        public string Image;

        /// <summary>
        /// CPUのボイスのID.
        /// </summary>
        [SQLColumnName("voice")]
        public string Voice;
    }
}
