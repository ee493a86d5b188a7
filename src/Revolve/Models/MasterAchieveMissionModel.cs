/*
 * Loads every achieve_mission row as an achievement mission model and exposes its forced order.
 */
using System.Collections.Generic;
using System.Linq;
using Revolve.DbModels;
using Revolve.ModelData;

namespace Revolve.Models
{
	/// <summary>
	/// アチーブメント
	/// </summary>
	public class MasterAchieveMissionModel : MasterMissionModel
	{
		/// <summary>
		/// 全ミッション
		/// </summary>
		public static List<MasterAchieveMissionModel> GetAllModel()
		{
			return DbModel.SimpleSelectAll<MasterAchieveMissionModelData>("achieve_mission").Select(x => new MasterAchieveMissionModel { ModelData = x }).ToList();
		}

		/// <summary>
		/// 強制順
		/// </summary>
		public int GetForcedOrder()
		{
			// The cast holds for models built by GetAllModel, whose ModelData is always a
			// MasterAchieveMissionModelData.
			return ((MasterAchieveMissionModelData)ModelData).ForcedOrder;
		}
	}
}
