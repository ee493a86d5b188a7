/*
 * Looks up rank match ranks within one group. It always reads the group's rows sorted by Rank in
 * ascending order, so Last and First mean the highest and the lowest rank.
 */
using System.Collections.Generic;
using System.Linq;
using Revolve.ModelData;
using Revolve.Models.Abstract;

namespace Revolve.Models
{
	/// <summary>
	/// ランクマッチのランク
	/// </summary>
	public class MasterBattleRankModel : ModelAbstract<MasterBattleRankModelData>
	{
		static List<MasterBattleRankModel> GetGroup(int group)
		{
			return ModelsUtility.Select<MasterBattleRankModel, MasterBattleRankModelData>("battle_rank", "group_id", group.ToString())
				.OrderBy(x => x.ModelData.Rank).ToList();
		}

		/// <summary>
		/// ポイントで届いている一番上のランク
		/// </summary>
		public static MasterBattleRankModel NeedPointToRankModel(int point, int group)
		{
			var list = GetGroup(group);
			// Takes the highest rank whose NeedPoint is at most the point, or the lowest rank when
			// none is reached. For example, NeedPoints 0, 100 and 300 with 150 points give the
			// second rank. The group must have rows.
			return list.LastOrDefault(x => x.ModelData.NeedPoint <= point) ?? list.First();
		}

		/// <summary>
		/// 最大ランク
		/// </summary>
		public static int GetMaxRank(int group)
		{
			return GetGroup(group).Max(x => x.ModelData.Rank);
		}

		/// <summary>
		/// step上のランク. 無ければnull
		/// </summary>
		public MasterBattleRankModel GetNextRankModel(int step, int group)
		{
			// Matches exactly Rank plus step in the given group, which may differ from this row's
			// GroupId.
			return GetGroup(group).FirstOrDefault(x => x.ModelData.Rank == ModelData.Rank + step);
		}

		/// <summary>
		/// 一つ上のランク. 無ければnull
		/// </summary>
		public MasterBattleRankModel GetNextRankModel()
		{
			return GetNextRankModel(1, ModelData.GroupId);
		}

		/// <summary>
		/// ランクグループがn上のランク (最上位のグループで止まる)
		/// </summary>
		public MasterBattleRankModel GetNextGroupRankModel(int n, int group)
		{
			// Last picks the highest-ranked row whose RankGroup is at most this RankGroup plus n;
			// the group must hold such a row.
			return GetGroup(group).Last(x => x.ModelData.RankGroup <= ModelData.RankGroup + n);
		}
	}
}
