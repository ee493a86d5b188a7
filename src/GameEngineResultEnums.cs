using Revolve.Utility.MonoBehaviour;

/// <summary>
/// GameEngine.cs がビルドに入るまでの仮置き。ResultDataContainer が使う二つの列挙を GameEngine.cs と同じ形で持つ。
/// GameEngine.cs がビルドに入ったらこのファイルは消す
/// </summary>
public class GameEngine : SingletonMonoBehaviour<GameEngine>
{
	public enum GameResultEnum
	{
		Win,
		Lose,
		Draw,
		None,
	}

	public enum ButtleEndTypeEnum
	{
		None,
		LifeBeat,
		LibraryEmpty,
		Giveup,
		TurnLimit = 5,
		Disconnect = 4,
		DataMissMatch = 6,
	}
}
