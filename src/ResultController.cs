using System.Linq;
using Revolve.DataContainer;
using Revolve.Utility;
using Revolve.Utility.MonoBehaviour;
using UnityEngine;

/// <summary>
/// バトルの終わりに結果をResultDataContainerに残し、次のシーンへ移る
/// </summary>
public class ResultController : MonoBehaviour
{
	/// <summary>
	/// isError: 通信の不具合などで打ち切った
	/// </summary>
	public void Setup(bool isError)
	{
		var engine = SingletonMonoBehaviour<GameEngine>.Instance;
		var result = SingletonMonoBehaviour<ResultDataContainer>.Instance;
		if (result == null)
		{
			result = new GameObject("ResultDataContainer").AddComponent<ResultDataContainer>();
		}
		result.BattleMode = engine.BattleData.BattleMode;
		result.BattleResult = engine.GameResult;
		result.BattlEndType = engine.ButtleEndType;
		result.EnemyData = engine.BattleData.EnemyData;
		result.ContinueCount = engine.BattleData.ContinueCount;
		var turn = Core.Utility.Singleton<Core.Data.Manager>.Instance.GetValue("Game/TurnCount");
		result.BattleTurn = turn == null ? 0 : turn.ValueToInteger();
		result.GameEngineLog = LitJson.JsonMapper.ToObject<string[]>(engine.GetBattleEngineLog()).ToList();
		result.KeepDestory();
		var outGame = SingletonMonoBehaviour<OutGameDataContainer>.Instance;
		FadeSceneTransition.Instance.FadeChangeScene(outGame == null ? SceneNameEnum.Mypage : outGame.GetNextSceneNameEnum());
	}
}
