using System;
using System.Collections;
using UnityEngine;

namespace Revolve.Utility.Resource
{
	/// <summary>
	/// アセットバンドルの画像・エフェクトを読み込む。名前から道筋を作り、読めたら渡す。
	/// </summary>
	public static class AssetBundleHelper
	{
		private static IEnumerator Load<T>(string path, Action<T> onLoaded) where T : UnityEngine.Object
		{
			var req = Resources.LoadAsync<T>(path);
			yield return req;
			onLoaded((T)req.asset);
		}

		public static class Partner
		{
			public static IEnumerator LoadIngameBustshot(string partnerId, string costumeId, int face, Action<Sprite> onLoaded)
			{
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

			public static IEnumerator LoadFullImage(string partnerId, string costumeId, Action<Texture2D> onLoaded)
			{
				return Load(string.Format("Partner/{0}/{1}/full", partnerId, costumeId), onLoaded);
			}
		}

		public static class Card
		{
			public static IEnumerator LoadAnima(string imageId, Action<Sprite> onLoaded)
			{
				return Load(string.Format("Card/Anima/{0}", imageId), onLoaded);
			}

			public static IEnumerator LoadThumbSmall(string imageId, Action<Sprite> onLoaded)
			{
				return Load(string.Format("Card/ThumbSmall/{0}", imageId), onLoaded);
			}
		}

		public static class Adv
		{
			public static IEnumerator LoadBg(string bgId, Action<Texture2D> onLoaded)
			{
				return Load(string.Format("Adv/Bg/{0}", bgId), onLoaded);
			}
		}

		public static class Effect
		{
			/// <summary>
			/// SPFXのプレハブ（Spfx/名前）
			/// </summary>
			public static IEnumerator LoadSpfxEffect(string name, Action<GameObject> onLoaded)
			{
				return Load(string.Format("Spfx/{0}", name), onLoaded);
			}
		}
	}
}
