/*
 * Sets the required Image's sprite from Resources "Item/<name>": itemId "1001" with an empty
 * imageName loads "Item/1001"; a missing resource leaves a null sprite.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// アイテムのアイコン画像
/// </summary>
[RequireComponent(typeof(Image))]
public class ItemImageIcon : MonoBehaviour
{
	/// <summary>
	/// Item/画像名 の画像を出す。画像名が空ならアイテムIDを画像名にする
	/// </summary>
	public void SetItem(string itemId, string imageName)
	{
		GetComponent<Image>().sprite = Resources.Load<Sprite>("Item/" + (string.IsNullOrEmpty(imageName) ? itemId : imageName));
	}
}
