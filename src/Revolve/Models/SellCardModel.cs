/*
 * Holds a card chosen for selling together with its count, and derives its craft points and the ID
 * string.
 */
using System.Collections.Generic;
using System.Linq;
using Revolve.ModelData;
using Revolve.Models.Abstract;

namespace Revolve.Models
{
	/// <summary>
	/// 売却・変換に選んだカードと枚数
	/// </summary>
	public class SellCardModel : ModelAbstract<SellCardModelData>
	{
		/// <summary>
		/// 変換で得るクラフトポイント
		/// </summary>
		public int GetSellCraftPoint()
		{
			// Points per card come from the card's sell group row; for example, ToCraftPoint 50
			// and Num 3 give 150.
			return CardModel.GetCardModel(ModelData.CardId).GetSellGroupModel().ModelData.ToCraftPoint * ModelData.Num;
		}

		/// <summary>
		/// カードIDを1枚ごとにカンマでつないだ文字列
		/// </summary>
		public static string ListToIdString(List<SellCardModel> list)
		{
			// {A, 2} and {B, 1} give "A,A,B"; Num must not be negative for Enumerable.Repeat.
			return string.Join(",", list.SelectMany(x => Enumerable.Repeat(x.ModelData.CardId, x.ModelData.Num)));
		}
	}
}
