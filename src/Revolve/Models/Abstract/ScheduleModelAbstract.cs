/*
 * Parses a schedule row's start and end strings into times and checks whether the current local
 * time falls inside that window.
 */
using System;
using Revolve.ModelData.Abstract;
using Revolve.Utility;

namespace Revolve.Models.Abstract
{
	/// <summary>
	/// 開始・終了日時を持つモデルの基底
	/// </summary>
	public abstract class ScheduleModelAbstract<TData> : ModelAbstract<TData> where TData : ScheduleModelDataAbstract
	{
		/// <summary>
		/// 開始日時 (空なら最小値)
		/// </summary>
		public DateTime StartAtDateTime
		{
			get { return TimeConverter.StringToDateTime(ModelData.StartAt); }
		}

		/// <summary>
		/// 終了日時 (空なら最大値)
		/// </summary>
		public DateTime EndAtDateTime
		{
			get { return TimeConverter.StringToDateTime(ModelData.EndAt, false); }
		}

		/// <summary>
		/// 現在開催中か
		/// </summary>
		public bool IsCurrent()
		{
			var now = DateTime.Now;
			// The start is inclusive and the end exclusive, so at exactly EndAtDateTime the
			// schedule no longer counts as current.
			return StartAtDateTime <= now && now < EndAtDateTime;
		}
	}
}
