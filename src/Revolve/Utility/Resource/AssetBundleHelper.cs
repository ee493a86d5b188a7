using System;
using System.Collections;
using UnityEngine;

namespace Revolve.Utility.Resource
{
	/// <summary>
	/// アセットバンドルの画像の読み込み
	/// </summary>
	public static partial class AssetBundleHelper
	{
		/// <summary>
		/// どの種類のIDでもよいアイコン画像 (Item/ID)
		/// </summary>
		public static IEnumerator LoadFlexible(string id, Action<Sprite> callback)
		{
			var request = Resources.LoadAsync<Sprite>("Item/" + id);
			yield return request;
			callback((Sprite)request.asset);
		}
	}
}
