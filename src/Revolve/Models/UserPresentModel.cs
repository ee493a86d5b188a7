using Revolve.ModelData;
using Revolve.Models.Abstract;
using Revolve.Utility;

namespace Revolve.Models
{
	/// <summary>
	/// ユーザーのプレゼント
	/// </summary>
	public class UserPresentModel : ModelAbstract<UserPresentModelData>
	{
		/// <summary>
		/// 未受取か
		/// </summary>
		public bool IsNotYetReceived()
		{
			return ModelData.ReceiveFlag == 0;
		}

		/// <summary>
		/// ロック中か
		/// </summary>
		public bool IsLock()
		{
			return 0 < ModelData.LockFlag;
		}

		/// <summary>
		/// 受取済みにし、中身をユーザーのデータに足す
		/// </summary>
		public void ReceivePresent()
		{
			ModelData.ReceiveFlag = 1;
			ReceiveManager.RecieveItem(ModelData.ItemId, ModelData.Num);
		}
	}
}
