/*
 * Holds three static helpers: AppsFlyer setup with a purchase event, a per-device ID kept in
 * PlayerPrefs, and the build number read from a text resource.
 */
using System.Collections.Generic;

namespace Revolve.Utility
{
	/// <summary>
	/// AppsFlyer SDKの初期化と課金イベント送信
	/// </summary>
	public static class AppsFlyerHelper
	{
		public static void Setup()
		{
			AppsFlyer.initSDK("YOUR_APPSFLYER_DEV_KEY", UnityEngine.Application.bundleIdentifier);
			AppsFlyer.startSDK();
		}

		public static void SendPurchaseEvent(string id, string name, string price, string currency)
		{
			// The four purchase arguments go out as strings under the standard purchase keys, and
			// price is sent unchanged as the revenue text.
			AppsFlyer.sendEvent("af_purchase", new Dictionary<string, string>
			{
				{ "af_content_id", id },
				{ "af_content_type", name },
				{ "af_revenue", price },
				{ "af_currency", currency },
			});
		}
	}

	/// <summary>
	/// 端末を識別するID。初回に作り端末に保存する。
	/// </summary>
	public static class DeviceIDManager
	{
		public static string GetDeviceID()
		{
			var id = UnityEngine.PlayerPrefs.GetString("DeviceID", "");
			// An empty string means nothing is stored yet. The new GUID in N format (32 hex
			// digits, no hyphens) is saved, so later calls return the same ID.
			if (id == "")
			{
				id = System.Guid.NewGuid().ToString("N");
				UnityEngine.PlayerPrefs.SetString("DeviceID", id);
			}
			return id;
		}
	}

	/// <summary>
	/// バージョン番号に付けるビルド番号（Resources/Settings/bundle_version）
	/// </summary>
	public static class BundleVersion
	{
		public static string GetBundleVersion()
		{
			// Trim drops surrounding whitespace, such as a trailing newline in the text file.
			return UnityEngine.Resources.Load<UnityEngine.TextAsset>("Settings/bundle_version").text.Trim();
		}
	}
}
