/*
 * Wraps the GrowthPush client for this app. On awake it initializes the client for a development
 * or production environment chosen by Debug.isDebugBuild, requests a device token, and tags the
 * device with its build environment. Update then polls each frame until GrowthPush returns a
 * non-empty token; after that TOKEN_SENT is true and DEVICE_TOKEN holds the token. SetSegmentKey
 * and SetTrackEvent forward tags and events, rejecting empty names. SendLaunchEvent limits the
 * "Launch" event to once per 24 hours, timed against a field in this instance.
 */
using UnityEngine;
using System;
using Revolve.Utility.MonoBehaviour;

public class GrowthBeatManager : SingletonMonoBehaviour<GrowthBeatManager>
{

	/// <summary>
	/// デバイストークンの送信状態
	/// true: 送信済み, false: 未送信
	/// </summary>
	private bool m_TokenSent;

	private string m_TokenID;

	/// <summary>
	/// The application and credential IDs go to GrowthPush Initialize, and the sender ID goes to
	/// RequestDeviceToken.
	/// </summary>
	private readonly string m_application_id = "YOUR_APPLICATION_ID";
	private readonly string m_credential_id = "YOUR_CREDENTIAL_ID";
	private readonly string m_sender_id = "YOUR_SENDER_ID";

	/// <summary>
	/// Starts at DateTime.MinValue, so the first SendLaunchEvent call always sees at least a day
	/// elapsed and sends.
	/// </summary>
	private System.DateTime lastLaunchSendTime;

	public GrowthBeatManager()
	{
		m_TokenSent = false;
	}

	public bool TOKEN_SENT
	{
		get
		{
			return m_TokenSent;
		}
	}

	public string DEVICE_TOKEN
	{
		get
		{
			return m_TokenID;
		}
	}

	/// <summary>
	/// GrowthBeat立ち上げ&初期化処理
	/// </summary>
	protected override void OnAwake()
	{
		Debug.Log("GrowthBeat Start");
		KeepDestory();

		//GrowthBeat初期化
		InitGrowthBeat();
	}

	void Update()
	{
		//トークンの取得を確認処理
		CheckTokenID();
	}

	/// <summary>
	/// Clears the token state before initializing so that CheckTokenID starts polling again.
	/// send_adinfo is passed straight through to Initialize.
	/// </summary>
	private void InitGrowthBeat(bool send_adinfo = false)
	{
		Debug.Log("Start GrowthBeat Initialize");

		//トークン送信状況の初期化
		m_TokenSent = false;
		m_TokenID = string.Empty;

		//GrowthBeatの初期化処理
		GrowthPush.GetInstance().Initialize(m_application_id, m_credential_id, Debug.isDebugBuild ? GrowthPush.Environment.Development : GrowthPush.Environment.Production, send_adinfo);

		//デバイストークンの取得処理
		GrowthPush.GetInstance().RequestDeviceToken(m_sender_id);

		//ビルド環境すげ分け(テストであれ本番であれ端末にインストールしてしまえば動くため)
		if (!Debug.isDebugBuild)
		{
			// Uses the same Debug.isDebugBuild test as the Initialize environment, so the tag
			// always matches the environment the device registered in.
			SetSegmentKey("BuildEnv", "Release");
		}
		else
		{
			SetSegmentKey("BuildEnv", "Developement");
		}

		//バッチを０に戻す
		CleanIconBadge();
	}

	/// <summary>
	/// GrowthBeatタグ送信
	/// </summary>
	public void SetSegmentKey(string key_name)
	{
		SetSegmentKey(key_name, string.Empty);
	}

	/// <summary>
	/// An empty key only logs an error. An empty value sends a tag without a value through the
	/// one-argument SetTag.
	/// </summary>
	public void SetSegmentKey(string key_name, string value)
	{
		Debug.Log("Setting GrowthBeat Segment : " + key_name + " : value : " + value);
		if (key_name != string.Empty)
		{
			if (value != string.Empty)
			{
				GrowthPush.GetInstance().SetTag(key_name, value);
			}
			else
			{
				GrowthPush.GetInstance().SetTag(key_name);
			}
		}
		else
		{
			Debug.LogError("key_name not setting");
		}
	}

