using System.Collections.Generic;
using Revolve.Utility.MonoBehaviour;

/// <summary>
/// バトル中の記録の一覧
/// </summary>
public class BattleLogUI : SingletonMonoBehaviour<BattleLogUI>
{
	private readonly List<string> logs = new List<string>();

	public void Clear()
	{
		logs.Clear();
	}
}
