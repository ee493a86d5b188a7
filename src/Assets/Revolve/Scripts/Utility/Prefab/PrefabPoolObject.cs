/*
 * A pool entry whose free state is its own active flag: SetInactiveObject hides it, and IsInactive
 * then reports it free. activeSelf is used, so an object hidden only by an inactive parent still
 * counts as in use.
 */
using UnityEngine;

namespace Assets.Revolve.Scripts.Utility.Prefab
{
	/// <summary>
	/// 使い回すために取っておくプレハブの実体。使い終わると壊さずに隠す
	/// </summary>
	public class PrefabPoolObject : MonoBehaviour
	{
		/// <summary>
		/// 使い終わった（また使える）
		/// </summary>
		public bool IsInactive { get { return !gameObject.activeSelf; } }

		public void SetInactiveObject()
		{
			gameObject.SetActive(false);
		}
	}
}
