/*
 * Runs the top page of the my-page screen. Start hooks the IAP manager's state stream: two
 * subscriptions only log, and one sends a pending purchase's receipt to the server and finishes
 * the purchase. StartLoading fills the partner and background images, and IsComplete reports when
 * both are set. Open sets up the partner voice and the mission button, sets the "!" markers, then
 * plays the "In" animation. isVisibleButton and isButtonAnimation are shared by Open and
 * OnVisibleToggleButtonTap so that a tap during a running animation is ignored.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Revolve.ApiModels;
using Revolve.ApiResponseData;
using Revolve.DataContainer;
using Revolve.Models;
using Revolve.Utility;
using Revolve.Utility.MonoBehaviour;
using Revolve.Utility.Resource;
using LANLEDOR.TransitionSystem;
using UniRx;
using UnityEngine;
using Tuple = UniRx.Tuple;
using UnityEngine.UI;
using Revolve.Utility.IAP;
using UnityEngine.Purchasing;
using LitJson;
using Revolve.ModelData;
using System.IO;

class MyPageTopDataController : MonoBehaviour {
	[SerializeField] private Image partnerImage;
	[SerializeField] private Image bgImage;
	/// <summary>
	/// SetButtonAndCount reads elements 0 and 1 of the four Notice, Present, Partner and RPReward
	/// arrays, so each needs at least two entries: element 0 is shown with the marker and element 1
	/// without it.
	/// </summary>
	[SerializeField] private GameObject[] PerspectiveButtonObjects;
	[SerializeField] private GameObject[] NoticeButtonObjects;
	[SerializeField] private GameObject[] PresentButtonObjects;
	[SerializeField] private GameObject[] PartnerButtonObjects;
	[SerializeField] private GameObject[] RPRewardButtonObjects;
	[SerializeField] private GameObject MissionCountObject;
	[SerializeField] private GameObject SoloCountObject;
	[SerializeField] private GameObject MultiCountObject;
	[SerializeField] private GameObject NoticeCountObject;
	[SerializeField] private GameObject PresentCountObject;
	[SerializeField] private GameObject PartnerCountObject;
	[SerializeField] private GameObject RPRewardCountObject;
	[SerializeField] private GameObject CountAreaObject;
	[SerializeField] private List<GameObject> ActiveCountObjects;

	private bool isVisibleButton = false;
	/// <summary>
	/// True from the start of an In or Out animation until its observable emits; while set, toggle
	/// taps return at once.
	/// </summary>
	private bool isButtonAnimation = false;

	/// <summary>
	/// Both flags are set only inside the load callbacks, so this stays false until both sprites
	/// have been assigned.
	/// </summary>
	public bool IsComplete {
		get {
			return isPatnerComplete && isBgComplete;
		}
	}

	private bool isPatnerComplete = false;
	private bool isBgComplete = false;

	void Start()
	{
		// The subscriptions are made only when the IAP manager is not yet initialized, and each
		// uses First, so each handles a single matching state change. AddTo ends them when this
		// component is destroyed.
		if(!SingletonMonoBehaviour<IAPManager>.Instance.IsInitialized)
		{
			SingletonMonoBehaviour<IAPManager>.Instance
				.ChangePurchaseStateObservable
				.Where(x => x == IAPManager.IAPStateType.InitializeFailed)
				.First()
				.Subscribe(_ => {
					Debug.Log("IAP Initialize Failed...");
				})
				.AddTo(this);
			
			SingletonMonoBehaviour<IAPManager>.Instance
				.ChangePurchaseStateObservable
				.Where(x => x == IAPManager.IAPStateType.Initialized)
				.First()
				.Subscribe(_ => {
					Debug.Log("IAP Initialize Success!!!");
				})
				.AddTo(this);
			
			SingletonMonoBehaviour<IAPManager>.Instance
				.ChangePurchaseStateObservable
				.Where(x => x == IAPManager.IAPStateType.PurchasePending)
				.First()
				.Subscribe(_ => {
					PurchaseEventArgs args = SingletonMonoBehaviour<IAPManager>.Instance.GetPurchaseEvent();
					// With no stored purchase event, the pending state is consumed with no dialog
					// and no request.
					if(args != null) {
						LANLEDOR.TransitionSystem.TransitionSystem.openDialog("Dialog/NoButtonDialog", R_M.Msg("3_1_1",string.Empty), false);

						Dictionary<string, string> parameters = new Dictionary<string, string>();

						// The receipt is parsed in two levels: its "Payload" string is itself
						// JSON, and that inner object holds the "signature" and "json" values sent
						// to the server.
						JsonData receiptAsJsonT = JsonMapper.ToObject(args.purchasedProduct.receipt);
						String recipt = (string)receiptAsJsonT["Payload"];
						JsonData payloadJson = JsonMapper.ToObject(recipt);
						String signature = (string)payloadJson["signature"];
						String json = (String)payloadJson["json"];
						parameters.Add("receipt", json);
						parameters.Add("signature", signature);
						parameters.Add("transaction_id", args.purchasedProduct.transactionID);

						var session = SingletonMonoBehaviour<OutGameDataContainer>.Instance.SessionModel;
						JsonApiModel api = Singleton<JsonApiModel>.Instance;
						// The store transaction is completed only inside this success callback, so
						// if the request fails the purchase stays pending and the waiting dialog
						// gives way to the failure message.
						api.GetRequest<ShopPurchaseResponse>("shop/purchase", parameters, session.GetHeaderData(), null, null).Subscribe(res => {
							// The shop entry is matched by the store-specific id. If none matches,
							// the analytics event and purchase total are skipped, but the purchase
							// is still completed and the stone balances still updated.
							ShopModel _model =  ShopModel.GetAll().Find(x=>x.ModelData.purchaseId == args.purchasedProduct.definition.storeSpecificId);
							if(_model != null) {
								AppsFlyerHelper.SendPurchaseEvent(_model.ModelData.purchaseId,_model.ModelData.name,_model.ModelData.price.ToString(),"JPY");
								SingletonMonoBehaviour<OutGameDataContainer>.Instance.SetTotalPurchase(_model.ModelData.price);
							}

							SingletonMonoBehaviour<IAPManager>.Instance.OnCompletePurchase(args.purchasedProduct.definition.id);
							// The balances returned by the server replace the local ones, and
							// ChangeUserModel is called afterwards to apply the change.
							SingletonMonoBehaviour<OutGameDataContainer>.Instance.UserModel.ModelData.StoneFree = res.StoneFree;
							SingletonMonoBehaviour<OutGameDataContainer>.Instance.UserModel.ModelData.StonePayment = res.StonePayment;
							SingletonMonoBehaviour<OutGameDataContainer>.Instance.ChangeUserModel();

							// The waiting dialog is closed before the result dialog opens. Its
							// positive button is bound to an empty action, so tapping it only
							// closes the dialog.
							LANLEDOR.TransitionSystem.TransitionSystem.closeDialog(false);
							LANLEDOR.TransitionSystem.TransitionSystem.openDialog("Dialog/SingleButtonDialog", R_M.Msg("3_1_2",string.Empty), false);
							LANLEDOR.TransitionSystem.TransitionSystem.bindDialogPositiveButton(()=>{}, false);
						}, e => {
							LANLEDOR.TransitionSystem.TransitionSystem.closeDialog(false);
							LANLEDOR.TransitionSystem.TransitionSystem.openDialog("Dialog/SingleButtonDialog", R_M.Msg("3_1_3",string.Empty), false);
							LANLEDOR.TransitionSystem.TransitionSystem.bindDialogPositiveButton(()=>{}, false);
						});
					}
				})
				.AddTo(this);

			SingletonMonoBehaviour<IAPManager>.Instance.Initialize();
		}
	}

	/// <summary>
	/// The partner image is reloaded on every call. The background loads only while isBgComplete is
	/// false, and nothing in this class resets that flag, so it loads at most once per component.
	/// </summary>
	public void StartLoading()
	{
		isPatnerComplete = false;
		var partnerModel = SingletonMonoBehaviour<OutGameDataContainer> .Instance.GetCurrentUserPartnerModel();
		StartCoroutine(AssetBundleHelper.Partner.LoadFullImage(partnerModel.ModelData.PartnerId,partnerModel.ModelData.CostumeId,(Texture2D s) => {
			partnerImage.sprite = Sprite.Create(s, new Rect(0, 0, s.width, s.height), Vector2.zero);
			isPatnerComplete = true;
		}));

		if(!isBgComplete) {
			StartCoroutine(AssetBundleHelper.Adv.LoadBg("bg_007",(tex) => {
				bgImage.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero);
				isBgComplete = true;
			}));
		}
	}

	public void Close()
	{
		// Requires a PlayVoiceHelper on the same GameObject, the one Open sets up.
		this.gameObject.GetComponent<PlayVoiceHelper>().Close();
	}

	public void Open()
	{
		// Open clears the partner flag without reloading, so IsComplete stays false until
		// StartLoading runs again.
		isPatnerComplete = false;

		var partnerModel = SingletonMonoBehaviour<OutGameDataContainer> .Instance.GetCurrentUserPartnerModel();
		var partnerData = partnerModel.GetPartnerMasterModel();
		this.gameObject.GetComponent<PlayVoiceHelper>().SetUp(partnerData.ModelData.BattleVoiceName);

		var currentDeck =SingletonMonoBehaviour<OutGameDataContainer>.Instance.GetCurrentDeck();

		// The count area stays hidden until the "In" animation finishes. The RPReward marker is
		// not hidden here because SetButtonAndCount sets it below.
		CountAreaObject.SetActive(false);
		MissionCountObject.SetActive(false);
		SoloCountObject.SetActive(false);
		MultiCountObject.SetActive(false);
		NoticeCountObject.SetActive(false);
		PresentCountObject.SetActive(false);
		PartnerCountObject.SetActive(false);

		int missionCount = 0;
		// Missions that are complete but not yet claimed are summed over the event, normal and
		// achievement lists. Only whether the total is above zero matters, and then "!" is shown
		// instead of a number.
		missionCount += MissionManager.GetEventMissions().FindAll(x => x.Item1.State == (int)MasterEventMissionModel.MissionState.CompleteNotReceive).Count;
		missionCount += MissionManager.GetNormalMissions().FindAll(x => x.Item1.State == (int)MasterNormalMissionModel.MissionState.CompleteNotReceive).Count;
		missionCount += MissionManager.GetAchieveMissions().FindAll(x => x.Item1.State == (int)MasterAchieveMissionModel.MissionState.CompleteNotReceive).Count;

		if(0 < missionCount) {
			MissionCountObject.GetComponentInChildren<Text>(true).text = "!";
			MissionCountObject.SetActive(true);
		}

		var activeMissionList = MissionManager.GetAchieveMissions();
		// The tuples are UniRx value pairs, so FirstOrDefault with no match gives a pair whose Item1
		// is null.
		UniRx.Tuple<UserMissionModelData , MasterAchieveMissionModel > activeMission = activeMissionList.FirstOrDefault(x => 0 < x.Item2.GetForcedOrder() && x.Item1.State == (int)MasterAchieveMissionModel.MissionState.CompleteNotReceive);
		// The mission button is chosen in priority order. First comes a forced achievement that
		// can be claimed. Next is the forced achievement with the lowest forced order. Then comes
		// a claimable normal mission, then the lowest-id opened normal mission, and otherwise the
		// banner. A forced order of zero or less counts as not forced.
		if( activeMission.Item1 != null) {
			missionButton.SetMission(activeMission.Item1, activeMission.Item2);
		} else {
			var forcedList = activeMissionList.Where(x => 0 < x.Item2.GetForcedOrder()).ToList();
			if(0 < forcedList.Count) {
				// Example: with forced orders 3 and 1 and neither claimable, the order-1 mission
				// is shown.
				var firstForced = forcedList.OrderBy(x => x.Item2.GetForcedOrder()).First();
				missionButton.SetMission(firstForced.Item1, firstForced.Item2);
			} else {
				// Only normal missions in the TargetComplete or CompleteNotReceive state are
				// considered; if none exist, the banner is shown.
				var _normal = MissionManager.GetNormalMissions().FindAll(x => x.Item1.State == (int)MasterNormalMissionModel.MissionState.TargetComplete || x.Item1.State == (int)MasterNormalMissionModel.MissionState.CompleteNotReceive);
				if(0 < _normal.Count) {
					var claimable = _normal.FirstOrDefault(x => x.Item1.State == (int)MasterNormalMissionModel.MissionState.CompleteNotReceive);
					if(claimable.Item1 != null) {
						missionButton.SetMission(claimable.Item1, claimable.Item2);
					} else {
						// A mission without an open date counts as opened.
						var openedMission = _normal.Where(x => x.Item1.OpenAt.GetValueOrDefault() < DateTime.Now).OrderBy(x => x.Item1.MissionId).FirstOrDefault();
						if(openedMission.Item1 != null) {
							Debug.Log(openedMission.Item1.OpenAt);
							missionButton.SetMission(openedMission.Item1, openedMission.Item2);
						} else {
							missionButton.SetBanner();
						}
					}
				} else {
					missionButton.SetBanner();
				}
			}
		}

		var countData = SingletonMonoBehaviour<OutGameDataContainer>.Instance;

		var presentCount = countData.UserPresentMap.Values.Where(x => x.IsNotYetReceived()).Count();
		
		var presentString = string.Empty;
		var noticeString = string.Empty;
		var partnerString = string.Empty;
		var RPRewardString = string.Empty;

		// The present marker shows if the container flags an update or any present is still
		// unreceived.
		if(countData.IsUpdatePresent || 0 < presentCount) {
			presentString = "!";
		}

		var lastDate = PlayerPrefsManager.InfoLastReadDate;
		// Notices count as unread when they start after the last read date kept in player prefs.
		var infoCount = countData.InformationMap.Values.Where(x => lastDate < x.StartAtDateTime).Count();
		
		if(countData.IsUpdateInformation || 0 < infoCount) {
			noticeString = "!";
		}

		if(CheckPartnerGoodsInfo()) {
			partnerString = "!";
		}

		if(countData.Multi.CheckRecieveReward(string.Empty)) {
			RPRewardString = "!";
		}

		SetButtonAndCount(noticeString, NoticeButtonObjects, NoticeCountObject);
		SetButtonAndCount(presentString, PresentButtonObjects, PresentCountObject);
		SetButtonAndCount(partnerString, PartnerButtonObjects, PartnerCountObject);
		SetButtonAndCount(RPRewardString, RPRewardButtonObjects, RPRewardCountObject);

		// The buttons count as hidden and the toggle is locked until the "In" animation completes;
		// the first-visit tutorial is started only after that.
		isVisibleButton = false;
		isButtonAnimation = true;

		PlayMainAnimationAsObservable("In").Subscribe(_ => {
			isVisibleButton = true;
			isButtonAnimation = false;
			CountAreaObject.SetActive(true);
			if(PlayerPrefsManager.FirstMypageTransition == 0) {
				StartCoroutine(StartFirstDialog());
			}
		});
	}

	/// <summary>
	/// The tutorial flag is set only when the dialog is closed, so if it is never closed the
	/// tutorial opens again on a later Open.
	/// </summary>
	private IEnumerator StartFirstDialog() {
		yield return new WaitForSeconds(1.0f);
		var dialog =LANLEDOR.TransitionSystem.TransitionSystem.openDialog<TextureDialog>("Dialog/TextureDialog");
		dialog.SetTextrue(new List<Sprite> {
			Resources.Load<Sprite> ("Common/Tutorial/img_first_01"),
			Resources.Load<Sprite> ("Common/Tutorial/img_first_02"),
			Resources.Load<Sprite> ("Common/Tutorial/img_first_03"),
			Resources.Load<Sprite> ("Common/Tutorial/img_first_04"),
			Resources.Load<Sprite> ("Common/Tutorial/img_first_05"),
			Resources.Load<Sprite> ("Common/Tutorial/img_first_06"),
		});
		dialog.SetOnClose(() => {
			PlayerPrefsManager.FirstMypageTransition = 1;
		});
	}

	[SerializeField] private MyPageMissionButton missionButton;

	/// <summary>
	/// Returns true when the current partner has at least one reward that is inside its time
	/// window, not yet exchanged, and affordable. Example: with 50 medals and rewards costing 30
	/// (already exchanged) and 80, the result is false.
	/// </summary>
	private bool CheckPartnerGoodsInfo()
	{
		string activePartnerId = SingletonMonoBehaviour<OutGameDataContainer>.Instance.UserModel.ModelData.PartnerId;
		UserPartnerModel activeUserPartnerModel = SingletonMonoBehaviour<OutGameDataContainer>.Instance.GetUserPartner(activePartnerId);
		int activePartnerMedal = activeUserPartnerModel.ModelData.Medal;
		PartnerDataModel activePartnerDataModel = PartnerDataModel.GetPartner(activePartnerId);

		List<PartnerRewardModel> allRewards = PartnerRewardModel.GetPartnerReward(activePartnerDataModel.ModelData.RewardGroup)
			.FindAll(x => {
				// A missing StartAt means the reward has already started and a missing EndAt means
				// it never ends. The start is inclusive and the end exclusive.
				if (x.ModelData.StartAt.HasValue ? x.ModelData.StartAt.Value <= DateTime.Now : true) {
					return x.ModelData.EndAt.HasValue ? DateTime.Now < x.ModelData.EndAt.Value : true;
				} else {
					return false;
				}
			});
		List<UserExchangeModel> exchangedRewards = SingletonMonoBehaviour<OutGameDataContainer>.Instance.GetUserExchanges("partner");
		// An exchange with a count above zero marks that reward id as taken.
		List<string> exchangedIds = exchangedRewards.FindAll(x => x.ModelData.Count > 0).Select(x => x.ModelData.ExchangeId).ToList();
		int availableRewardIndex = allRewards.FindIndex(x => !exchangedIds.Contains(x.ModelData.ExchangeId) && x.ModelData.UseMedal <= activePartnerMedal);
		return 0 <= availableRewardIndex;
	}

	private void SetButtonAndCount(string txt, GameObject[] buttons, GameObject count) 
	{
		// A null or empty text shows button 1 and hides the count; any other text shows button 0
		// and puts the text into the count's child Text.
		if (string.IsNullOrEmpty(txt)) {
			buttons[0].SetActive (false);
			buttons[1].SetActive (true);
			count.SetActive (false);
		} else {
			buttons[0].SetActive (true);
			buttons[1].SetActive (false);
			count.GetComponentInChildren<Text>(true).text = txt;
			count.SetActive(true);
		}
	}

	void OnEnable()
	{
		
	}

	/// <summary>
	/// Hides every perspective button, then shows them one by one at 0.125-second steps. After a
	/// 0.5-second pause it enables the count area at alpha 0.
	/// </summary>
	IEnumerator StartAnime()
	{
		CountAreaObject.SetActive(false);
		foreach(var obj in PerspectiveButtonObjects) {
			obj.SetActive(false);
		}
		yield return new WaitForSeconds(0.125f);
		foreach(var obj in PerspectiveButtonObjects) {
			obj.SetActive(true);
			yield return new WaitForSeconds(0.125f);
		}

		yield return new WaitForSeconds(0.5f);

		CountAreaObject.SetActive(true);
		CountAreaObject.GetComponent<AlphaController>().SetAlpha(0f);
	}

	[SerializeField] private Animator MainButtonAnimation;
	private IObservable<Unit> PlayMainAnimationAsObservable(string name)
	{
		// Wraps the coroutine so that the observable emits one value and completes once the
		// animation has run through.
		return Observable.FromCoroutine<Unit>((observer) => PlayMainAnimationCoroutine(observer, name));
	}

	private IEnumerator PlayMainAnimationCoroutine(IObserver<Unit> observer, string name)
	{
		MainButtonAnimation.Play (name);
		// Waits one frame so that the animator has entered the new state before its normalized
		// time is read.
		yield return null;
		while (true) { 
			// If the animator is destroyed, the loop ends without emitting, so callbacks waiting
			// on this observable do not run.
			if(MainButtonAnimation == null)
				yield break;
				
			var currentAnimatorState = MainButtonAnimation.GetCurrentAnimatorStateInfo (0);
			// Polls layer 0 each frame until its normalized time reaches 1, the end of one
			// play-through of the state.
			if (currentAnimatorState.normalizedTime < 1f) {
				yield return null;
			} else {
				break;
			}
		}
		observer.OnNext (Unit.Default);
		observer.OnCompleted ();
	}

	public void OnVisibleToggleButtonTap()
	{
		if(isButtonAnimation)
			return;

		// On "Out" the count area is hidden at once; on "In" it is shown only after the animation
		// finishes.
		if(isVisibleButton) {
			isButtonAnimation = true;
			CountAreaObject.SetActive(false);
			PlayMainAnimationAsObservable("Out").Subscribe( _ => {
				isVisibleButton = false;
				isButtonAnimation = false;
			});
		} else {
			isButtonAnimation = true;
			PlayMainAnimationAsObservable("In").Subscribe( _ => {
				isVisibleButton = true;
				isButtonAnimation = false;
				CountAreaObject.SetActive(true);
			});
		}
	}
}
