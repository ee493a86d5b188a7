using Revolve.ModelData.Abstract;

namespace Revolve.ModelData
{
    /// <summary>
    /// デイリークエスト情報.
    /// </summary>
    public class MasterDailyQuestModelData : QuestModelDataAbstract
    {
    }
}
