/*
 * Reads card rows from the "card" table as models, converts them to battle CardData and orders
 * card lists. Sort and SortBy share one ordering: the chosen option, or the static
 * CurrentSortOption when eNone is passed, with SortId always breaking ties. SortBy takes selector
 * functions so that lists of UserCardModel can use the same ordering with their own counts. Sort
 * instead counts a card's copies through the OutGameDataContainer singleton.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Revolve.Card;
using Revolve.DataContainer;
using Revolve.ModelData;
using Revolve.Models.Abstract;
using Revolve.Utility.MonoBehaviour;

namespace Revolve.Models
{
	/// <summary>
	/// マスターカード
	/// </summary>
	public class CardModel : ModelAbstract<CardModelData>
	{
		/// <summary>
		/// 並び順. eNoneはCurrentSortOptionに従う (それもeNoneならソートナンバー順)
		/// </summary>
		public enum SortOption
		{
			eNone,
			eHavingNum,
			eCost,
			ePower,
			eElement,
			eRarity,
		}

		/// <summary>
		/// 現在の並び順
		/// </summary>
		public static SortOption CurrentSortOption { get; set; }

		/// <summary>
		/// 全カード. isAvailableなら利用可のカードだけ
		/// </summary>
		public static List<CardModel> GetAllModel(bool isAvailable, SortOption sort)
		{
			var list = ModelsUtility.Select<CardModel, CardModelData>("card");
			// With isAvailable false every row is kept; with true, rows whose Available is 0 are
			// dropped.
			return Sort(list.Where(x => !isAvailable || x.ModelData.Available != 0).ToList(), sort);
		}

		/// <summary>
		/// カードIDのカード. 無ければnull
		/// </summary>
		public static CardModel GetCardModel(string cardId)
		{
			return ModelsUtility.SelectOne<CardModel, CardModelData>("card", "card_id", cardId);
		}

		/// <summary>
		/// カードIDのデータを読み込む
		/// </summary>
		public void Select(string cardId)
		{
			var model = GetCardModel(cardId);
			// An unknown ID leaves ModelData null, so only ToCommonCardData, which then returns
			// null, may read the model afterwards.
			ModelData = model == null ? null : model.ModelData;
		}

		/// <summary>
		/// 整備中か
		/// </summary>
		public bool IsMaintenance()
		{
			return ModelData.Maintenance != 0;
		}

		/// <summary>
		/// 売却グループ (カードのレア度の行)
		/// </summary>
		public SellGroupModel GetSellGroupModel()
		{
			var list = ModelsUtility.Select<SellGroupModel, SellGroupModelData>("sell_group", "sell_group", ModelData.SellGroup);
			// Several sell_group rows share one SellGroup value; the card's rarity picks the
			// single row, and no match gives null.
			return list.FirstOrDefault(x => x.ModelData.Rarity == ModelData.RarityId);
		}

		/// <summary>
		/// バトル用のカードデータ. データが無ければnull
		/// </summary>
		public CardData ToCommonCardData()
		{
			var d = ModelData;
			if (d == null)
			{
				return null;
			}
			// The level is the card's cost.
			return new CardData
			{
				Id = d.CardId, ImageId = d.ImageId, Name = d.Name, Element = d.Element, Race = d.Race, Level = d.Level,
				ChgCost = d.Level, Power = d.Power, AtkCount = d.AttackCount, Reach = d.Reach, Reality = d.RarityId,
				EffectId = d.EffectId, SilhouetteColor = d.SilhouetteColor, AnimaSkill = d.AnimaSkill, AnimaTiming = d.AnimaTiming,
				AnimaDesc = d.AnimaDesc, GimmicSkill = d.GimmicSkill, GimmickTiming = d.GimmicTiming, GimmickDesc = d.GimmicDesc,
			};
		}

		/// <summary>
		/// 並び替えたリスト
		/// </summary>
		public static List<CardModel> Sort(List<CardModel> list, SortOption sort)
		{
			return SortBy(list, x => x.ModelData, HavingNum, sort);
		}

		/// <summary>
		/// ユーザーの所持数 (ユーザーデータが無ければ0)
		/// </summary>
		static int HavingNum(CardModel card)
		{
			// When the container isn't there, or the user has no row for this card, the count is
			// 0.
			var container = SingletonMonoBehaviour<OutGameDataContainer>.Instance;
			UserCardModel userCard;
			return container != null && container.UserCardMap.TryGetValue(card.ModelData.CardId, out userCard) ? userCard.ModelData.Num : 0;
		}

		/// <summary>
		/// カードデータと所持数で並び替える. 同じ値はソートナンバー順
		/// </summary>
		internal static List<T> SortBy<T>(IEnumerable<T> list, Func<T, CardModelData> data, Func<T, int> num, SortOption sort)
		{
			// eNone falls back to the static option, which may itself be eNone and then reaches
			// the default branch.
			if (sort == SortOption.eNone)
			{
				sort = CurrentSortOption;
			}
			IOrderedEnumerable<T> sorted;
			// Owned count, power and rarity sort highest first, while cost and element sort lowest
			// first.
			switch (sort)
			{
				case SortOption.eHavingNum:
					sorted = list.OrderByDescending(num);
					break;
				case SortOption.eCost:
					sorted = list.OrderBy(x => data(x).Level);
					break;
				case SortOption.ePower:
					sorted = list.OrderByDescending(x => data(x).Power);
					break;
				case SortOption.eElement:
					sorted = list.OrderBy(x => data(x).Element);
					break;
				case SortOption.eRarity:
					sorted = list.OrderByDescending(x => data(x).RarityId);
					break;
				default:
					// A constant key keeps the input order in this pass, so the ThenBy below alone
					// decides and the result is in SortId order.
					sorted = list.OrderBy(x => 0);
					break;
			}
			// OrderBy is stable and ThenBy only splits ties: with ePower, powers 5, 3, 5 and
			// SortIds 2, 1, 1 come out as (5, 1), (5, 2), (3, 1).
			return sorted.ThenBy(x => data(x).SortId).ToList();
		}
	}
}
