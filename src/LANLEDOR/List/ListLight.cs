/*
 * Keeps ItemList and itemNames aligned index for index. ReDraw walks indexes until the name
 * callback returns null, rebuilds only rows whose prefab name changed, injects data into every
 * row, then trims extra rows and calls ReSize. Update finishes two deferred jobs: it re-injects
 * rows created in the previous frame and draws once automatically.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LANLEDOR.List
{
	/// <summary>
	/// 縦に並ぶリスト。GetListItemName(番号) が null を返すまで、番号ごとにその名前(Resourcesのパス)のプレハブを項目にする。
	/// 項目を作ったとき ListItemInitialize、描くたびに ListItemInjection を呼ぶ。同じプレハブの項目は描き直しで使い回す。
	/// 一度も描いていなければ、最初の項目が出てきたフレームに自分で描く。
	/// 新しく作った項目は、その Start(表示を初期に戻すことがある)の後のフレームでもう一度 ListItemInjection を呼ぶ。
	/// </summary>
	public class ListLight : FlexibleContent
	{
		public Func<int, string> GetListItemName;
		public Action<int, GameObject> ListItemInitialize;
		public Action<int, GameObject> ListItemInjection;

		/// <summary>
		/// Same length and order as ItemList; holds the prefab name each row was built from.
		/// </summary>
		private readonly List<string> itemNames = new List<string>();
		private bool drawn;
		private readonly List<GameObject> created = new List<GameObject>();

		void Update()
		{
			foreach (var item in created)
			{
				// Looked up again because a later ReDraw may have destroyed or moved the row; -1
				// skips it.
				int index = ItemList.IndexOf(item);
				if (index >= 0) ListItemInjection(index, item);
			}
			created.Clear();
			if (!drawn && GetListItemName != null && GetListItemName(0) != null) ReDraw();
		}

		public void ReDraw()
		{
			drawn = true;
			int index = 0;
			for (string itemName; (itemName = GetListItemName(index)) != null; index++)
			{
				if (index == ItemList.Count)
				{
					// Null placeholders grow both lists, and a null name never equals a real one,
					// so the next check builds the row.
					ItemList.Add(null);
					itemNames.Add(null);
				}
				if (itemNames[index] != itemName)
				{
					if (ItemList[index] != null) Destroy(ItemList[index]);
					ItemList[index] = Instantiate(Resources.Load<GameObject>(itemName), transform, false);
					itemNames[index] = itemName;
					// ListItemInitialize and ListItemInjection are called without null checks, so
					// both must be set before the first draw.
					ListItemInitialize(index, ItemList[index]);
					created.Add(ItemList[index]);
				}
				ListItemInjection(index, ItemList[index]);
			}
			// Removes rows from the end down to the first unused index: with 5 rows and 3 names,
			// index is 3, so rows 4 and then 3 go.
			for (int i = ItemList.Count - 1; i >= index; i--)
			{
				Destroy(ItemList[i]);
				ItemList.RemoveAt(i);
				itemNames.RemoveAt(i);
			}
			ReSize();
		}
	}
}
