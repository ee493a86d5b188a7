using System;
using UnityEngine;
using Revolve.Models;

namespace Revolve.Utility
{
	public static class TimeHelper
	{
		/// <summary>
		/// ログインボーナスを貰う日の境界時刻を過ぎているかを判定する
		/// </summary>
		/// <returns></returns>
		public static bool CheckBorderTimeOver(DateTime time)
		{
			// Days roll over at borderHours past midnight, 4 unless the master says otherwise.
			var borderHours = MasterDefineModel.GetIntOrDefault("login_border_hours", 4);

			// Shifting both times back by borderHours makes, for example, 03:00 count as the
			// previous day.
			DateTime nowBorderDate = DateTime.Now.AddHours(-borderHours);
			DateTime deliveryBorderDate = time.AddHours(-borderHours);

			//前ならfalse
			if (deliveryBorderDate.Year < nowBorderDate.Year)
			{
				return false;
			}
			// Only earlier days return false, so a time on a later day also returns true.
			if (deliveryBorderDate.Year == nowBorderDate.Year && deliveryBorderDate.DayOfYear < nowBorderDate.DayOfYear)
			{
				return false;
			}
			return true;
		}
	}
}
