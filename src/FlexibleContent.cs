/*
 * Lays out ItemList as this object's children in order, one item per row or all in one row, and
 * sizes itself to the result. ReSize must be called after the list changes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ItemList の項目を自分の子に順に並べ(縦一列、horizontal なら横一列)、自分の大きさを項目に合わせる
/// </summary>
public class FlexibleContent : MonoBehaviour
{
	[SerializeField]
	private bool horizontal;
	[SerializeField]
	private float spacing;

	public List<GameObject> ItemList = new List<GameObject>();

	/// <summary>
	/// 並べる順を決める(無ければ ItemList の順)
	/// </summary>
	public Func<List<GameObject>, List<GameObject>> OnListSort;

	/// <summary>
	/// 一行に並べる数
	/// </summary>
	protected virtual int Columns
	{
		get { return horizontal ? int.MaxValue : 1; }
	}

	/// <summary>
	/// 子をすべて消し、ItemList を空にする
	/// </summary>
	public void DeleteChildren()
	{
		// Destroy takes effect at the end of the frame, so the children still exist until then.
		foreach (Transform child in transform) Destroy(child.gameObject);
		ItemList.Clear();
	}

	/// <summary>
	/// 項目を並べ直して大きさを合わせる。top・bottom は上下の余白
	/// </summary>
	public void ReSize(int top = 0, int bottom = 0)
	{
		var items = OnListSort != null ? OnListSort(ItemList) : ItemList;
		float x = 0, y = top, width = 0, rowHeight = 0;
		for (int i = 0; i < items.Count; i++)
		{
			var item = (RectTransform)items[i].transform;
			item.SetParent(transform, false);
			item.SetSiblingIndex(i);
			// Columns is 1 when vertical, so every item after the first starts a new row;
			// int.MaxValue never wraps.
			if (i > 0 && i % Columns == 0)
			{
				y += rowHeight + spacing;
				x = rowHeight = 0;
			}
			item.anchoredPosition = new Vector2(x, -y);
			x += item.sizeDelta.x * item.localScale.x + spacing;
			// The width leaves out the trailing spacing: two 100-wide items with spacing 10 sit at
			// 0 and 110, giving a width of 210.
			width = Mathf.Max(width, x - spacing);
			rowHeight = Mathf.Max(rowHeight, item.sizeDelta.y * item.localScale.y);
		}
		((RectTransform)transform).sizeDelta = new Vector2(width, y + rowHeight + bottom);
	}
}
