using Revolve.ModelData;
using Revolve.Models.Abstract;

namespace Revolve.Models
{
	/// <summary>
	/// ユーザーの交換履歴
	/// </summary>
	public class UserExchangeModel : ModelAbstract<UserExchangeModelData>
	{
	}
}
