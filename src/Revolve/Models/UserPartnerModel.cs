/*
 * Creates and updates a user's partner row, taking its defaults from the partner master.
 */
using Revolve.ModelData;
using Revolve.Models.Abstract;

namespace Revolve.Models
{
	/// <summary>
	/// ユーザーの相方
	/// </summary>
	public class UserPartnerModel : ModelAbstract<UserPartnerModelData>
	{
		/// <summary>
		/// 新しく得た相方 (初期衣装、メダル0)
		/// </summary>
		public static UserPartnerModel CreateDefaultData(string partnerId)
		{
			var master = PartnerDataModel.GetPartner(partnerId);
			// The partner ID must exist in the partner table; Medal is not set here.
			return new UserPartnerModelData { PartnerId = partnerId, CostumeId = master.ModelData.DefaultCostumeId }.ToModel<UserPartnerModel, UserPartnerModelData>();
		}

		/// <summary>
		/// メダルを足す
		/// </summary>
		public void AddMedal(int num)
		{
			// A negative num lowers the count; no bound is checked.
			ModelData.Medal += num;
		}

		/// <summary>
		/// 相方のマスター
		/// </summary>
		public PartnerDataModel GetPartnerMasterModel()
		{
			return PartnerDataModel.GetPartner(ModelData.PartnerId);
		}
	}
}
