using System;
using System.Collections.Generic;
using UnityEngine;

namespace LANLEDOR.List
{
	/// <summary>
	/// 縦に並ぶリスト。GetListItemName(番号) が null を返すまで、番号ごとにその名前(Resourcesのパス)のプレハブを項目にする。
	/// 項目を作ったとき ListItemInitialize、描くたびに ListItemInjection を呼ぶ。同じプレハブの項目は描き直しで使い回す。
	/// </summary>
	public class ListLight : FlexibleContent
	{
		public Func<int, string> GetListItemName;
		public Action<int, GameObject> ListItemInitialize;
		public Action<int, GameObject> ListItemInjection;

		private readonly List<string> itemNames = new List<string>();

		public void ReDraw()
		{
			int index = 0;
			for (string itemName; (itemName = GetListItemName(index)) != null; index++)
			{
				if (index == ItemList.Count)
				{
					ItemList.Add(null);
					itemNames.Add(null);
				}
				if (itemNames[index] != itemName)
				{
					if (ItemList[index] != null) Destroy(ItemList[index]);
					ItemList[index] = Instantiate(Resources.Load<GameObject>(itemName), transform, false);
					itemNames[index] = itemName;
					ListItemInitialize(index, ItemList[index]);
				}
				ListItemInjection(index, ItemList[index]);
			}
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
