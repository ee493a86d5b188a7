/*
 * Reads quest_deck rows and turns their twenty fixed card slots into a list of card models.
 */
using System.Collections.Generic;
using System.Linq;
using Revolve.ModelData;
using Revolve.Models.Abstract;

namespace Revolve.Models
{
	/// <summary>
	/// クエストのデッキ
	/// </summary>
	public class QuestDeckModel : ModelAbstract<QuestDeckModelData>
	{
		/// <summary>
		/// デッキIDのデッキ. 無ければnull
		/// </summary>
		public static QuestDeckModel GetDeck(string deckId)
		{
			return ModelsUtility.SelectOne<QuestDeckModel, QuestDeckModelData>("quest_deck", "deck_id", deckId);
		}

		/// <summary>
		/// card1からcard20の空でない枠のカード
		/// </summary>
		public List<CardModel> ToCardList()
		{
			var d = ModelData;
			// Slots are read from Card1 to Card20 and null or empty ones are skipped, so order is
			// kept without gaps; an ID with no card row gives a null entry.
			return new[] { d.Card1, d.Card2, d.Card3, d.Card4, d.Card5, d.Card6, d.Card7, d.Card8, d.Card9, d.Card10,
				d.Card11, d.Card12, d.Card13, d.Card14, d.Card15, d.Card16, d.Card17, d.Card18, d.Card19, d.Card20 }
				.Where(x => !string.IsNullOrEmpty(x)).Select(CardModel.GetCardModel).ToList();
		}
	}
}
