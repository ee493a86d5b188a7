/*
 * Keeps one instance of prefab under this object. Awake creates it, and GetInstance or GetScript
 * create it earlier if asked first, e.g. from another object's Awake.
 */
using UnityEngine;

namespace Assets.Revolve.Scripts.Utility.Prefab
{
	/// <summary>
	/// prefab を自分の子に作る(Awake、またはそれより先に求められたとき)
	/// </summary>
	public class PrefabLoader : MonoBehaviour
	{
		[SerializeField]
		private GameObject prefab;

		private GameObject instance;

		void Awake()
		{
			PrefabLoad();
		}

		public void PrefabLoad()
		{
			// The guard makes every later call do nothing.
			if (instance != null) return;
			instance = Instantiate(prefab, transform, false);
			// Replaces the default instance name, which Unity gives a "(Clone)" suffix, with the
			// prefab's name.
			instance.name = prefab.name;
		}

		public GameObject GetInstance()
		{
			PrefabLoad();
			return instance;
		}

		public T GetScript<T>()
		{
			return GetInstance().GetComponent<T>();
		}
	}
}
