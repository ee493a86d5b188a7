/*
 * Links a row for a card the user owns to its master card, and sorts owned cards with the shared
 * card ordering.
 */
using System.Collections.Generic;
using System.Linq;
using Revolve.ModelData;
using Revolve.Models.Abstract;

namespace Revolve.Models
{
	/// <summary>
	/// ユーザーの所持カード
	/// </summary>
	public class UserCardModel : ModelAbstract<UserCardModelData>
	{
		/// <summary>
		/// マスターカード
		/// </summary>
		public CardModel GetMaster()
		{
			return CardModel.GetCardModel(ModelData.CardId);
		}

		/// <summary>
		/// 並び替えたリスト. eHavingNumは所持数の多い順
		/// </summary>
		public static List<UserCardModel> Sort(List<UserCardModel> list, CardModel.SortOption sort)
		{
			var master = CardModel.GetAllModel(false, CardModel.SortOption.eNone).ToDictionary(x => x.ModelData.CardId, x => x.ModelData);
			// Master data comes from a map keyed by card ID and the user's own Num is the count,
			// so every owned ID must be in the card table.
			return CardModel.SortBy(list, x => master[x.ModelData.CardId], x => x.ModelData.Num, sort);
		}
	}
}
