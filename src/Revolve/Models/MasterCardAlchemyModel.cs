/*
 * Reads every card_alchemy row as a recipe model; the list is null when the table read fails.
 */
using System.Collections.Generic;
using Revolve.ModelData;
using Revolve.Models.Abstract;

namespace Revolve.Models
{
	/// <summary>
	/// カード進化のレシピ
	/// </summary>
	public class MasterCardAlchemyModel : ModelAbstract<MasterCardAlchemyModelData>
	{
		/// <summary>
		/// 全レシピ
		/// </summary>
		public static List<MasterCardAlchemyModel> GetAllModel()
		{
			return ModelsUtility.Select<MasterCardAlchemyModel, MasterCardAlchemyModelData>("card_alchemy");
		}
	}
}
