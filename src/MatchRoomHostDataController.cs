/*
 * Hosts a room match. SetRoomIdText stores and shows the room ID, registers handlers for the
 * guest-join timeout, guest-leave and battle-change commands, and then connects to the room as
 * host with a wait of WaitSecond seconds. When the battle-change command arrives, PreBattle
 * records in OutGameDataContainer where to go after the battle and prepares the room battle, and
 * then the scene fades to Battle. OnClose disconnects from the room.
 */
using System.Linq;
using Assets.Revolve.Scripts.Utility.Prefab;
using LANLEDOR.TransitionSystem;
using Revolve.DataContainer;
using Revolve.Models;
using Revolve.Utility;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ルームマッチのホスト: サーバーが出したルームIDを見せてその部屋を作り、相手が入るのを待つ。揃うとバトルへ
/// </summary>
public class MatchRoomHostDataController : MatchRoom
{
	/// <summary>
	/// 相手を待つ時間
	/// </summary>
	const int WaitSecond = 180;

	[SerializeField]
	private PrefabLoader windowHeader;
	[SerializeField]
	private Text roomIdText;

	private string roomId = string.Empty;

	void Start()
	{
		var window = GetComponent<Window>();
		windowHeader.GetScript<WindowHeaderManager>().SetHeaderText("ルームマッチ", () => window.asyncCloseWindow(string.Empty));
	}

	/// <summary>
	/// ルームIDを見せ、その部屋を作って相手を待つ
	/// </summary>
	public void SetRoomIdText(string id)
	{
		// roomId is kept so that PreBattle can put it into the rematch data once the battle
		// starts.
		roomId = id;
		roomIdText.text = id;
		// On timeout the room is ended first, then a one-button dialog is shown whose button
		// closes this window.
		AddCmdCallback(CmdGuestJoinTimeOut, () =>
		{
			EndRoom();
			TransitionSystem.openDialog("Dialog/SingleButtonDialog", R_M.Msg("1_5_2", string.Empty));
			TransitionSystem.bindDialogPositiveButton(() => GetComponent<Window>().asyncCloseWindow(string.Empty));
		});
		AddCmdCallback(CmdGuestLeave, () => Debug.Log(CmdGuestLeave));
		AddCmdCallback(CmdChangeButtle, () =>
		{
			PreBattle();
			PreChangeScene();
			FadeSceneTransition.Instance.ChangeScene(new SceneTransitionConfig
			{
				SceneName = SceneNameEnum.Battle.ToString(), inTransitionType = TransitionType.BlackFade, outTransitionType = TransitionType.BlackFade,
				waitTransitionType = TransitionWaitType.Tips, LoadingWait = true, Interval = .3f, AsyncLoad = true,
			});
		});
		// The user's Uid is passed as a string, and WaitSecond (180) limits how long the host
		// waits for a guest.
		ConnectRoom(OutGameDataContainer.Instance.UserModel.ModelData.Uid.ToString(), roomId, MatchRoomMode.eHost, WaitSecond);
	}

	/// <summary>
	/// 画面を離れたら部屋を捨てる
	/// </summary>
	public void OnClose()
	{
		Disconnect();
	}

	/// <summary>
	/// バトルの後はマイページの再戦画面へ (負けたら対戦トップへ)
	/// </summary>
	void PreBattle()
	{
		var outGameData = OutGameDataContainer.Instance;
		// Any queued scenes and windows are cleared, so the battle returns to Mypage with
		// MatchRoomRematchWindow open.
		outGameData.ClearNextSceneAndWindow();
		outGameData.SetOpenWindowName("MatchRoomRematchWindow");
		outGameData.PushNextSceneNameEnum(SceneNameEnum.Mypage);
		outGameData.SetLastRoomData(new RoomMatchData(roomId, MatchRoomMode.eHost));
		outGameData.SetLastBattleKey(battleKey);
		// The stored callback rebuilds the room observable with the same battleKey, so a rematch
		// reuses this match's key.
		outGameData.SetCreateOnRoomActionAsObservable(() => RoomObservableCreate(battleKey));
		// A loss replaces the rematch route with Mypage and MultiTopWindow.
		outGameData.SetLoseAction(() =>
		{
			outGameData.ClearNextSceneAndWindow();
			outGameData.SetOpenWindowName("MultiTopWindow");
			outGameData.PushNextSceneNameEnum(SceneNameEnum.Mypage);
		});
		// Picks the deck whose DeckId equals CurrentDeckId.
		var deck = outGameData.DeckList.FirstOrDefault(x => x.ModelData.DeckId == outGameData.CurrentDeckId);
		// preceding and battleKey come from MatchRoom. A preceding value of 2 makes this side
		// PlayerTwo, and any other value makes it PlayerOne.
		PreBattleAction.PreBattleRoom(outGameData.UserModel.ModelData.Uid,
			preceding == 2 ? GameEngine.ControllerType.PlayerTwo : GameEngine.ControllerType.PlayerOne, deck.ToCardList());
	}
}
