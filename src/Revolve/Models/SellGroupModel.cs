using Revolve.ModelData;
using Revolve.Models.Abstract;

namespace Revolve.Models
{
	/// <summary>
	/// 売却グループ
	/// </summary>
	public class SellGroupModel : ModelAbstract<SellGroupModelData>
	{
	}
}
