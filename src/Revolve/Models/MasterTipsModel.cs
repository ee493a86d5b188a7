/*
 * Reads every tips row as a model; the list is null if the table read fails.
 */
using System.Collections.Generic;
using Revolve.ModelData;
using Revolve.Models.Abstract;

namespace Revolve.Models
{
	/// <summary>
	/// 読み込み中に出すTips
	/// </summary>
	public class MasterTipsModel : ModelAbstract<MasterTipsModelData>
	{
		/// <summary>
		/// 全Tips
		/// </summary>
		public static List<MasterTipsModel> GetAllModel()
		{
			return ModelsUtility.Select<MasterTipsModel, MasterTipsModelData>("tips");
		}
	}
}
