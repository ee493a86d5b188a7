using Revolve.ModelData;
using Revolve.Models.Abstract;

namespace Revolve.Models
{
	/// <summary>
	/// パック
	/// </summary>
	public class MasterPackModel : ModelAbstract<MasterPackModelData>
	{
	}
}
