/*
 * Reads the rank match point rewards that belong to one reward group in battle_point_reward.
 */
using System.Collections.Generic;
using Revolve.ModelData;
using Revolve.Models.Abstract;

namespace Revolve.Models
{
	/// <summary>
	/// ランクマッチのポイント報酬
	/// </summary>
	public class MasterBattlePointRewardModel : ModelAbstract<MasterBattlePointRewardModelData>
	{
		/// <summary>
		/// 報酬グループの報酬. 取得失敗時はnull
		/// </summary>
		public static List<MasterBattlePointRewardModel> GetAll(int rewardGroupId)
		{
			// The group ID is matched as its decimal text, so 3 becomes "3".
			return ModelsUtility.Select<MasterBattlePointRewardModel, MasterBattlePointRewardModelData>("battle_point_reward", "group_id", rewardGroupId.ToString());
		}
	}
}
