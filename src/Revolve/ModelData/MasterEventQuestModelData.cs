using Revolve.ModelData.Abstract;

namespace Revolve.ModelData
{
    /// <summary>
    /// イベントクエスト情報.
    /// </summary>
    public class MasterEventQuestModelData : QuestModelDataAbstract
    {
    }
}
