/*
 * Base for matching screens built on the shared PhotonMatchingController. The Connect and Create
 * methods join or create a room, and on success Enter takes over its join, leave and command
 * events and starts a timeout. Once both players are in, the guest sends GuestReady and the host
 * answers with ChangeButtle carrying the battle key and the guest's turn order; both sides then
 * stop the timer and run their ChangeButtle callback. Subclasses register reactions with
 * AddCmdCallback and leave through EndRoom, Disconnect or PreChangeScene, each of which stops the
 * timer and detaches the handlers.
 */
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using UniRx;
using UnityEngine;

/// <summary>
/// 対戦の部屋: 相手を探す・待つ画面の基底。部屋に二人揃うとホストが対戦キーと先攻後攻を決めてゲストに知らせ、
/// 両方で CmdChangeButtle の処理が動く。部屋で起きたことは命令名ごとに登録した処理で受ける
/// </summary>
public abstract class MatchRoom : MonoBehaviour
{
	public enum MatchRoomMode
	{
		eHost,
		eGuest,
	}

	/// <summary>
	/// 時間内に相手と対戦が始まらなかった
	/// </summary>
	public const string CmdGuestJoinTimeOut = "GuestJoinTimeOut";
	/// <summary>
	/// (ホストへ) ゲストが出ていった
	/// </summary>
	public const string CmdGuestLeave = "GuestLeave";
	/// <summary>
	/// (ゲストからホストへ) 部屋に入って準備ができた
	/// </summary>
	public const string CmdGuestReady = "GuestReady";
	/// <summary>
	/// (ホストからゲストへ) 対戦キーと先攻後攻が決まった: バトルへ
	/// </summary>
	public const string CmdChangeButtle = "ChangeButtle";
	/// <summary>
	/// (ゲストへ) ホストが出ていった
	/// </summary>
	public const string CmdHostClose = "HostClose";
	/// <summary>
	/// (ゲストへ) 部屋が満員だった
	/// </summary>
	public const string CmdHostFullMember = "HostFullMember";

	/// <summary>
	/// 二人の対戦を表すキー
	/// </summary>
	protected string battleKey = string.Empty;
	/// <summary>
	/// 1:先攻 2:後攻
	/// </summary>
	protected int preceding;

	/// <summary>
	/// Holds one action per command; Run ignores commands that have nothing registered.
	/// </summary>
	readonly Dictionary<string, Action> cmdCallbacks = new Dictionary<string, Action>();
	/// <summary>
	/// Role in the room entered last; decides how join, leave and command events are read.
	/// </summary>
	MatchRoomMode mode;
	/// <summary>
	/// The running timeout coroutine, or null when none is pending.
	/// </summary>
	Coroutine timeOut;

	PhotonMatchingController Matching
	{
		// Fetched on every access rather than cached.
		get { return PhotonMatchingController.GetOrCreate(); }
	}

	public void ClearCallback()
	{
		cmdCallbacks.Clear();
	}

	/// <summary>
	/// 命令の処理を登録する (同じ命令は置き換える)
	/// </summary>
	public void AddCmdCallback(string cmd, Action callback)
	{
		cmdCallbacks[cmd] = callback;
	}

	void Run(string cmd)
	{
		Action callback;
		if (cmdCallbacks.TryGetValue(cmd, out callback))
		{
			callback();
		}
	}

	/// <summary>
	/// Hashtable is Photon's type from ExitGames.Client.Photon; both ranked methods build the same
	/// two keys from their arguments.
	/// </summary>
	static Hashtable RankProperties(string rankGroup, string rankMatchId)
	{
		return new Hashtable { { "rank_match_id", rankMatchId }, { "rank_group", rankGroup } };
	}

	/// <summary>
	/// そのランク帯の部屋に入る(ゲスト)。無ければ onFail、onFail が無ければ時間切れ
	/// </summary>
	public void ConnectRankRoom(string name, string rankGroup, string rankMatchId, int timeOutSecond, Action<MatchRoomMode> onRole, Action onFail = null)
	{
		Matching.JoinRandomRoom(name, RankProperties(rankGroup, rankMatchId), entered =>
		{
			if (entered)
			{
				// The role is reported before Enter, so onRole runs before the guest sends
				// GuestReady.
				onRole(MatchRoomMode.eGuest);
				Enter(MatchRoomMode.eGuest, timeOutSecond);
			}
			else if (onFail != null) onFail();
			else Run(CmdGuestJoinTimeOut);
		});
	}

	/// <summary>
	/// そのランク帯の部屋を作って相手を待つ(ホスト)
	/// </summary>
	public void CreateRankRoom(string name, string rankGroup, string rankMatchId, int timeOutSecond, Action<MatchRoomMode> onRole, Action onFail = null)
	{
		// A null room ID is passed here, unlike ConnectRoom's host path.
		Matching.CreateRoom(name, null, RankProperties(rankGroup, rankMatchId), true, created =>
		{
			if (created)
			{
				onRole(MatchRoomMode.eHost);
				Enter(MatchRoomMode.eHost, timeOutSecond);
			}
			else if (onFail != null) onFail();
			else Run(CmdGuestJoinTimeOut);
		});
	}