	/// <summary>
	/// Sends the event with an empty value and no callback.
	/// </summary>
	public void SetTrackEvent(string event_name)
	{
		SetTrackEvent(event_name, string.Empty, string.Empty, string.Empty);
	}
	/// <summary>
	/// GrowthBeatイベント記録
	/// </summary>
	/// <param name="event_name">記録したいイベント名</param>
	/// <param name="value">記録したい値</param>
	/// <param name="gameObjectName">コールバック時の呼び出しオブジェクト名</param>
	/// <param name="methodName">コールバック時の呼び出しメソッド名</param>
	public void SetTrackEvent(string event_name, string value, string gameObjectName = "", string methodName = "")
	{
		Debug.Log("Setting GrowthBeat EventName : " + event_name);
		if (event_name != string.Empty)
		{
			//コールバックを設定しているか？
			if (gameObjectName != string.Empty && methodName != string.Empty)
			{
				// The callback is used only when both the object name and the method name are
				// non-empty; if only one is given, it is ignored.
				Debug.Log("CallbackObj : " + gameObjectName + " : CallbackMethodName : " + methodName);
				GrowthPush.GetInstance().TrackEvent(event_name, value, gameObjectName, methodName);
			}
			else
			{
				GrowthPush.GetInstance().TrackEvent(event_name, value);
			}
		}
		else
		{
			Debug.LogError("event_name not setting");
		}
	}

	/// <summary>
	/// トークンの取得状態確認
	/// </summary>
	private void CheckTokenID()
	{
		//デバイストークンが取得できていれば無視
		if (!m_TokenSent)
		{
			// Polls only while no token has been read. Once GetDeveiceToken stores a non-empty
			// token, m_TokenSent turns true and this stops for good, until InitGrowthBeat runs
			// again.
			if (m_TokenID == string.Empty || m_TokenID == null)
			{
				GetDeveiceToken();
			}
		}
	}
	/// <summary>
	/// Public, so callers can force a read. A null or empty result leaves m_TokenSent false, and
	/// Update keeps retrying.
	/// </summary>
	public void GetDeveiceToken()
	{
		m_TokenID = GrowthPush.GetInstance().GetDeviceToken();
		if (m_TokenID != string.Empty && m_TokenID != null)
		{
			Debug.Log("get token success!!");
			m_TokenSent = true;
		}
	}
	/// <summary>
	/// アプリケーションがバックグラウンドに入ったらパッチの数をクリーンする
	/// </summary>
	private void OnApplicationPause(bool pauseStatus)
	{
		// Runs only on entering pause (true), not on resuming.
		if (pauseStatus)
		{
			CleanIconBadge();
		}
	}

	/// <summary>
	/// アプリケーションが終了すればパッチの数をクリーンする
	/// </summary>
	private void OnApplicationQuit()
	{
		CleanIconBadge();
	}

	// バッチ情報のリセット
	void CleanIconBadge()
	{
	}

	public void SendLaunchEvent()
	{
		try
		{
			var nowTime = System.DateTime.Now;
			var subTime = nowTime - this.lastLaunchSendTime;
			// Example: last sent Monday 10:00; a call Tuesday 09:00 gives TotalDays ≈ 0.96 and
			// logs cooltime, while Tuesday 10:00 sends and resets the timestamp. Any exception is
			// caught and only logged.
			if (subTime.TotalDays >= 1)
			{
				this.SetTrackEvent("Launch");
				this.lastLaunchSendTime = nowTime;
				Debug.Log("SendLaunchEvent Run");
			}
			else
			{
				Debug.Log("SendLaunchEvent Cooltime");
			}
		}
		catch
		{
			Debug.LogError("SendLaunchEvent Ng!!!");
		}
	}
}
