using System;
using Revolve.ModelData.Abstract;
using SQLiteTool;

namespace Revolve.ModelData
{
    /// <summary>
    /// 相方報酬情報.
    /// </summary>
    public class PartnerRewardModelData : ModelDataAbstract
    {
        /// <summary>
        /// 交換ID.
        /// </summary>
        [SQLColumnName("exchange_id")]
        public string ExchangeId;

        /// <summary>
        /// グループID.
        /// </summary>
        [SQLColumnName("group_id")]
        public string GroupId;

        /// <summary>
        /// ラインID.
        /// </summary>
        [SQLColumnName("line_id")]
        public int LineId;

        /// <summary>
        /// プライオリティ.
        /// </summary>
        [SQLColumnName("priority")]
        public int Priority;

        /// <summary>
        /// アイテム名.
        /// </summary>
        [SQLColumnName("item_name")]
        public string ItemName;

        /// <summary>
        /// アイテムタイプ.
        /// </summary>
        [SQLColumnName("item_type")]
        public string ItemType;

        /// <summary>
        /// アイテムID.
        /// </summary>
        [SQLColumnName("item_id")]
        public string ItemId;

        /// <summary>
        /// 個数.
        /// </summary>
        [SQLColumnName("amount")]
        public int Amount;

        /// <summary>
        /// 必要御礼の心.
        /// </summary>
        [SQLColumnName("use_medal")]
        public int UseMedal;

        /// <summary>
        /// 交換上限.
        /// </summary>
        [SQLColumnName("exchange_limit")]
        public int ExchangeLimit;

        /// <summary>
        /// 開始日時.
        /// </summary>
        [SQLColumnName("start_at")]
        public DateTime? StartAt;

        /// <summary>
        /// 終了日時.
        /// </summary>
        [SQLColumnName("end_at")]
        public DateTime? EndAt;
    }
}
