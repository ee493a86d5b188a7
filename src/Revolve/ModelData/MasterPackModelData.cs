using Revolve.ModelData.Abstract;
using SQLiteTool;

namespace Revolve.ModelData
{
    /// <summary>
    /// マスターのパック.
    /// </summary>
    public class MasterPackModelData : ModelDataAbstract
    {
        /// <summary>
        /// パックID.
        /// </summary>
        [SQLColumnName("pack_id")]
        public string PackId;

        /// <summary>
        /// 名称.
        /// </summary>
        [SQLColumnName("name")]
        public string Name;

        /// <summary>
        /// 価格.
        /// </summary>
        [SQLColumnName("price")]
        public int Price;

        /// <summary>
        /// ハーフの価格.
        /// </summary>
        [SQLColumnName("half_price")]
        public int HalfPrice;

        /// <summary>
        /// ボックスの価格.
        /// </summary>
        [SQLColumnName("box_price")]
        public int BoxPrice;

        /// <summary>
        /// ボックスのパックの入る数.
        /// </summary>
        [SQLColumnName("amount")]
        public string Amount;

        /// <summary>
        /// 画像.
        /// </summary>
        [SQLColumnName("image")]
        public string image;

        /// <summary>
        /// 詳細画面URL.
        /// </summary>
        [SQLColumnName("url_detail")]
        public string urlDetail;

        /// <summary>
        /// 割引.
        /// </summary>
        [SQLColumnName("flag")]
        public int DiscountFlag;

        /// <summary>
        /// 説明.
        /// </summary>
        [SQLColumnName("description")]
        public string Description;
    }
}
