/*
 * Relays battle commands between the local game engine and the opponent through Photon events.
 * Connect opens a local Communicator; outside room, free and rank matches it only sends Continue.
 * Otherwise it turns off the sample AI, listens to Photon events and, after entering the room
 * keyed by LastBattleKey, sends this player's battle data. The first battle data that arrives
 * fills the enemy side and sends Continue. Opponent commands are queued and Update releases them
 * one at a time while the engine waits on the opponent's turn. This side's TurnEnd, PlayCard and
 * Attack commands are raised to the room.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Revolve.Scripts.Battle.AI;
using Assets.Revolve.Scripts.Battle.View;
using Core.Command.Communication;
using Newtonsoft.Json;
using Revolve.DataContainer;
using Revolve.Models;
using Revolve.Utility.MonoBehaviour;
using UniRx;
using UnityEngine;

/// <summary>
/// 対戦の通信。対戦キーの部屋で相手とバトルデータを交わし、相手の操作をエンジンへ、自分の操作を部屋へ渡す。
/// 部屋の命令は string[] { 名前, 値... }: "BattleData" (JSON), "Command" (エンジンへの命令のJSON), "Giveup", "Emotion"
/// </summary>
public class NetworkEngine : PhotonSingleton<NetworkEngine>
{
	/// <summary>
	/// The single event code used for every battle event. OnEvent ignores all other codes.
	/// </summary>
	const byte BattleEventCode = 2;

	/// <summary>
	/// 部屋で交わすバトルデータ
	/// </summary>
	public class BattleData
	{
		public string UserName;
		public string PartnerId;
		public string CostumeId;
		public string LeaderCardId;
		public string[] Deck;
	}

	Communicator communicator;
	/// <summary>
	/// Battle data is sent both on room entry and when a player connects, so this keeps the enemy
	/// side from being set twice.
	/// </summary>
	bool received;
	/// <summary>
	/// The player named in the engine's last Turn state. It is null in any other state and after a
	/// queued command has been released.
	/// </summary>
	string turnWaitPlayer;
	/// <summary>
	/// Opponent commands kept as raw JSON until the engine is waiting on the opponent's turn.
	/// </summary>
	readonly Queue<string> opponentCommands = new Queue<string>();

	public bool IsConnected { get; private set; }

	/// <summary>
	/// 送られたバトル結果
	/// </summary>
	public GameEngine.GameResultEnum? SentResult { get; private set; }

	/// <summary>
	/// 対戦キーの部屋に入り、相手のバトルデータが届いたら敵側を埋めてエンジンへ続行を送る (対人戦のとき)
	/// </summary>
	public void Connect()
	{
		IsConnected = true;
		communicator = Communicator.CreateLocalCommunicator();
		communicator.Connect("UI-Engine");
		var mode = GameEngine.Instance.BattleData.BattleMode;
		if (mode != BattleDataContainer.BattleModeEnum.Room && mode != BattleDataContainer.BattleModeEnum.FreeMatch && mode != BattleDataContainer.BattleModeEnum.RankMatch)
		{
			// 相手のいないテストバトル: この機械の中で続ける
			SendContinue();
			return;
		}
		var ai = FindObjectOfType<SampleAI>();
		if (ai != null)
		{
			ai.UseAi = false;
		}
		// Subscribed only for networked modes. OnDestroy unsubscribes.
		PhotonNetwork.OnEventCall += OnEvent;
		PhotonMatchingController.GetOrCreate()
			.EnterRoomAsObservable(PhotonNetwork.playerName, SingletonMonoBehaviour<OutGameDataContainer>.Instance.LastBattleKey)
			.Subscribe(_ => SendBattleData());
	}

	void SendContinue()
	{
		var jco = new JSONCommunicateObject();
		jco.SetName("Continue");
		communicator.Send(jco.ConvertToJson());
	}

	void OnDestroy()
	{
		PhotonNetwork.OnEventCall -= OnEvent;
	}

	/// <summary>
	/// Photon callback. Battle data is sent again so that a player who joins after this side
	/// entered still receives it.
	/// </summary>
	void OnPhotonPlayerConnected(PhotonPlayer player)
	{
		if (IsConnected)
		{
			SendBattleData();
		}
	}

	void SendBattleData()
	{
		var data = GameEngine.Instance.BattleData;
		Raise("BattleData", JsonConvert.SerializeObject(new BattleData
		{
			UserName = data.UserData.UserName,
			PartnerId = data.PartnerData.ModelData.PartnerId,
			CostumeId = data.UserData.PartnerCostumeId,
			LeaderCardId = data.UserLeaderCardId,
			Deck = data.UserDeckCardList.Select(x => x.ModelData.CardId).ToArray(),
		}));
	}

	void Raise(params string[] command)
	{
		// Every command is sent as a reliable event with default options.
		PhotonNetwork.RaiseEvent(BattleEventCode, command, true, RaiseEventOptions.Default);
	}

	void OnEvent(byte eventCode, object content, int senderId)
	{
		var command = content as string[];
		// content must be a string array. command[0] is the name and the later elements are its
		// values.
		if (eventCode != BattleEventCode || command == null || !IsConnected)
		{
			return;
		}
		switch (command[0])
		{
			case "BattleData":
				if (!received)
				{
					received = true;
					SetEnemy(JsonConvert.DeserializeObject<BattleData>(command[1]));
					// Continue is sent only after the enemy side is filled, so the engine resumes
					// with both sides set.
					SendContinue();
				}
				break;
			case "Command":
				opponentCommands.Enqueue(command[1]);
				break;
			case "Giveup":
				// The opponent's giveup is recorded, and if the engine is waiting on a turn it is
				// released.
				GameEngine.Instance.GiveupControllerType = command[1];
				if (turnWaitPlayer != null)
				{
					UIController.Instance.SendContinue();
				}
				break;
			case "Emotion":
				UIController.Instance.SendEmotion(GameEngine.Instance.GetControllerType(command[1]), int.Parse(command[2]));
				break;
		}
	}

	static void SetEnemy(BattleData enemy)
	{
		var data = GameEngine.Instance.BattleData;
		// The card IDs are turned into card models through CardModel.GetCardModel.
		data.SetEnemyDeckCardList(enemy.Deck.Select(CardModel.GetCardModel).ToList());
		data.EnemyLeaderCardId = enemy.LeaderCardId;
		data.EnemyPartnerData = PartnerDataModel.GetPartner(enemy.PartnerId);
		data.EnemyData = new BattleUserDataModel { UserName = enemy.UserName, PartnerCostumeId = enemy.CostumeId };
	}

	/// <summary>
	/// 自分の操作 (ターンエンド・カードを出す・攻撃) を部屋へ送り、相手の操作は相手のターン待ちになってからエンジンへ渡す
	/// </summary>
	void Update()
	{
		if (communicator == null)
		{
			return;
		}
		while (communicator.HasCommand)
		{
			var json = communicator.GetCommand();
			var jco = new JSONCommunicateObject();
			jco.ConvertFromJson(json);
			if (jco.name == "State")
			{
				// Example: a State with Name "Turn" and Player "PlayerTwo" sets turnWaitPlayer to
				// "PlayerTwo". Any other State clears it.
				turnWaitPlayer = jco.GetValue("Name") == "Turn" ? jco.GetValue("Player") : null;
			}
			else if ((jco.name == "TurnEnd" || jco.name == "PlayCard" || jco.name == "Attack") && GameEngine.Instance.CheckMyObject(jco.GetValue("Player") ?? jco.GetValue("Key") ?? jco.GetValue("From")))
			{
				Raise("Command", json);
			}
		}
		// At most one opponent command is sent per frame. Clearing turnWaitPlayer blocks the next
		// one until the engine reports a new Turn state for the opponent.
		if (opponentCommands.Count > 0 && turnWaitPlayer != null && !GameEngine.Instance.CheckMyObject(turnWaitPlayer))
		{
			turnWaitPlayer = null;
			communicator.Send(opponentCommands.Dequeue());
		}
	}

	public void Destory()
	{
		PhotonDisconnect();
		Destroy(gameObject);
	}

	public void PhotonDisconnect()
	{
		// Clearing IsConnected first makes OnEvent and OnPhotonPlayerConnected ignore anything
		// that arrives while disconnecting.
		IsConnected = false;
		if (PhotonNetwork.connected)
		{
			PhotonMatchingController.GetOrCreate().Disconnect();
		}
	}

	public void SendBattleResult(GameEngine.GameResultEnum result)
	{
		// Only stores the result. Nothing is raised to the room.
		SentResult = result;
	}

	/// <summary>
	/// ギブアップを伝える。ギブアップした者を記録して部屋へ送り、ターン待ちを解く
	/// </summary>
	public void SendGiveup(string controllerName)
	{
		// Recorded locally even when not connected, so a giveup also works in offline battles.
		GameEngine.Instance.GiveupControllerType = controllerName;
		if (IsConnected)
		{
			Raise("Giveup", controllerName);
		}
		// 自分のターンでも相手のターンでも、エンジンがターンの操作を待っていれば解く
		if (UIController.Instance.IsTurnWait || turnWaitPlayer != null && !GameEngine.Instance.CheckMyObject(turnWaitPlayer))
		{
			UIController.Instance.SendContinue();
		}
	}

	public void SendEmotionRPC(string controllerName, int emotionId)
	{
		// Shown locally first, then raised with the emotion id as a string. OnEvent turns it back
		// into a number with int.Parse.
		UIController.Instance.SendEmotion(GameEngine.Instance.GetControllerType(controllerName), emotionId);
		if (IsConnected)
		{
			Raise("Emotion", controllerName, emotionId.ToString());
		}
	}
}
