/*
 * While IsLog is set, collects every Unity log message as one "Type: message" line without its
 * stack trace, for later reading or clearing.
 */
using System.Text;
using Revolve.Utility.MonoBehaviour;
using UnityEngine;

namespace DataContainer
{
	/// <summary>
	/// バグレポート用にログを溜めておく。シーンを跨いで残る
	/// </summary>
	public class DebugLogger : SingletonMonoBehaviour<DebugLogger>
	{
		/// <summary>
		/// ログを溜めるか
		/// </summary>
		public bool IsLog = true;

		private readonly StringBuilder logs = new StringBuilder();

		protected override void OnAwake()
		{
			KeepDestory();
			Application.logMessageReceived += OnLog;
		}

		private void OnDestroy()
		{
			// Unsubscribes from the static log event so it stops calling a destroyed logger.
			Application.logMessageReceived -= OnLog;
		}

		private void OnLog(string condition, string stackTrace, LogType type)
		{
			if (IsLog)
			{
				logs.AppendLine(type + ": " + condition);
			}
		}

		/// <summary>
		/// 溜めたログ
		/// </summary>
		public string GetLogMessages()
		{
			return logs.ToString();
		}

		public void Clear()
		{
			// Setting Length to 0 empties the buffer but keeps its capacity.
			logs.Length = 0;
		}
	}
}
