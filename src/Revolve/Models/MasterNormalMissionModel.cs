using System.Collections.Generic;
using System.Linq;
using Revolve.DbModels;
using Revolve.ModelData;

namespace Revolve.Models
{
	/// <summary>
	/// 通常ミッション
	/// </summary>
	public class MasterNormalMissionModel : MasterMissionModel
	{
		/// <summary>
		/// 全ミッション
		/// </summary>
		public static List<MasterNormalMissionModel> GetAllModel()
		{
			// Loads every normal_mission row and wraps each one directly in a normal mission
			// model, keeping table order.
			return DbModel.SimpleSelectAll<MasterNormalMissionModelData>("normal_mission").Select(x => new MasterNormalMissionModel { ModelData = x }).ToList();
		}
	}
}
