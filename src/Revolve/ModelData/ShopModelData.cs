using Revolve.ModelData.Abstract;
using SQLiteTool;

namespace Revolve.ModelData
{
    /// <summary>
    /// 購入装置情報のデータ.
    /// </summary>
    public class ShopModelData : ModelDataAbstract
    {
        /// <summary>
        /// 識別ID.
        /// </summary>
        [SQLColumnName("purchase_id")]
        public string purchaseId;

        /// <summary>
        /// 名前.
        /// </summary>
        [SQLColumnName("name")]
        public string name;

        /// <summary>
        /// 購入料金.
        /// </summary>
        [SQLColumnName("price")]
        public int price;

        /// <summary>
        /// ジェムの課金報酬.
        /// </summary>
        [SQLColumnName("gem_payment")]
        public int StonePayment;

        /// <summary>
        /// ジェムの無償報酬.
        /// </summary>
        [SQLColumnName("gem_free")]
        public int StoneFree;
    }
}
