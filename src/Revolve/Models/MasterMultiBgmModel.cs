/*
 * Reads every multi_bgm row as a BGM set model; the list is null if the table read fails.
 */
using System.Collections.Generic;
using Revolve.ModelData;
using Revolve.Models.Abstract;

namespace Revolve.Models
{
	/// <summary>
	/// マルチバトルのBGMの組
	/// </summary>
	public class MasterMultiBgmModel : ModelAbstract<MasterMultiBgmData>
	{
		/// <summary>
		/// 全組
		/// </summary>
		public static List<MasterMultiBgmModel> GetAllModel()
		{
			return ModelsUtility.Select<MasterMultiBgmModel, MasterMultiBgmData>("multi_bgm");
		}
	}
}
