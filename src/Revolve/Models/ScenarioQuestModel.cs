/*
 * Finds the scenario_quest row with a given quest ID, giving the first match or null.
 */
using Revolve.ModelData;
using Revolve.Models.Abstract;

namespace Revolve.Models
{
	/// <summary>
	/// シナリオクエスト
	/// </summary>
	public class ScenarioQuestModel : QuestModelAbstract<ScenarioQuestModelData>
	{
		/// <summary>
		/// クエストIDのクエスト. 無ければnull
		/// </summary>
		public static ScenarioQuestModel GetQuest(string questId)
		{
			return ModelsUtility.SelectOne<ScenarioQuestModel, ScenarioQuestModelData>("scenario_quest", "quest_id", questId);
		}
	}
}
