/*
 * Shared base for quest models that turns any quest row into QuestCommonData, so the different
 * quest kinds can be handled alike.
 */
using Revolve.ModelData;
using Revolve.ModelData.Abstract;

namespace Revolve.Models.Abstract
{
	/// <summary>
	/// クエストのモデルの基底
	/// </summary>
	public abstract class QuestModelAbstract<TData> : ModelAbstract<TData> where TData : QuestModelDataAbstract
	{
		/// <summary>
		/// 種類によらないクエスト情報. 初回クリア報酬が無ければFirstClearRewardはnull
		/// </summary>
		public QuestCommonData ToCommonData()
		{
			// When FirstClearReward is null or empty there is no reward model; otherwise the ID
			// and count are wrapped as a RewardModel.
			var reward = string.IsNullOrEmpty(ModelData.FirstClearReward) ? null
				: new RewadModelData { Id = ModelData.FirstClearReward, Num = ModelData.FirstClearRewardNum }.ToModel<RewardModel, RewadModelData>();
			// Data keeps the typed row itself, so callers can still reach fields specific to the
			// quest kind.
			return new QuestCommonData { QuestId = ModelData.QuestId, QuestNo = ModelData.QuestNo, QuestName = ModelData.Name, FirstClearReward = reward, Data = ModelData };
		}
	}
}
