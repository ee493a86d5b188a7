using System;
using System.Collections;
using UnityEngine;

namespace Revolve.Utility.Resource
{
	/// <summary>
	/// アセットバンドルの画像の読み込み。読めたものをコールバックに渡す
	/// </summary>
	public static class AssetBundleHelper
	{
		static IEnumerator Load<T>(string path, Action<T> callback) where T : UnityEngine.Object
		{
			callback(Resources.Load<T>(path));
			yield break;
		}

		/// <summary>
		/// ランクのアイコン
		/// </summary>
		public static IEnumerator LoadRankImage(string rankNo, Action<Sprite> callback)
		{
			return Load("Rank/rank_" + rankNo, callback);
		}

		/// <summary>
		/// 報酬などのアイテムのアイコン
		/// </summary>
		public static IEnumerator LoadFlexible(string itemId, Action<Sprite> callback)
		{
			return Load("Item/" + itemId, callback);
		}

		public static class Partner
		{
			/// <summary>
			/// 相方のメダル
			/// </summary>
			public static IEnumerator LoadMedal(string partnerId, Action<Sprite> callback)
			{
				return Load("Partner/medal_" + partnerId, callback);
			}
		}
	}
}
