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
	}
}
