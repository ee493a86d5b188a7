/*
 * A snapshot of SystemInfo's battery status and of the charge level as a whole percentage.
 */
using UnityEngine;

/// <summary>
/// 端末の電池の状態と残量
/// </summary>
public static class Battery
{
	public class BatteryInfo
	{
		public BatteryStatus BatteryState;
		/// <summary>
		/// 残量（%）。分からなければ -1
		/// </summary>
		public int BatteryLevel;
	}

	public static BatteryInfo GetBattery()
	{
		float level = SystemInfo.batteryLevel;
		// Unity reports -1 when the level is unknown; otherwise the 0–1 fraction is rounded, e.g.
		// 0.756 becomes 76.
		return new BatteryInfo { BatteryState = SystemInfo.batteryStatus, BatteryLevel = level < 0 ? -1 : Mathf.RoundToInt(level * 100) };
	}
}
