/*
 * Turns times into Japanese display strings and parses strings into DateTime values, measuring
 * against local DateTime.Now. The elapsed-time and remaining-time helpers bucket a TimeSpan into
 * minutes, hours or days. Parsing falls back to a caller-chosen default, or to MinValue or
 * MaxValue.
 */
using System;
using UnityEngine;
using Revolve.Models;


namespace Revolve.Utility
{
	/// <summary>
	/// 時刻から文言のフォーマットをするクラス
	/// </summary>
	public static class TimeConverter
	{
		/// <summary>
		/// メッセージ時間の差分
		/// 1時間以内 → N時間以内 → N日以内 → 7日以上
		/// </summary>
		/// <param name="time"></param>
		/// <returns>経過時間文言</returns>
		public static string GetDistTimeToString(DateTime time)
		{
			string retStr = "7日以上";
			var nowD = DateTime.Now;
			var spanD = nowD - time;
			// Example: 90 minutes ago gives TotalHours 1.5, plus 1 truncates to 2, so the result
			// is "2時間以内". 3.2 days ago gives "4日以内". Exactly 60 minutes still counts as within one
			// hour, and so does any future time.
			if (spanD.TotalMinutes <= 60)
			{
				retStr = "1時間以内";
			}
			else if (spanD.TotalHours <= 24)
			{
				// Adding 1 before truncating rounds partial units up, so exactly 2 hours shows as
				// 3.
				retStr = ((int)(spanD.TotalHours + 1)).ToString() + "時間以内";
			}
			else if (spanD.TotalDays <= 7)
			{
				retStr = ((int)(spanD.TotalDays + 1)).ToString() + "日以内";
			}
			return retStr;
		}

		/// <summary>
		/// 時間をデフォルトのフォーマットに変換する
		/// </summary>
		/// <param name="date"></param>
		public static string GetDateToStringDefault(DateTime date)
		{
			return date.ToString("yyyy/MM/dd HH:mm");
		}

		/// <summary>
		/// 文字列を日時型に変換する
		/// 変換失敗時は最小値または最大値を返す
		/// </summary>
		/// <param name="stringTime"></param>
		/// <returns>DateTime型に変換した時間</returns>
		public static DateTime StringToDateTime(string stringTime, bool isMinValue = true)
		{
			DateTime value = isMinValue ? DateTime.MinValue : DateTime.MaxValue;
			return StringToDateTime(stringTime, value);
		}

		/// <summary>
		/// 文字列を日時型に変換する
		/// 変換失敗時はデフォルト時刻を返す
		/// </summary>
		/// <param name="stringTime"></param>
		/// <returns>DateTime型に変換した時間</returns>
		public static DateTime StringToDateTime(string stringTime, DateTime defaultDate)
		{
			// Null or empty input returns the default silently; only a non-empty string that fails
			// to parse logs an error.
			if (string.IsNullOrEmpty(stringTime))
			{
				return defaultDate;
			}

			var dt = new DateTime();
			// TryParse uses the current culture's date formats.
			if (DateTime.TryParse(stringTime, out dt))
			{
				return dt;
			}
			else
			{
				Debug.LogError(string.Format("時刻書式が誤った文字列を変換しました。 time:{0}", stringTime));
				return defaultDate;
			}
		}

		/// <summary>
		/// 残り時間を返す
		/// 分・時間・日単位の文言になる
		/// </summary>
		/// <param name="endTime">終了日時</param>
		/// <returns></returns>
		public static string GetRemainingTime(DateTime endTime)
		{
			string retStr = "あと 0分";
			var nowD = DateTime.Now;
			var spanD = endTime - nowD;
			// Values are truncated, never rounded up. Example: 90 minutes left gives TotalHours
			// 1.5, shown as "あと 1時間", and 59.9 minutes shows as 59分.
			if (spanD.TotalMinutes < 60)
			{
				retStr = "あと " + (int)spanD.TotalMinutes + "分";
			}
			else if (spanD.TotalHours < 24)
			{
				retStr = "あと " + (int)spanD.TotalHours + "時間";
			}
			else
			{
				retStr = "あと " + (int)spanD.TotalDays + "日";
			}
			return retStr;
		}
	}
}
