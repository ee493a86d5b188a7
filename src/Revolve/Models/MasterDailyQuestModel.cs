/*
 * Finds the daily_quest row with a given quest ID; its common quest data comes from the shared
 * quest base.
 */
using Revolve.ModelData;
using Revolve.Models.Abstract;

namespace Revolve.Models
{
	/// <summary>
	/// デイリークエスト
	/// </summary>
	public class MasterDailyQuestModel : QuestModelAbstract<MasterDailyQuestModelData>
	{
		/// <summary>
		/// クエストIDのクエスト. 無ければnull
		/// </summary>
		public static MasterDailyQuestModel GetQuest(string questId)
		{
			return ModelsUtility.SelectOne<MasterDailyQuestModel, MasterDailyQuestModelData>("daily_quest", "quest_id", questId);
		}
	}
}
