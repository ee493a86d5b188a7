/*
 * Finds the ex_quest row with a given quest ID, giving the first match or null.
 */
using Revolve.ModelData;
using Revolve.Models.Abstract;

namespace Revolve.Models
{
	/// <summary>
	/// EXクエスト
	/// </summary>
	public class MasterExQuestModel : QuestModelAbstract<MasterExQuestModelData>
	{
		/// <summary>
		/// クエストIDのクエスト. 無ければnull
		/// </summary>
		public static MasterExQuestModel GetQuest(string questId)
		{
			return ModelsUtility.SelectOne<MasterExQuestModel, MasterExQuestModelData>("ex_quest", "quest_id", questId);
		}
	}
}
