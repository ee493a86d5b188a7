/*
 * Links a deck row to card models: CardIds holds one comma-separated ID per copy, which is read
 * back into a sorted card list and rebuilt from one.
 */
using System.Collections.Generic;
using System.Linq;
using Revolve.ModelData;
using Revolve.Models.Abstract;

namespace Revolve.Models
{
	/// <summary>
	/// ユーザーのデッキ. CardIdsはカードIDのカンマ区切り (1枚ごと)
	/// </summary>
	public class DeckModel : ModelAbstract<DeckModelData>
	{
		/// <summary>
		/// デッキのカード
		/// </summary>
		public List<CardModel> ToCardList(CardModel.SortOption sort = CardModel.SortOption.eNone)
		{
			// Card IDs must be unique in the table for ToDictionary, and every ID in the deck must
			// be present for the lookup below.
			var master = CardModel.GetAllModel(false, CardModel.SortOption.eNone).ToDictionary(x => x.ModelData.CardId);
			// A null CardIds counts as empty and empty pieces are dropped, so "a,,b" gives a and
			// b, and "" gives no cards.
			var ids = (ModelData.CardIds ?? string.Empty).Split(',').Where(x => x != string.Empty);
			return CardModel.Sort(ids.Select(x => master[x]).ToList(), sort);
		}

		/// <summary>
		/// デッキのカードを入れ替える
		/// </summary>
		public void SetCardList(List<CardModel> cardList)
		{
			ModelData.CardIds = string.Join(",", cardList.Select(x => x.ModelData.CardId));
		}

		/// <summary>
		/// リーダーのカード
		/// </summary>
		public CardModel GetLeaderCard()
		{
			return CardModel.GetCardModel(ModelData.LeaderCardId);
		}

		/// <summary>
		/// 整備中のカードを含むか
		/// </summary>
		public bool IsInMaintenanceCard()
		{
			return ToCardList().Any(x => x.IsMaintenance());
		}
	}
}
