/*
 * Finds the partner_quest row with a given quest ID, giving the first match or null.
 */
using Revolve.ModelData;
using Revolve.Models.Abstract;

namespace Revolve.Models
{
	/// <summary>
	/// 相方クエスト
	/// </summary>
	public class PartnerQuestModel : QuestModelAbstract<PartnerQuestModelData>
	{
		/// <summary>
		/// クエストIDのクエスト. 無ければnull
		/// </summary>
		public static PartnerQuestModel GetQuest(string questId)
		{
			return ModelsUtility.SelectOne<PartnerQuestModel, PartnerQuestModelData>("partner_quest", "quest_id", questId);
		}
	}
}
