/*
 * Runs the wait panel for "GimmickCheck" state messages. The player whose controller type matches
 * the host's sees the countdown, cancel button and title; the other player sees loading. Setup
 * first looks for an automatic gimmick in the host's Gimmick, then Grave. Either way it ends by
 * closing the panel, after sending GimmickCheckExit when no gimmick was found. The panel also
 * closes on cancel, on any play process, and on sending or using a gimmick.
 */
using Assets.Revolve.Scripts.Battle.View;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class GimmickWaitController : MonoBehaviour
{
	[SerializeField]
	private Text timeCount;
	[SerializeField]
	private GameObject CanselButton;
	[SerializeField]
	private GameObject loading;
	[SerializeField]
	private GameObject SelectCardTitle;

	private float time;
	private bool isSend;
	private bool isHost;

	void Start()
	{
		this.gameObject.SetActive(false);
		var uiCtlr = UIController.Instance;
		uiCtlr.CancelGimmickAsObservable.Subscribe(_=>Close()).AddTo(this);
		uiCtlr.PlayProcessAsObservable.Subscribe(_=>Close()).AddTo(this);
		uiCtlr.StateProcessAsObservable.Where(x=>x.Key == "GimmickCheck").Select(x=>x.Jco).
			Select(x=>new {Time = x.GetValueToFloat("Time"), Host = x.GetValue("Host")}).Subscribe(x=>Setup(x.Time, x.Host)).AddTo(this);
		uiCtlr.SendUseGimmickAsObservable.Subscribe(_=>Close()).AddTo(this);
		uiCtlr.UseGimmickProcessAsObservable.Subscribe(_=>Close()).AddTo(this);
	}

	public void Setup(float time, string host){
		this.gameObject.SetActive(true);
		this.time = time;
		this.isSend = false;
		// The player is host when the host's controller type equals the local controller type.
		isHost = Revolve.Utility.MonoBehaviour.SingletonMonoBehaviour<GameEngine>.Instance.GetControllerType(host) == Revolve.Utility.MonoBehaviour.SingletonMonoBehaviour<GameEngine>.Instance.GetControllerType("Mine");
		timeCount.gameObject.SetActive(isHost);
		CanselButton.SetActive(isHost);
		loading.SetActive(!isHost);
		SelectCardTitle.SetActive(isHost);
		var gimmickOwner = string.Format("{0}/Gimmick",host);
		var GimmickObj = Core.Utility.Singleton<Core.Data.Manager>.Instance.GetObject(gimmickOwner);
		bool _isAutoGimmick = false;
		// An entry qualifies only if it is automatic, its condition holds and it is not locked;
		// the first one found is used.
		foreach(var item in GimmickObj.GetObjectKeys()){
			var model = GimmickObj.GetObject(item);
			Core.Data.Value.Object HostName = model.GetValue("HostName");
			var isAutoGimmick = model.GetValue("IsAutoGimmick").ValueToBoolean();
			var gimmickCondition = model.GetValue("GimmickCondition").ValueToBoolean();
			var isLockGimmick = model.GetValue("IsLockGimmick").ValueToBoolean();
			if (!isAutoGimmick || !gimmickCondition || isLockGimmick)
				continue;
			// The path joins owner and entry key, for example "X/Gimmick/g1" for host "X" and
			// entry "g1".
			UIController.Instance.UseAutomaticGimmick(gimmickOwner + "/" + item, host);
			_isAutoGimmick = true;
			break;
		}

		if (!_isAutoGimmick)
		{
			// Grave is searched only when Gimmick gave no usable entry.
			var GraveOwner = string.Format("{0}/Grave",host);
			var GraveObj = Core.Utility.Singleton<Core.Data.Manager>.Instance.GetObject(GraveOwner);
			foreach (var item in GraveObj.GetObjectKeys())
			{
				var model = GraveObj.GetObject(item);
				Core.Data.Value.Object HostName = model.GetValue("HostName");
				var isAutoGimmick = model.GetValue("IsAutoGimmick").ValueToBoolean();
				var gimmickCondition = model.GetValue("GimmickCondition").ValueToBoolean();
				var isLockGimmick = model.GetValue("IsLockGimmick").ValueToBoolean();
				if (!isAutoGimmick || !gimmickCondition || isLockGimmick)
					continue;
				UIController.Instance.UseAutomaticGimmick(GraveOwner + "/" + item, host);
				_isAutoGimmick = true;
				break;
			}

		}

		if (!_isAutoGimmick)
		{
			ExitSend();
			return;
		}
		Close();
	}

	void Update()
	{
		// The countdown runs only for the host and only while time is still positive.
		if(!isHost)return;
		if(time <= 0f)return;
		time -= Time.deltaTime;
		// Once time drops below zero it is clamped to 0 and the exit is sent.
		if(time < 0f){
			time = 0f;
			ExitSend();
		}
		// The format "00.000" shows 4.5 as "04.500".
		timeCount.text = time.ToString("00.000");
	}

	public void Close(){
		this.gameObject.SetActive(false);
	}

	public void ExitSend(){
		// isSend limits GimmickCheckExit to one send per Setup; Setup clears it.
		if(isSend)return;
		UIController.Instance.GimmickCheckExit();
		isSend = true;
		Close();
	}
}
