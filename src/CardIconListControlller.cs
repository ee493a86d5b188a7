/*
 * Rebuilds a tile list with one instantiated prefab per card. SetCardList must be called before
 * ReloadList, which deletes the old children, adds each item, lets a subclass fill it via SetData,
 * and then resizes the scroll area.
 */
using System.Collections.Generic;
using LANLEDOR.List;
using Revolve.Models;
using UnityEngine;

/// <summary>
/// カードの一覧。ReloadListでカード1枚に1つ項目を作り直し、SetDataで中身を入れる
/// </summary>
public class CardIconListControlller : MonoBehaviour
{
	[SerializeField]
	private TileList tileList;

	[SerializeField]
	private GameObject itemPrefab;

	protected List<CardModel> cardList;

	public void SetCardList(List<CardModel> cardList)
	{
		this.cardList = cardList;
	}

	public void ReloadList()
	{
		tileList.DeleteChildren();
		for (int i = 0; i < cardList.Count; i++)
		{
			var item = Instantiate(itemPrefab);
			tileList.AddItem(item);
			SetData(item, i);
		}
		tileList.ResizeScrollArea();
	}

	/// <summary>
	/// Empty here; subclasses override it to fill the item for this index of cardList.
	/// </summary>
	protected virtual void SetData(GameObject obj, int index)
	{
	}
}
