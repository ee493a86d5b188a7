/*
 * Reads the partner_reward rows of one group, matched by text ID; the list is null when the read
 * fails.
 */
using System.Collections.Generic;
using Revolve.ModelData;
using Revolve.Models.Abstract;

namespace Revolve.Models
{
	/// <summary>
	/// 相方のメダルで交換できる報酬
	/// </summary>
	public class PartnerRewardModel : ModelAbstract<PartnerRewardModelData>
	{
		/// <summary>
		/// 報酬グループの報酬
		/// </summary>
		public static List<PartnerRewardModel> GetPartnerReward(string groupId)
		{
			return ModelsUtility.Select<PartnerRewardModel, PartnerRewardModelData>("partner_reward", "group_id", groupId);
		}
	}
}
