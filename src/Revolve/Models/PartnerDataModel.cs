/*
 * Finds the partner row with a given partner ID, giving the first match or null.
 */
using Revolve.ModelData;
using Revolve.Models.Abstract;

namespace Revolve.Models
{
	/// <summary>
	/// 相方のマスター
	/// </summary>
	public class PartnerDataModel : ModelAbstract<PartnerDataModelData>
	{
		/// <summary>
		/// 相方IDの相方. 無ければnull
		/// </summary>
		public static PartnerDataModel GetPartner(string partnerId)
		{
			return ModelsUtility.SelectOne<PartnerDataModel, PartnerDataModelData>("partner", "partner_id", partnerId);
		}
	}
}
