using Core.Command.Communication;

namespace Core.Process
{
	/// <summary>
	/// 段に渡す、エンジンの端点と次に始める処理の名前
	/// </summary>
	public class ProcessingParam
	{
		public Communicator communicator { get; set; }

		public string nextProcess { get; set; }
	}
}
