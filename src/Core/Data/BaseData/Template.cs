/*
 * Builds data-tree nodes from a JSON resource. Load parses a map whose top-level properties are
 * named templates. Create walks one template recursively, turning nested objects into child nodes
 * and strings into typed values, and builds a fresh tree on each call.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Core.Data.BaseData
{
	/// <summary>
	/// データマップの雛形一つ。値は "型名:既定値"、子の節はオブジェクト。
	/// </summary>
	public class Template
	{
		private readonly JObject body;

		private Template(JObject body)
		{
			this.body = body;
		}

		/// <summary>
		/// リソースのマップを読み、名前ごとの雛形にする
		/// </summary>
		public static Dictionary<string, Template> Load(string mapName)
		{
			var map = JObject.Parse(UnityEngine.Resources.Load<UnityEngine.TextAsset>(mapName).text);
			var result = new Dictionary<string, Template>();
			foreach (var p in map.Properties())
			{
				result[p.Name] = new Template((JObject)p.Value);
			}
			return result;
		}

		public Object Create()
		{
			return Build(body);
		}

		private static Object Build(JObject node)
		{
			var o = new Object();
			foreach (var p in node.Properties())
			{
				if (p.Value is JObject)
				{
					o.AddObject(p.Name, Build((JObject)p.Value));
				}
				else
				{
					var text = (string)p.Value;
					// Splits at the first colon into a type name and default text: "int:5" gives
					// "int" and "5", and text without a colon becomes the type name with an empty
					// default.
					int i = text.IndexOf(':');
					o.AddValue(p.Name, Value.Object.Create(i < 0 ? text : text.Substring(0, i), i < 0 ? string.Empty : text.Substring(i + 1)));
				}
			}
			return o;
		}
	}
}
