/*
 * Adds GetActive to GameObject, reading only the object's own active flag and ignoring its
 * parents.
 */
using UnityEngine;

namespace Revolve.Utility
{
	public static class GameObjectExtension
	{
		/// <summary>
		/// 自分自身がアクティブか(親は見ない)
		/// </summary>
		public static bool GetActive(this GameObject gameObject)
		{
			return gameObject.activeSelf;
		}
	}
}
