using Core.Command.Communication;
using Core.DependencyInjection;

namespace Core.Process
{
	/// <summary>
	/// 段に渡す、エンジンの端点と次に始める処理の名前と引数
	/// </summary>
	public class ProcessingParam
	{
		public Communicator communicator { get; set; }

		public string nextProcess { get; set; }

		/// <summary>
		/// 次に始める処理の段へ渡す引数（攻撃の From/To など）
		/// </summary>
		public Arguments arguments { get; set; }
	}
}
