/*
 * Wraps Photon so callers can connect and then find, create or join a two-player room, getting one
 * bool callback for the outcome. Every entry point goes through Connect. When not yet connected,
 * Connect stores the follow-up in onConnected and OnConnectedToMaster runs it. The follow-up
 * stores the caller's callback in onEntered, which OnJoinedRoom or a failure handler consumes
 * once. LeaveRoom and Disconnect clear both pending callbacks, so a late reply is dropped. Room
 * commands travel as one string-array event and are forwarded to OnCommand.
 */
using System;
using System.Linq;
using ExitGames.Client.Photon;
using Revolve.Utility.MonoBehaviour;
using UniRx;
using UnityEngine;

/// <summary>
/// Photonとのつながり。部屋を探す・作る・入る手続きと、部屋の他の人の入退室・命令を今の MatchRoom に渡す。
/// シーンを跨いで一つ (無ければ最初に使うときに作る)
/// </summary>
public class PhotonMatchingController : SingletonMonoBehaviour<PhotonMatchingController>
{
	const string GameVersion = "1.0";
	const byte CommandEventCode = 1;
	/// <summary>
	/// 部屋が満員で入れなかったときのエラーコード
	/// </summary>
	public const short GameFull = 32765;

	Action onConnected;
	Action<bool> onEntered;
	bool isDisconnecting;
	readonly Subject<Unit> disconnected = new Subject<Unit>();

	/// <summary>
	/// 部屋の他の人からの命令 (命令名と値)
	/// </summary>
	public Action<string, string[]> OnCommand;
	public Action OnOtherJoined;
	public Action OnOtherLeft;

	/// <summary>
	/// 最後に部屋に入れなかったときのエラーコード
	/// </summary>
	public short LastErrorCode { get; private set; }

	/// <summary>
	/// つながっておらず、新しく部屋を探せるか
	/// </summary>
	public bool IsReady
	{
		// isDisconnecting holds IsReady false from Disconnect until OnDisconnectedFromPhoton
		// clears it.
		get { return !PhotonNetwork.connected && !isDisconnecting; }
	}

	public static PhotonMatchingController GetOrCreate()
	{
		var controller = Instance;
		return controller != null ? controller : new GameObject("PhotonMatchingController").AddComponent<PhotonMatchingController>();
	}

	protected override void OnAwake()
	{
		// Pairs with the unsubscribe in OnDestroy, so a destroyed instance stops receiving events.
		KeepDestory();
		PhotonNetwork.OnEventCall += OnEvent;
	}

	void OnDestroy()
	{
		PhotonNetwork.OnEventCall -= OnEvent;
	}

	void Connect(string playerName, Action then)
	{
		PhotonNetwork.playerName = playerName;
		// When already connected, the follow-up runs at once and no master callback is awaited.
		if (PhotonNetwork.connected)
		{
			then();
			return;
		}
		onConnected = then;
		PhotonNetwork.ConnectUsingSettings(GameVersion);
	}

	/// <summary>
	/// その属性の空いている部屋に入る
	/// </summary>
	public void JoinRandomRoom(string playerName, Hashtable properties, Action<bool> entered)
	{
		Connect(playerName, () =>
		{
			onEntered = entered;
			// Only rooms whose maximum player count is 2 and whose properties match are
			// candidates.
			PhotonNetwork.JoinRandomRoom(properties, 2);
		});
	}

	/// <summary>
	/// 二人部屋を作る。visible なら属性で探せる。名前が null なら名前はサーバーが付ける
	/// </summary>
	public void CreateRoom(string playerName, string roomName, Hashtable properties, bool visible, Action<bool> entered)
	{
		Connect(playerName, () =>
		{
			onEntered = entered;
			var options = new RoomOptions { MaxPlayers = 2, IsVisible = visible, CustomRoomProperties = properties };
			if (properties != null)
			{
				// Listing every property key for the lobby is what lets JoinRandomRoom match on
				// them.
				options.CustomRoomPropertiesForLobby = properties.Keys.Select(x => x.ToString()).ToArray();
			}
			PhotonNetwork.CreateRoom(roomName, options, TypedLobby.Default);
		});
	}

