/*
 * A named command that carries string key/value pairs in two parallel lists, where keys[i] belongs
 * to values[i]. Typed getters parse the stored text and fall back to the type's default when the
 * key is missing or the text does not parse. The object round-trips through Newtonsoft.Json.
 */
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json;

namespace Core.Command.Communication
{
	/// <summary>
	/// 命令名と、キーと値の文字列の組からなる命令。JSONでやり取りする。
	/// </summary>
	public class JSONCommunicateObject
	{
		public string name;
		public List<string> keys = new List<string>();
		public List<string> values = new List<string>();

		public void SetName(string name)
		{
			this.name = name;
		}

		/// <summary>
		/// 同じキーがあれば上書きする
		/// </summary>
		public void SetValue(string key, string value)
		{
			int i = keys.IndexOf(key);
			if (i < 0)
			{
				keys.Add(key);
				values.Add(value);
			}
			else
			{
				values[i] = value;
			}
		}

		/// <summary>
		/// キーが無ければnull
		/// </summary>
		public string GetValue(string key)
		{
			int i = keys.IndexOf(key);
			return i < 0 ? null : values[i];
		}

		public int GetValueToInteger(string key)
		{
			int v;
			// TryParse leaves v at 0 when the key is missing (null) or the text is not an integer;
			// the invariant culture makes parsing the same on every locale.
			int.TryParse(GetValue(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out v);
			return v;
		}

		public float GetValueToFloat(string key)
		{
			float v;
			// "2.5" gives 2.5 under any locale; missing or bad text gives 0.
			float.TryParse(GetValue(key), NumberStyles.Float, CultureInfo.InvariantCulture, out v);
			return v;
		}

		public bool GetValueToBoolean(string key)
		{
			bool v;
			// Only "true" or "false", in any letter case, parses; anything else gives false.
			bool.TryParse(GetValue(key), out v);
			return v;
		}

		public string ConvertToJson()
		{
			return JsonConvert.SerializeObject(this);
		}

		public void ConvertFromJson(string json)
		{
			// Replace makes the lists from the JSON replace the current ones instead of being
			// appended to them.
			JsonConvert.PopulateObject(json, this, new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace });
		}
	}
}
