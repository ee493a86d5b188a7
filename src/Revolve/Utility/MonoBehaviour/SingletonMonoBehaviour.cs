/*
 * Generic base for MonoBehaviours that should exist once per type. A static field caches the
 * instance, Instance falls back to a scene search, and Awake destroys any later copy. Subclasses
 * hook in through OnAwake and OnStart instead of overriding Awake and Start.
 */
using UnityEngine;

namespace Revolve.Utility.MonoBehaviour
{
	/// <summary>
	/// シーンに一つだけ置くMonoBehaviourの基底。二つ目は破棄される。
	/// </summary>
	public class SingletonMonoBehaviour<T> : UnityEngine.MonoBehaviour where T : UnityEngine.MonoBehaviour
	{
		private static T _instance;

		/// <summary>
		/// The live instance, or null when none exists.
		/// </summary>
		public static T Instance
		{
			get
			{
				if (_instance == null)
				{
					// The scene is searched only while nothing is cached, and the result is still
					// null when no object of T exists.
					_instance = (T)FindObjectOfType(typeof(T));
				}
				return _instance;
			}
		}

		protected virtual void Awake()
		{
			// A second copy destroys its own GameObject and skips OnAwake, leaving the first
			// instance in place.
			if (_instance != null && _instance != this)
			{
				Destroy(gameObject);
				return;
			}
			_instance = this as T;
			OnAwake();
		}

		protected virtual void Start()
		{
			OnStart();
		}

		protected virtual void OnAwake() { }

		protected virtual void OnStart() { }

		/// <summary>
		/// シーンを跨いで残す
		/// </summary>
		public void KeepDestory()
		{
			DontDestroyOnLoad(gameObject);
		}

		/// <summary>
		/// 現在のシーンに戻し、次のシーン読み込みで破棄されるようにする
		/// </summary>
		public void UnKeepDestory()
		{
			UnityEngine.SceneManagement.SceneManager.MoveGameObjectToScene(gameObject, UnityEngine.SceneManagement.SceneManager.GetActiveScene());
		}

		/// <summary>
		/// インスタンスがあれば破棄する
		/// </summary>
		public static void Remove()
		{
			if (Instance != null)
			{
				Destroy(Instance.gameObject);
				// The cache is cleared at once because Destroy only takes effect later in the
				// frame.
				_instance = null;
			}
		}
	}
}
