/*
 * Reads rank match schedules. GetAllModel orders them by OpenIndex, so the current list and the
 * default schedule follow that order.
 */
using System.Collections.Generic;
using System.Linq;
using Revolve.ModelData;
using Revolve.Models.Abstract;

namespace Revolve.Models
{
	/// <summary>
	/// ランクマッチの開催スケジュール
	/// </summary>
	public class MasterRankMatchScheduleModel : ScheduleModelAbstract<MasterRankMatchScheduleModelData>
	{
		/// <summary>
		/// 全開催 (開催順)
		/// </summary>
		public static List<MasterRankMatchScheduleModel> GetAllModel()
		{
			return ModelsUtility.Select<MasterRankMatchScheduleModel, MasterRankMatchScheduleModelData>("rank_match_schedule")
				.OrderBy(x => x.ModelData.OpenIndex).ToList();
		}

		/// <summary>
		/// 開催中のもの
		/// </summary>
		public static List<MasterRankMatchScheduleModel> GetCurrentModel()
		{
			// IsCurrent filters the ordered list, so the OpenIndex order carries over.
			return GetAllModel().Where(x => x.IsCurrent()).ToList();
		}

		/// <summary>
		/// IDの開催. 無ければnull
		/// </summary>
		public static MasterRankMatchScheduleModel GetModel(string rankMatchId)
		{
			// This reads the table directly by ID, so it returns the schedule whether or not it is
			// running.
			return ModelsUtility.SelectOne<MasterRankMatchScheduleModel, MasterRankMatchScheduleModelData>("rank_match_schedule", "rank_match_id", rankMatchId);
		}

		/// <summary>
		/// 開催中の最初のもの. 無ければnull
		/// </summary>
		public static MasterRankMatchScheduleModel GetDefaultMasterRankMatchScheduleModel()
		{
			// The default is the current schedule with the lowest OpenIndex; when none is running
			// the result is null.
			return GetCurrentModel().FirstOrDefault();
		}
	}
}
