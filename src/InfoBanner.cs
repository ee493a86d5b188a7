/*
 * Loads a banner sprite through AssetBundleHelper as a coroutine and assigns it to the required
 * Image only when the load callback delivers it.
 */
using Revolve.Utility.Resource;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// お知らせのバナー画像
/// </summary>
[RequireComponent(typeof(Image))]
public class InfoBanner : MonoBehaviour
{
	/// <summary>
	/// バナーを読み込み、読めたら出す
	/// </summary>
	public void SetBanner(string imagePath)
	{
		// The coroutine belongs to this component, so it stops if the object is disabled or
		// destroyed before loading ends.
		StartCoroutine(AssetBundleHelper.Banner.LoadEvent(imagePath, sprite => GetComponent<Image>().sprite = sprite));
	}
}
