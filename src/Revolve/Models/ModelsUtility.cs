/*
 * Shared helpers that read rows from DbModel tables and wrap them as models, plus a helper that
 * copies model lists.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Revolve.DbModels;
using Revolve.ModelData.Abstract;
using Revolve.Models.Abstract;

namespace Revolve.Models
{
	/// <summary>
	/// モデル共通の処理
	/// </summary>
	public static class ModelsUtility
	{
		/// <summary>
		/// データごと複製したモデルのリスト
		/// </summary>
		public static List<TModel> ModelListCopy<TModel, TData>(List<TModel> list) where TModel : ModelAbstract<TData>, new() where TData : ModelDataAbstract
		{
			// Each row is round-tripped through JSON, so the copies share no objects with the
			// originals but keep only what Newtonsoft.Json serializes.
			return list.Select(x => JsonConvert.DeserializeObject<TData>(JsonConvert.SerializeObject(x.ModelData)).ToModel<TModel, TData>()).ToList();
		}

		/// <summary>
		/// テーブルのkey列がvalueの行をモデルにする. keyが無ければ全件. 取得失敗時はnull
		/// </summary>
		public static List<TModel> Select<TModel, TData>(string table, string key = null, string value = null) where TModel : ModelAbstract<TData>, new() where TData : ModelDataAbstract, new()
		{
			// With no key every row is read; otherwise only rows whose key column equals value are
			// read.
			var list = key == null ? DbModel.SimpleSelectAll<TData>(table) : DbModel.SimpleSelect<TData>(table, key, value);
			return list == null ? null : list.Select(x => x.ToModel<TModel, TData>()).ToList();
		}

		/// <summary>
		/// 条件に合う最初の行のモデル. 無ければnull
		/// </summary>
		public static TModel SelectOne<TModel, TData>(string table, string key, string value) where TModel : ModelAbstract<TData>, new() where TData : ModelDataAbstract, new()
		{
			var list = Select<TModel, TData>(table, key, value);
			// Both a failed read, which gives a null list, and an empty result give null.
			return list == null ? null : list.FirstOrDefault();
		}
	}
}
