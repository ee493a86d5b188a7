/*
 * Ends a battle. After the first GameSet state plus a two-second wait, it either offers a quest
 * continue or finishes. Finish copies the result, drops, turn count and engine log into a
 * ResultDataContainer, leaves any network room, tells OutGameDataContainer the battle ended and
 * fades to the next scene. A paid continue instead stores the current lives and drops in
 * BattleDataContainer and reloads the battle scene.
 */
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
		// Only the first GameSet counts, and the subscription ends with this object, so a
		// destroyed controller never runs Setup.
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
		var data = engine.BattleData;
		// A continue is offered only for a quest loss that was not a give-up, with continues
		// enabled and no error. Every other case finishes.
		if (!isError && engine.GameResult == GameEngine.GameResultEnum.Lose && engine.ButtleEndType != GameEngine.ButtleEndTypeEnum.Giveup && data.BattleMode == BattleDataContainer.BattleModeEnum.Quest && data.IsContinue)
		{
			OpenContinue(data);
			return;
		}
		Finish(engine);
	}

	/// <summary>
	/// コンティニューを聞く。払えば自分のライフを戻し、相手のライフはそのままで同じバトルをやり直す。しなければ結果へ
	/// </summary>
	private void OpenContinue(BattleDataContainer data)
	{
		var engine = SingletonMonoBehaviour<GameEngine>.Instance;
		var outGame = OutGameDataContainer.Instance;
		var dialog = LANLEDOR.TransitionSystem.TransitionSystem.openDialog<GameContinueDialog>("Dialog/GameContinueDialog");
		dialog.SetStoneInfo(GameContinueDialog.UseStoneType.Free, outGame.UserModel.ModelData.StoneFree);
		// Declining, an unsuccessful response and a request error all lead to Finish.
		LANLEDOR.TransitionSystem.TransitionSystem.bindDialogNegativeButton(() => Finish(engine));
		LANLEDOR.TransitionSystem.TransitionSystem.bindDialogPositiveButton(() =>
			new Revolve.ApiModels.JsonApiModel().PostRequest<Revolve.ApiResponseData.SuccessResponse>("battle/continue", new System.Collections.Generic.Dictionary<string, string>(), outGame.SessionModel.GetHeaderData())
				.Subscribe(res =>
				{
					if (!res.Success)
					{
						Finish(engine);
						return;
					}
					// Free stones are reduced locally only after the server accepts the continue.
					outGame.UserModel.ModelData.StoneFree -= ContinueCost;
					data.KeepDestory();
					data.ContinueCount++;
					// Own life is copied from the life set at battle start. Enemy life is the
					// opponent's current Life value, read through the Op controller key.
					data.ContinuePlayerLifePoint = data.PlayerLifePoint;
					data.ContinueEnemyLifePoint = Core.Utility.Singleton<Core.Data.Manager>.Instance.GetValue(engine.GetControllerType("Op") + "/Life").ValueToInteger();
					var objects = SingletonMonoBehaviour<ObjectController>.Instance;
					// Drops gathered so far are carried into the rerun.
					data.ContinueDropCoin = objects.DropCoinReadOnlyReactiveProperty.Value;
					data.ContinueDropNormalCards = objects.DropNormalCards.ToList();
					data.ContinueDropRareCards = objects.DropRareCards.ToList();
					FadeSceneTransition.Instance.FadeChangeScene(SceneNameEnum.Battle);
				}, _ => Finish(engine)));
	}

	/// <summary>
	/// コンティニュー1回の無償ジェム
	/// </summary>
	private const int ContinueCost = 10;

	private void Finish(GameEngine engine)
	{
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
		var objects = SingletonMonoBehaviour<ObjectController>.Instance;
		result.DropCoin = objects.DropCoinReadOnlyReactiveProperty.Value;
		result.DropNormalCards = objects.DropNormalCards.ToList();
		result.DropRareCards = objects.DropRareCards.ToList();
		var turn = Core.Utility.Singleton<Core.Data.Manager>.Instance.GetValue("Game/TurnCount");
		// A missing turn count is recorded as zero.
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
		// Without an OutGameDataContainer, the fade falls back to Mypage.
		FadeSceneTransition.Instance.FadeChangeScene(outGame == null ? SceneNameEnum.Mypage : outGame.GetNextSceneNameEnum());
	}
}
