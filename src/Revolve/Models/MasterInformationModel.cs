/*
 * Schedule model for notices that adds the UpdatedAt text parsed as a DateTime.
 */
using System;
using Revolve.ModelData;
using Revolve.Models.Abstract;
using Revolve.Utility;

namespace Revolve.Models
{
	/// <summary>
	/// お知らせ
	/// </summary>
	public class MasterInformationModel : ScheduleModelAbstract<MasterInformationModelData>
	{
		/// <summary>
		/// 更新日時
		/// </summary>
		public DateTime UpdatedAtDateTime
		{
			// The text is parsed again on every access.
			get { return TimeConverter.StringToDateTime(ModelData.UpdatedAt); }
		}
	}
}
