/*
 * Keeps a shuffled copy of an array: Mix reorders the copy in place, and ToList snapshots the
 * current order.
 */
using System.Collections.Generic;

namespace Core.Utility
{
	/// <summary>
	/// 配列の写しを混ぜる
	/// </summary>
	public class ArrayMixer<T>
	{
		private static readonly System.Random random = new System.Random();
		private readonly T[] items;

		public ArrayMixer(T[] items)
		{
			// Array.Clone makes a shallow copy, so the order of the caller's array is never
			// changed.
			this.items = (T[])items.Clone();
		}

		/// <summary>
		/// 並びを無作為に入れ替える（Fisher-Yates）
		/// </summary>
		public void Mix()
		{
			for (int i = items.Length - 1; i > 0; i--)
			{
				int j = random.Next(i + 1);
				T t = items[i];
				items[i] = items[j];
				items[j] = t;
			}
		}

		public List<T> ToList()
		{
			return new List<T>(items);
		}
	}
}
