using Revolve.ModelData.Abstract;
using SQLiteTool;

namespace Revolve.ModelData
{
    /// <summary>
    /// マスターのテーブルのデータ.
    /// </summary>
    public class MasterGoldTypeModelData : ModelDataAbstract
    {
        /// <summary>
        /// ID.
        /// </summary>
        [SQLColumnName("id")]
        public int Id;
        
        /// <summary>
        /// 名前.
        /// </summary>
        [SQLColumnName("name")]
        public string Name;
        
        /// <summary>
        /// 量.
        /// </summary>
        [SQLColumnName("amount")]
        public int Amount;
        
        /// <summary>
        /// 画像のパス.
        /// </summary>
        [SQLColumnName("image_path")]
        public string ImagePath;
        
        /// <summary>
        /// 説明.
        /// </summary>
        [SQLColumnName("description")]
        public string Description;
    }
}
