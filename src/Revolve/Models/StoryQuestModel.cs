/*
 * Finds the story_quest row with a given quest ID, giving the first match or null.
 */
using Revolve.ModelData;
using Revolve.Models.Abstract;

namespace Revolve.Models
{
	/// <summary>
	/// メインクエスト
	/// </summary>
	public class StoryQuestModel : QuestModelAbstract<StoryQuestModelData>
	{
		/// <summary>
		/// クエストIDのクエスト. 無ければnull
		/// </summary>
		public static StoryQuestModel GetQuest(string questId)
		{
			return ModelsUtility.SelectOne<StoryQuestModel, StoryQuestModelData>("story_quest", "quest_id", questId);
		}
	}
}
