using Revolve.ModelData;
using Revolve.Models.Abstract;

namespace Revolve.Models
{
	/// <summary>
	/// プレイヤーのプロフィール
	/// </summary>
	public class ProfileModel : ModelAbstract<ProfileModelData>
	{
	}
}
