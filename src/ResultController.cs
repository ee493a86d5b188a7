using System;
using System.Linq;
using Assets.Revolve.Scripts.Battle.View;
using UniRx;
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
	/// 決着の表示から結果へ移るまでの秒数
	/// </summary>
	private const float GameSetWait = 2f;

	void Start()
	{
		UIController.Instance.StateProcessAsObservable
			.Where(x => x.Key == "GameSet")
			.Take(1)
			.SelectMany(_ => Observable.Timer(TimeSpan.FromSeconds(GameSetWait)))
			.TakeUntilDestroy(gameObject)
			.Subscribe(_ => Setup(false));
	}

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
		// 対人戦の部屋を出る (再戦の画面は対戦キーの部屋に入り直す)
		var network = FindObjectOfType<NetworkEngine>();
		if (network != null)
		{
			network.PhotonDisconnect();
		}
		var outGame = SingletonMonoBehaviour<OutGameDataContainer>.Instance;
		if (outGame != null)
		{
			outGame.EndBattle(engine.GameResult == GameEngine.GameResultEnum.Lose);
		}
		FadeSceneTransition.Instance.FadeChangeScene(outGame == null ? SceneNameEnum.Mypage : outGame.GetNextSceneNameEnum());
	}
}
