/*
 * Singleton holding the root node of the battle data tree. It passes path lookups and removals to
 * the root and places new subtrees under top-level keys.
 */
namespace Core.Data
{
	/// <summary>
	/// バトルのデータツリーの根
	/// </summary>
	public class Manager : Utility.Singleton<Manager>
	{
		private readonly Object root = new Object();

		public Object GetObject(string path)
		{
			return root.GetObject(path);
		}

		public Value.Object GetValue(string path)
		{
			return root.GetValue(path);
		}

		/// <summary>
		/// Factoryの雛形から作った節を置く
		/// </summary>
		public void Set(string key, string templateName, int n)
		{
			// Requires Factory setup to have run; an existing key is replaced.
			root.AddObject(key, Utility.Singleton<Factory>.Instance.Generate(templateName, n));
		}

		public void Set(string key, Object obj)
		{
			// Stores the reference itself, so later edits to obj show up in the tree.
			root.AddObject(key, obj);
		}

		public void RemoveObject(string path)
		{
			root.RemoveObject(path);
		}
	}
}
