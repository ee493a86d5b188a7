using System;
using System.Collections;
using Revolve.Models;
using UnityEngine;

namespace Revolve.Utility.Resource
{
	/// <summary>
	/// アセットバンドルの画像の読み込み
	/// </summary>
	public static class AssetBundleHelper
	{
		/// <summary>
		/// カードの画像
		/// </summary>
		public static class Card
		{
			/// <summary>
			/// カードの小さいサムネイルを読み込み、読めたらonLoadに渡す
			/// </summary>
			public static IEnumerator LoadThumbSmall(CardModel card, Action<Sprite> onLoad)
			{
				var request = Resources.LoadAsync<Sprite>("Card/ThumbSmall/" + card.ModelData.CardImageId);
				yield return request;
				onLoad(request.asset as Sprite);
			}
		}
	}
}
