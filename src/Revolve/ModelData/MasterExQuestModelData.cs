using Revolve.ModelData.Abstract;

namespace Revolve.ModelData
{
    /// <summary>
    /// エクストラクエスト情報.
    /// </summary>
    public class MasterExQuestModelData : QuestModelDataAbstract
    {
    }
}
