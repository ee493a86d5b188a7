using Revolve.Utility.MonoBehaviour;

namespace Revolve.DataContainer
{
	/// <summary>
	/// バトルの設定。シーンを跨いでバトルに渡す
	/// </summary>
	public class BattleDataContainer : SingletonMonoBehaviour<BattleDataContainer>
	{
		public enum BattleModeEnum
		{
			Single,
			Room,
			FreeMatch,
			RankMatch,
			Quest,
			Tutorial,
		}
	}
}
