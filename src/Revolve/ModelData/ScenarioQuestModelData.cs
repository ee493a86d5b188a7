using Revolve.ModelData.Abstract;
using SQLiteTool;

namespace Revolve.ModelData
{
    /// <summary>
    /// シナリオクエスト情報.
    /// </summary>
    public class ScenarioQuestModelData : QuestModelDataAbstract
    {
        /// <summary>
        /// 相方ID.
        /// </summary>
        [SQLColumnName("partner_id")]
        public string PartnerId;
    }
}
