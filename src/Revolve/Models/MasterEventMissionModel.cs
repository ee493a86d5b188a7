/*
 * Loads every event_mission row and wraps each one in an event mission model.
 */
using System.Collections.Generic;
using System.Linq;
using Revolve.DbModels;
using Revolve.ModelData;

namespace Revolve.Models
{
	/// <summary>
	/// イベントミッション
	/// </summary>
	public class MasterEventMissionModel : MasterMissionModel
	{
		/// <summary>
		/// 全ミッション
		/// </summary>
		public static List<MasterEventMissionModel> GetAllModel()
		{
			// Rows are wrapped directly rather than through ModelsUtility, keeping their table
			// order.
			return DbModel.SimpleSelectAll<MasterEventMissionModelData>("event_mission").Select(x => new MasterEventMissionModel { ModelData = x }).ToList();
		}
	}
}
