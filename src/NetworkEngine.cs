using Assets.Revolve.Scripts.Battle.View;
using Core.Command.Communication;
using UnityEngine;

/// <summary>
/// 対戦の通信。Photonのサーバーは無いので、この機械の中だけで相手の返事を返す（相手はこの機械の上）。
/// </summary>
public class NetworkEngine : PhotonSingleton<NetworkEngine>
{
	public bool IsConnected { get; private set; }

	/// <summary>
	/// 送られたバトル結果
	/// </summary>
	public GameEngine.GameResultEnum? SentResult { get; private set; }

	/// <summary>
	/// つながったらエンジンへ続行を送る
	/// </summary>
	public void Connect()
	{
		IsConnected = true;
		var communicator = Communicator.CreateLocalCommunicator();
		communicator.Connect("UI-Engine");
		var jco = new JSONCommunicateObject();
		jco.SetName("Continue");
		communicator.Send(jco.ConvertToJson());
	}

	public void Destory()
	{
		PhotonDisconnect();
		Destroy(gameObject);
	}

	public void PhotonDisconnect()
	{
		IsConnected = false;
	}

	public void SendBattleResult(GameEngine.GameResultEnum result)
	{
		SentResult = result;
	}

	/// <summary>
	/// ギブアップを伝える。部屋から戻る知らせと同じく、ギブアップした者を記録し、ターン待ちを解く
	/// </summary>
	public void SendGiveup(string controllerName)
	{
		GameEngine.Instance.GiveupControllerType = controllerName;
		if (UIController.Instance.IsTurnWait)
		{
			UIController.Instance.SendContinue();
		}
	}

	public void SendEmotionRPC(string controllerName, int emotionId)
	{
		UIController.Instance.SendEmotion(GameEngine.Instance.GetControllerType(controllerName), emotionId);
	}
}
