/*
 * Maps the schedule rows that are in their sale period to the matching rows of the pack table.
 */
using System.Collections.Generic;
using System.Linq;
using Revolve.ModelData;
using Revolve.Models.Abstract;

namespace Revolve.Models
{
	/// <summary>
	/// パックの販売スケジュール
	/// </summary>
	public class MasterPackScheduleModel : ScheduleModelAbstract<MasterPackScheduleModelData>
	{
		/// <summary>
		/// 販売中のパック
		/// </summary>
		public static List<MasterPackModel> GetCurrentPackMaster()
		{
			// Schedules whose pack ID has no pack row are dropped, and two current schedules for
			// the same pack list it twice.
			return ModelsUtility.Select<MasterPackScheduleModel, MasterPackScheduleModelData>("pack_schedule").Where(x => x.IsCurrent())
				.Select(x => ModelsUtility.SelectOne<MasterPackModel, MasterPackModelData>("pack", "pack_id", x.ModelData.PackId))
				.Where(x => x != null).ToList();
		}
	}
}
