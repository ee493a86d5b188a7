using System;
using UnityEngine;

namespace Revolve.ApiModels
{
	/// <summary>
	/// 接続先の切り替えとURLの組み立て
	/// </summary>
	public static class UriMapper
	{
		public enum AccessTypes
		{
			Develop,
			Stable,
			Staging,
			Review,
			Release,
		}

		public static AccessTypes AccessType { get; set; } = AccessTypes.Release;

		/// <summary>
		/// Where the start-up files live: Resources/Settings/server.txt, or GAME_SERVER_URL when set.
		/// </summary>
		public static string ServerUrl
		{
			get
			{
				var url = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
				return string.IsNullOrEmpty(url) ? Resources.Load<TextAsset>("Settings/server").text.Trim() : url;
			}
		}

		/// <summary>
		/// リソースのURL。環境ファイルの読み込みで決まる。
		/// </summary>
		public static string ResourceUrl { get; set; }

		public static string ResourceUriToUrl(string uri)
		{
			return ResourceUrl + uri;
		}
	}
}
