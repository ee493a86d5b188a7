/*
 * Lazily creates one shared T on the first Instance access; Destroy clears it so the next access
 * builds a fresh one.
 */
namespace Core.Utility
{
	/// <summary>
	/// 最初に参照されたときに作られる、一つだけのインスタンス
	/// </summary>
	public class Singleton<T> where T : new()
	{
		private static T _instance;

		public static T Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new T();
				}
				return _instance;
			}
		}

		/// <summary>
		/// 捨てる。次のInstanceは新しく作られる
		/// </summary>
		public static void Destroy()
		{
			_instance = default(T);
		}
	}
}
