using System;
using System.Collections;
using Revolve.Models;
using UnityEngine;

namespace Revolve.Utility.Resource
{
	/// <summary>
	/// 画像アセットの読み込み。種類ごとの置き場から非同期に読み、読めたらコールバックに渡す
	/// </summary>
	public static partial class AssetBundleHelper
	{
		static IEnumerator Load<T>(string path, Action<T> callback) where T : UnityEngine.Object
		{
			var request = Resources.LoadAsync<T>(path);
			yield return request;
			callback((T)request.asset);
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

		/// <summary>
		/// カードの画像
		/// </summary>
		public static class Card
		{
			/// <summary>
			/// カードの小さいサムネイル
			/// </summary>
			public static IEnumerator LoadThumbSmall(CardModel card, Action<Sprite> onLoad)
			{
				return Load("Card/ThumbSmall/" + card.ModelData.CardImageId, onLoad);
			}
		}

		/// <summary>
		/// 相方の画像
		/// </summary>
		public static class Partner
		{
			/// <summary>
			/// 相方の衣装ごとの全身画像
			/// </summary>
			public static IEnumerator LoadFullImage(string partnerId, string costumeId, Action<Texture2D> callback)
			{
				return Load(string.Format("Partner/FullImage/{0}_{1}", partnerId, costumeId), callback);
			}

			/// <summary>
			/// 相方のメダル
			/// </summary>
			public static IEnumerator LoadMedal(string partnerId, Action<Sprite> callback)
			{
				return Load("Partner/medal_" + partnerId, callback);
			}
		}

		/// <summary>
		/// シナリオの画像
		/// </summary>
		public static class Adv
		{
			public static IEnumerator LoadBg(string bgName, Action<Texture2D> callback)
			{
				return Load("Adv/Bg/" + bgName, callback);
			}
		}

		/// <summary>
		/// バナー画像
		/// </summary>
		public static class Banner
		{
			/// <summary>
			/// イベントのバナー
			/// </summary>
			public static IEnumerator LoadEvent(string bannerName, Action<Sprite> callback)
			{
				return Load("Banner/Event/" + bannerName, callback);
			}
		}
	}
}
