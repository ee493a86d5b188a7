/*
 * Reads key-value settings from the define table, either as text or as an integer.
 */
using Revolve.ModelData;
using Revolve.Models.Abstract;

namespace Revolve.Models
{
	/// <summary>
	/// 汎用の設定値. name列のキーで引く
	/// </summary>
	internal class MasterDefineModel : ModelAbstract<MasterDefineModelData>
	{
		/// <summary>
		/// キーの値. 無ければnull
		/// </summary>
		public static string GetDefineData(string key)
		{
			var model = ModelsUtility.SelectOne<MasterDefineModel, MasterDefineModelData>("define", "name", key);
			return model == null ? null : model.ModelData.DefineData;
		}

		/// <summary>
		/// キーの整数値. 無いか整数でなければdefaultValue
		/// </summary>
		public static int GetIntOrDefault(string key, int defaultValue)
		{
			int value;
			// int.TryParse fails on null, so a missing key also yields defaultValue: "12" gives
			// 12, while "abc" gives defaultValue.
			return int.TryParse(GetDefineData(key), out value) ? value : defaultValue;
		}
	}
}
