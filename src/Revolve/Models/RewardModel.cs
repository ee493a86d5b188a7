/*
 * Gives a reward ID a display name by trying the card, item, costume and reward_category tables in
 * turn.
 */
using System.Linq;
using Revolve.DbModels;
using Revolve.ModelData;
using Revolve.Models.Abstract;

namespace Revolve.Models
{
	/// <summary>
	/// 報酬
	/// </summary>
	public class RewardModel : ModelAbstract<RewadModelData>
	{
		/// <summary>
		/// 報酬の名前. カード、アイテム、衣装、報酬カテゴリの順に引き、どれにも無ければID
		/// </summary>
		public string GetRewardName()
		{
			var id = ModelData.Id;
			var card = CardModel.GetCardModel(id);
			// The first table with a match wins, so an ID found as a card never reaches the item
			// lookup.
			if (card != null)
			{
				return card.ModelData.Name;
			}
			var item = DbModel.SimpleSelect<MasterItemModelData>("item", "item_id", id).FirstOrDefault();
			if (item != null)
			{
				return item.Name;
			}
			var costume = DbModel.SimpleSelect<CostumeItemModelData>("costume_item", "item_id", id).FirstOrDefault();
			if (costume != null)
			{
				return costume.Name;
			}
			var category = RewardCategoryModel.GetRewardCategoryModel(id);
			// When no table matches, the raw ID itself is shown.
			return category != null ? category.ModelData.DisplayName : id;
		}
	}
}
