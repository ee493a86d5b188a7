/*
 * Tile list filled by AddItem, which parents each item under this object while keeping its local
 * layout values; ResizeScrollArea lays out the tiles after items are added.
 */
using UnityEngine;

namespace LANLEDOR.List
{
	/// <summary>
	/// 項目を足していくタイルのリスト
	/// </summary>
	public class TileList : FlexibleTileContent
	{
		public void AddItem(GameObject item)
		{
			ItemList.Add(item);
			item.transform.SetParent(transform, false);
		}

		/// <summary>
		/// 項目を並べ、スクロールする中身の大きさを合わせる
		/// </summary>
		public void ResizeScrollArea()
		{
			ReSize();
		}
	}
}
