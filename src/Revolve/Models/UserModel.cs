using Revolve.ModelData;
using Revolve.Models.Abstract;

namespace Revolve.Models
{
	/// <summary>
	/// ユーザー
	/// </summary>
	public class UserModel : ModelAbstract<UserModelData>
	{
	}
}