	public void JoinRoom(string playerName, string roomName, Action<bool> entered)
	{
		Connect(playerName, () =>
		{
			onEntered = entered;
			PhotonNetwork.JoinRoom(roomName);
		});
	}

	/// <summary>
	/// 今の部屋を出てその部屋に入る。無ければ作って入る。入れたら(入れなくても)流して終わる
	/// </summary>
	public IObservable<Unit> EnterRoomAsObservable(string playerName, string roomName)
	{
		return Observable.Create<Unit>(observer =>
		{
			// Leaving first also clears any callbacks still pending from an earlier attempt.
			LeaveRoom();
			Action<bool> done = _ => { observer.OnNext(Unit.Default); observer.OnCompleted(); };
			JoinRoom(playerName, roomName, joined =>
			{
				if (joined) done(true);
				// 同時に作られて作れなければ、その部屋に入り直す
				else CreateRoom(playerName, roomName, null, false, created => { if (created) done(true); else JoinRoom(playerName, roomName, done); });
			});
			return Disposable.Empty;
		});
	}

	/// <summary>
	/// 入っている部屋に他の人が入れないようにする
	/// </summary>
	public void CloseRoom()
	{
		if (PhotonNetwork.inRoom)
		{
			PhotonNetwork.room.IsOpen = false;
		}
	}

	public void SendCommand(string command, params string[] values)
	{
		// The command name goes in element 0 with the values after it, which is how OnEvent splits
		// them. The event is sent reliably.
		PhotonNetwork.RaiseEvent(CommandEventCode, new[] { command }.Concat(values).ToArray(), true, RaiseEventOptions.Default);
	}

	/// <summary>
	/// 部屋を出る。探している途中なら探すのをやめる
	/// </summary>
	public void LeaveRoom()
	{
		onConnected = null;
		onEntered = null;
		PhotonNetwork.LeaveRoom();
	}

	public void Disconnect()
	{
		onConnected = null;
		onEntered = null;
		// Only marked when a connection exists, so IsReady is not held false when there is nothing
		// to disconnect.
		isDisconnecting = PhotonNetwork.connected;
		PhotonNetwork.Disconnect();
	}

	/// <summary>
	/// 切断し、切れたら一度流す
	/// </summary>
	public IObservable<Unit> DisConnectAsObservable()
	{
		if (IsReady)
		{
			return Observable.Return(Unit.Default);
		}
		// Delivers only the next disconnect notification and then completes.
		var result = disconnected.Take(1);
		Disconnect();
		return result;
	}

	void OnConnectedToMaster()
	{
		// Cleared before invoking, so a follow-up that starts another connect can store a fresh
		// one.
		var then = onConnected;
		onConnected = null;
		if (then != null) then();
	}

	void OnJoinedRoom()
	{
		Entered(true);
	}

	void OnPhotonRandomJoinFailed(object[] codeAndMsg)
	{
		Failed(codeAndMsg);
	}

	void OnPhotonJoinRoomFailed(object[] codeAndMsg)
	{
		Failed(codeAndMsg);
	}

	void OnPhotonCreateRoomFailed(object[] codeAndMsg)
	{
		Failed(codeAndMsg);
	}

	void Failed(object[] codeAndMsg)
	{
		// Element 0 of the failure payload is the error code, kept so callers can compare it with
		// GameFull.
		LastErrorCode = (short)codeAndMsg[0];
		Entered(false);
	}

	void Entered(bool entered)
	{
		var then = onEntered;
		onEntered = null;
		if (then != null) then(entered);
	}

	void OnPhotonPlayerConnected(PhotonPlayer player)
	{
		if (OnOtherJoined != null) OnOtherJoined();
	}

	void OnPhotonPlayerDisconnected(PhotonPlayer player)
	{
		if (OnOtherLeft != null) OnOtherLeft();
	}

	void OnDisconnectedFromPhoton()
	{
		isDisconnecting = false;
		disconnected.OnNext(Unit.Default);
	}

	void OnEvent(byte eventCode, object content, int senderId)
	{
		var command = content as string[];
		// Other event codes and payloads that are not string arrays are ignored.
		if (eventCode == CommandEventCode && command != null && OnCommand != null)
		{
			OnCommand(command[0], command.Skip(1).ToArray());
		}
	}
}
