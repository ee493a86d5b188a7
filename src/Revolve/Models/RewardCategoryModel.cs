/*
 * Finds the reward_category row whose name column equals the given name, or null.
 */
using Revolve.ModelData;
using Revolve.Models.Abstract;

namespace Revolve.Models
{
	/// <summary>
	/// 報酬カテゴリ
	/// </summary>
	public class RewardCategoryModel : ModelAbstract<RewardCategoryModelData>
	{
		/// <summary>
		/// カテゴリ名のカテゴリ. 無ければnull
		/// </summary>
		public static RewardCategoryModel GetRewardCategoryModel(string name)
		{
			return ModelsUtility.SelectOne<RewardCategoryModel, RewardCategoryModelData>("reward_category", "name", name);
		}
	}
}
