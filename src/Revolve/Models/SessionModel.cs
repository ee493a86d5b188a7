using Revolve.ModelData;
using Revolve.Models.Abstract;

namespace Revolve.Models
{
	/// <summary>
	/// ログインセッション
	/// </summary>
	public class SessionModel : ModelAbstract<SessionModelData>
	{
	}
}
