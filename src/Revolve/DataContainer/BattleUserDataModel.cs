namespace Revolve.DataContainer
{
	/// <summary>
	/// バトルに出るユーザーの情報
	/// </summary>
	public class BattleUserDataModel
	{
	}
}
