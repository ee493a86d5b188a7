/*
 * Base of the mission kinds; ModelData is typed as the abstract mission row, so subclasses cast
 * it.
 */
using Revolve.ModelData.Abstract;
using Revolve.Models.Abstract;

namespace Revolve.Models
{
	/// <summary>
	/// ミッションのマスター
	/// </summary>
	public class MasterMissionModel : ModelAbstract<MasterMissionModelDataAbstract>
	{
		/// <summary>
		/// ユーザーのミッションの状態
		/// </summary>
		public enum MissionState
		{
			/// <summary>
			/// The states start at 1, so 0 is not a named state.
			/// </summary>
			TargetComplete = 1,
			CompleteNotReceive = 2,
			Received = 3,
		}
	}
}
