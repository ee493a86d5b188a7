/*
 * A node of a tree addressed by slash-separated paths. Child order is kept in objectKeys next to
 * the objects dictionary, and the two must always change together; values live in a separate
 * dictionary with no order. Lookups walk from this node one segment at a time, and Clone makes a
 * deep copy of children and values.
 */
using System.Collections.Generic;
using Core.DependencyInjection;

namespace Core.Data
{
	/// <summary>
	/// データツリーの節。名前付きの子の節と値を持ち、"a/b/c" の道筋で辿れる。
	/// </summary>
	public class Object : IObject
	{
		/// <summary>
		/// Mirrors the keys of objects in insertion order; every add and remove updates both.
		/// </summary>
		private readonly List<string> objectKeys = new List<string>();
		private readonly Dictionary<string, Object> objects = new Dictionary<string, Object>();
		private readonly Dictionary<string, Value.Object> values = new Dictionary<string, Value.Object>();

		public int ObjectCount
		{
			get { return objectKeys.Count; }
		}

		/// <summary>
		/// 子の節の名前（加えた順）
		/// </summary>
		public IEnumerable<string> GetObjectKeys()
		{
			// Returns a copy, so callers can add or remove children while iterating it.
			return objectKeys.ToArray();
		}

		/// <summary>
		/// 子の節（加えた順）
		/// </summary>
		public IEnumerable<Object> GetObjects()
		{
			return objectKeys.ConvertAll(k => objects[k]);
		}

		/// <summary>
		/// 値の名前
		/// </summary>
		public IEnumerable<string> GetValueKeys()
		{
			return values.Keys;
		}

		/// <summary>
		/// 道筋の先の節。無ければnull
		/// </summary>
		public Object GetObject(string path)
		{
			Object node = this;
			// Each segment names one child: "a/b" takes child a, then a's child b; any missing
			// segment gives null.
			foreach (var name in path.Split('/'))
			{
				if (node == null || !node.objects.TryGetValue(name, out node))
				{
					return null;
				}
			}
			return node;
		}

		/// <summary>
		/// 道筋の先の値。無ければnull
		/// </summary>
		public Value.Object GetValue(string path)
		{
			// The last segment is the value name, so "a/b/hp" looks in node "a/b" for "hp"; with
			// no slash, i is -1 and the whole path is the name in this node.
			int i = path.LastIndexOf('/');
			Object node = i < 0 ? this : GetObject(path.Substring(0, i));
			Value.Object v = null;
			if (node != null)
			{
				node.values.TryGetValue(path.Substring(i + 1), out v);
			}
			return v;
		}

		/// <summary>
		/// 値を返す。無ければ型名と既定の文字列で作って加える
		/// </summary>
		public Value.Object SafeGetValue(string name, string typeName, string defaultText)
		{
			var v = GetValue(name);
			if (v == null)
			{
				v = Value.Object.Create(typeName, defaultText);
				AddValue(name, v);
			}
			return v;
		}

		/// <summary>
		/// 子の節を（参照のまま）加える。同じ名前は置き換える
		/// </summary>
		public void AddObject(string key, Object obj)
		{
			// Only new keys are appended to the order, so replacing a child keeps its original
			// position.
			if (!objects.ContainsKey(key))
			{
				objectKeys.Add(key);
			}
			objects[key] = obj;
		}

		public void AddValue(string key, Value.Object v)
		{
			values[key] = v;
		}

		/// <summary>
		/// 道筋の先の節を外す
		/// </summary>
		public void RemoveObject(string path)
		{
			int i = path.LastIndexOf('/');
			Object node = i < 0 ? this : GetObject(path.Substring(0, i));
			string key = path.Substring(i + 1);
			// Remove returns false for a missing key, which leaves the order list untouched.
			if (node != null && node.objects.Remove(key))
			{
				node.objectKeys.Remove(key);
			}
		}

		/// <summary>
		/// 節なら子の節として、値なら値として加える
		/// </summary>
		public void InstanceInjection(string name, object instance)
		{
			// Instances of any other type are ignored.
			if (instance is Object)
			{
				AddObject(name, (Object)instance);
			}
			else if (instance is Value.Object)
			{
				AddValue(name, (Value.Object)instance);
			}
		}

		/// <summary>
		/// 引数をそれぞれ値として加える
		/// </summary>
		public void ArgumentsInjection(Arguments args)
		{
			foreach (var key in args.Keys)
			{
				// An existing value with the same key is overwritten.
				AddValue(key, args.GetValue(key));
			}
		}

		/// <summary>
		/// 値と子の節を複製した新しい節
		/// </summary>
		public Object Clone()
		{
			var o = new Object();
			// Children are cloned in insertion order, so the copy keeps the same order.
			foreach (var key in objectKeys)
			{
				o.AddObject(key, objects[key].Clone());
			}
			foreach (var pair in values)
			{
				o.AddValue(pair.Key, pair.Value.Clone());
			}
			return o;
		}
	}
}
