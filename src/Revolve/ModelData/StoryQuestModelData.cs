using Revolve.ModelData.Abstract;

namespace Revolve.ModelData
{
    /// <summary>
    /// メインクエスト情報.
    /// </summary>
    public class StoryQuestModelData : QuestModelDataAbstract
    {
    }
}
