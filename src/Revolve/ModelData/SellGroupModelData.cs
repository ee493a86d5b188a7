using Revolve.ModelData.Abstract;
using SQLiteTool;

namespace Revolve.ModelData
{
    /// <summary>
    /// 売却グループのデータ.
    /// </summary>
    public class SellGroupModelData : ModelDataAbstract
    {
        /// <summary>
        /// SellGroup.
        /// </summary>
        [SQLColumnName("sell_group")]
        public string SellGroup;
        
        /// <summary>
        /// レア度.
        /// </summary>
        [SQLColumnName("rarity")]
        public int Rarity;
        
        /// <summary>
        /// 名前.
        /// </summary>
        [SQLColumnName("name")]
        public string Name;

        /// <summary>
        /// 売却ゴールド.
        /// </summary>
        [SQLColumnName("price")]
        public int Price;

        /// <summary>
        /// 変換時発生エーテル.
        /// </summary>
        [SQLColumnName("ether")]
        public int ToCraftPoint;

        /// <summary>
        /// エーテル消費数.
        /// </summary>
        [SQLColumnName("craft")]
        public int NeedCraftPoint;
    }
}