	/// <summary>
	/// ルームIDの部屋に入る(ゲスト)か、その部屋を作って待つ(ホスト)。入れなければ満員か時間切れの命令
	/// </summary>
	public void ConnectRoom(string name, string roomId, MatchRoomMode roomMode, int timeOutSecond)
	{
		// A failure whose last error is GameFull becomes HostFullMember; every other failure is
		// treated as a timeout.
		Action<bool> entered = ok =>
		{
			if (ok) Enter(roomMode, timeOutSecond);
			else Run(Matching.LastErrorCode == PhotonMatchingController.GameFull ? CmdHostFullMember : CmdGuestJoinTimeOut);
		};
		// The guest joins the given room ID, and the host creates a room with that ID.
		if (roomMode == MatchRoomMode.eGuest) Matching.JoinRoom(name, roomId, entered);
		else Matching.CreateRoom(name, roomId, null, false, entered);
	}

	/// <summary>
	/// 部屋に入った: 時間切れを数え始め、ゲストはすぐにつながってホストに準備できたと知らせる
	/// </summary>
	void Enter(MatchRoomMode roomMode, int timeOutSecond)
	{
		mode = roomMode;
		var matching = Matching;
		// The handlers are overwritten, so only the MatchRoom that entered last receives events.
		matching.OnCommand = OnCommand;
		// Only the host reacts to a join, closing the room once the guest is in.
		matching.OnOtherJoined = () => { if (mode == MatchRoomMode.eHost) StartConnection(); };
		// The same event means the guest left when seen by the host, and the host left when seen
		// by the guest.
		matching.OnOtherLeft = () => Run(mode == MatchRoomMode.eHost ? CmdGuestLeave : CmdHostClose);
		// Stops any earlier timer so entering again never leaves two timers running.
		StopTimeOut();
		timeOut = StartCoroutine(TimeOut(timeOutSecond));
		if (mode == MatchRoomMode.eGuest)
		{
			StartConnection();
			// The guest announces itself after closing the room; the host replies from OnCommand.
			matching.SendCommand(CmdGuestReady);
		}
	}

	System.Collections.IEnumerator TimeOut(int second)
	{
		yield return new WaitForSeconds(second);
		// Cleared before Run so a later StopTimeOut does not try to stop a finished coroutine.
		timeOut = null;
		Run(CmdGuestJoinTimeOut);
	}

	void StopTimeOut()
	{
		if (timeOut != null)
		{
			StopCoroutine(timeOut);
			timeOut = null;
		}
	}

	void OnCommand(string cmd, string[] values)
	{
		if (cmd == CmdGuestReady && mode == MatchRoomMode.eHost)
		{
			// 相手が揃った: ホストが対戦キーと先攻後攻を決めて知らせる
			battleKey = Guid.NewGuid().ToString("N");
			// Unity's integer Range excludes the upper bound, so this gives 1 or 2.
			preceding = UnityEngine.Random.Range(1, 3);
			// The guest gets the opposite order: a host with 1 (first) sends "2", and a host with
			// 2 sends "1".
			Matching.SendCommand(CmdChangeButtle, battleKey, (3 - preceding).ToString());
			StopTimeOut();
			// After sending, the host runs its own callback locally.
			Run(CmdChangeButtle);
		}
		else if (cmd == CmdChangeButtle && mode == MatchRoomMode.eGuest)
		{
			// values[0] is the key and values[1] the guest's order, in the order the host sends
			// them.
			battleKey = values[0];
			preceding = int.Parse(values[1]);
			StopTimeOut();
			Run(CmdChangeButtle);
		}
	}

	/// <summary>
	/// 相手とつながった: 部屋を閉じて他の人が入れないようにする
	/// </summary>
	public virtual void StartConnection()
	{
		// Both sides call this; subclasses can override it to add their own start-up steps.
		Matching.CloseRoom();
	}

	/// <summary>
	/// 部屋を出る (Photonとはつながったまま)
	/// </summary>
	public void EndRoom()
	{
		StopTimeOut();
		// Handlers are cleared before leaving so later room events do not reach this screen.
		Detach();
		Matching.LeaveRoom();
	}

	public void Disconnect()
	{
		StopTimeOut();
		Detach();
		Matching.Disconnect();
	}

	/// <summary>
	/// バトルへ移る前: この画面はシーンと共に消えるので、部屋の知らせを受けるのをやめる
	/// </summary>
	public void PreChangeScene()
	{
		StopTimeOut();
		Detach();
		// Also drops the registered commands, unlike EndRoom and Disconnect.
		ClearCallback();
	}

	void Detach()
	{
		var matching = Matching;
		matching.OnCommand = null;
		matching.OnOtherJoined = null;
		matching.OnOtherLeft = null;
	}

	/// <summary>
	/// バトルの後、同じ相手と再戦できるように対戦キーの部屋へ入り直す。入れたら流して終わる
	/// </summary>
	public IObservable<Unit> RoomObservableCreate(string key)
	{
		var matching = Matching;
		// Uses the local Photon player name, while the other entry methods take a name argument.
		return matching.EnterRoomAsObservable(PhotonNetwork.playerName, key);
	}
}
