/*
 * Finds the event_quest row with a given quest ID, giving the first match or null.
 */
using Revolve.ModelData;
using Revolve.Models.Abstract;

namespace Revolve.Models
{
	/// <summary>
	/// イベントクエスト
	/// </summary>
	public class MasterEventQuestModel : QuestModelAbstract<MasterEventQuestModelData>
	{
		/// <summary>
		/// クエストIDのクエスト. 無ければnull
		/// </summary>
		public static MasterEventQuestModel GetQuest(string questId)
		{
			return ModelsUtility.SelectOne<MasterEventQuestModel, MasterEventQuestModelData>("event_quest", "quest_id", questId);
		}
	}
}
