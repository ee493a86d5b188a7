using Revolve.ModelData;
using Revolve.Models.Abstract;

namespace Revolve.Models
{
	/// <summary>
	/// クエストの敵CPU
	/// </summary>
	public class QuestCpuModel : ModelAbstract<QuestCpuModelData>
	{
		/// <summary>
		/// CPU IDのCPU. 無ければnull
		/// </summary>
		public static QuestCpuModel GetCpu(string cpuId)
		{
			return ModelsUtility.SelectOne<QuestCpuModel, QuestCpuModelData>("quest_cpu", "cpu_id", cpuId);
		}
	}
}
