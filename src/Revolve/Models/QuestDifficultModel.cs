/*
 * Finds the quest_difficult row for a numeric difficulty ID, matched as its decimal text.
 */
using Revolve.ModelData;
using Revolve.Models.Abstract;

namespace Revolve.Models
{
	/// <summary>
	/// クエストの難易度
	/// </summary>
	public class QuestDifficultModel : ModelAbstract<QuestDifficultModelData>
	{
		/// <summary>
		/// 難易度IDの難易度. 無ければnull
		/// </summary>
		public static QuestDifficultModel GetDifficult(int difficultId)
		{
			return ModelsUtility.SelectOne<QuestDifficultModel, QuestDifficultModelData>("quest_difficult", "difficult_id", difficultId.ToString());
		}
	}
}
