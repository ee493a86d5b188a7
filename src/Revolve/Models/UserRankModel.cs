/*
 * Loads the user_rank rows sorted by Rank and answers rank questions from them: the highest rank a
 * total experience reaches, the top rank number, and the row after the current one. Every call
 * reloads and re-sorts the rows.
 */
using System.Collections.Generic;
using System.Linq;
using Revolve.ModelData;
using Revolve.Models.Abstract;

namespace Revolve.Models
{
	/// <summary>
	/// ユーザーランク
	/// </summary>
	public class UserRankModel : ModelAbstract<UserRankModelData>
	{
		static List<UserRankModel> GetAll()
		{
			return ModelsUtility.Select<UserRankModel, UserRankModelData>("user_rank").OrderBy(x => x.ModelData.Rank).ToList();
		}

		/// <summary>
		/// 累計経験値で届いている一番上のランク
		/// </summary>
		public static UserRankModel ExpToRankModel(int exp)
		{
			var list = GetAll();
			// Example: with TotalExp thresholds 0, 100 and 300, exp 150 picks the 100 row. Exp
			// below every threshold falls back to the first row.
			return list.LastOrDefault(x => x.ModelData.TotalExp <= exp) ?? list.First();
		}

		/// <summary>
		/// 最大ランク
		/// </summary>
		public static int GetMaxRank()
		{
			return GetAll().Max(x => x.ModelData.Rank);
		}

		/// <summary>
		/// 次のランク. 最大ランクならnull
		/// </summary>
		public UserRankModel GetNextRankModel()
		{
			return GetAll().FirstOrDefault(x => x.ModelData.Rank == ModelData.Rank + 1);
		}
	}
}
