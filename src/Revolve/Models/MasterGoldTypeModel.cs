/*
 * Reads every gold_type row as a model; the list is null if the table read fails.
 */
using System.Collections.Generic;
using Revolve.ModelData;
using Revolve.Models.Abstract;

namespace Revolve.Models
{
	/// <summary>
	/// ドロップするゴールドの種類
	/// </summary>
	public class MasterGoldTypeModel : ModelAbstract<MasterGoldTypeModelData>
	{
		/// <summary>
		/// 全種類
		/// </summary>
		public static List<MasterGoldTypeModel> GetAllModel()
		{
			return ModelsUtility.Select<MasterGoldTypeModel, MasterGoldTypeModelData>("gold_type");
		}
	}
}
