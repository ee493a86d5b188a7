using Revolve.ModelData.Abstract;
using SQLiteTool;

namespace Revolve.ModelData
{
    /// <summary>
    /// 相方クエスト情報.
    /// </summary>
    public class PartnerQuestModelData : QuestModelDataAbstract
    {
        /// <summary>
        /// グループID.
        /// </summary>
        [SQLColumnName("partner_group")]
        public string PartnerGroup;
    }
}
