/*
 * Lists the banner schedule rows whose display period covers the present moment, as decided by
 * IsCurrent.
 */
using System.Collections.Generic;
using System.Linq;
using Revolve.ModelData;
using Revolve.Models.Abstract;

namespace Revolve.Models
{
	/// <summary>
	/// バナーの表示スケジュール
	/// </summary>
	public class MasterBannerScheduleModel : ScheduleModelAbstract<MasterBannerScheduleModelData>
	{
		/// <summary>
		/// 表示期間中のもの
		/// </summary>
		public static List<MasterBannerScheduleModel> GetCurrentModel()
		{
			// Every row is read and then filtered in memory, keeping the table's order.
			return ModelsUtility.Select<MasterBannerScheduleModel, MasterBannerScheduleModelData>("banner_schedule").Where(x => x.IsCurrent()).ToList();
		}
	}
}
