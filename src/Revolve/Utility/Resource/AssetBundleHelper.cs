/*
 * Builds a Resources path for each kind of image, effect prefab or banner, loads it with
 * Resources.LoadAsync inside a coroutine, and hands the cast asset to the callback. Every public
 * method just returns the enumerator from Load, so nothing loads until the caller runs it, for
 * example with StartCoroutine. Nested static classes group the paths by category: cards, partners,
 * scenario backgrounds, effects and banners.
 */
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
			// The callback always runs once. When nothing exists at the path, request.asset is
			// null and null is passed; an asset of another type makes the cast throw.
			callback((T)request.asset);
		}

		/// <summary>
		/// ランクのアイコン
		/// </summary>
		public static IEnumerator LoadRankImage(string rankNo, Action<Sprite> callback)
		{
			// Example: rankNo "3" loads Rank/rank_3.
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
				// Loads by the card's CardImageId, so cards that share an image get the same
				// sprite.
				return LoadThumbSmall(card.ModelData.CardImageId, onLoad);
			}

			public static IEnumerator LoadThumbSmall(string imageId, Action<Sprite> onLoaded)
			{
				return Load("Card/ThumbSmall/" + imageId, onLoaded);
			}

			public static IEnumerator LoadAnima(string imageId, Action<Sprite> onLoaded)
			{
				return Load("Card/Anima/" + imageId, onLoaded);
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
				// Loads as Texture2D, unlike the other partner images, which load as Sprite.
				// Example: partner a with costume b gives Partner/FullImage/a_b.
				return Load(string.Format("Partner/FullImage/{0}_{1}", partnerId, costumeId), callback);
			}

			public static IEnumerator LoadIngameBustshot(string partnerId, string costumeId, int face, Action<Sprite> onLoaded)
			{
				// The face number is zero-padded to three digits, so face 7 gives
				// Partner/{partner}/{costume}/bustshot_007.
				return Load(string.Format("Partner/{0}/{1}/bustshot_{2:000}", partnerId, costumeId, face), onLoaded);
			}

			public static IEnumerator LoadCutin(string partnerId, string costumeId, Action<Sprite> onLoaded)
			{
				return Load(string.Format("Partner/{0}/{1}/cutin", partnerId, costumeId), onLoaded);
			}

			public static IEnumerator LoadThumbnail(string partnerId, string costumeId, Action<Sprite> onLoaded)
			{
				return Load(string.Format("Partner/{0}/{1}/thumbnail", partnerId, costumeId), onLoaded);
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
				// Backgrounds load as Texture2D rather than Sprite.
				return Load("Adv/Bg/" + bgName, callback);
			}
		}

		public static class Effect
		{
			/// <summary>
			/// SPFXのプレハブ（Spfx/名前）
			/// </summary>
			public static IEnumerator LoadSpfxEffect(string name, Action<GameObject> onLoaded)
			{
				// Passes the prefab asset itself, so making an instance is left to the callback.
				return Load("Spfx/" + name, onLoaded);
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
