/*
 * Drives the pack opening effect and its sounds from SPFX clip events. Awake picks a silver or
 * gold effect by pack type and wraps the static SPFX clip event as an observable. Start counts
 * rare cards per group of five, arms a one-shot "tap_flash" listener that chooses a flash trigger,
 * keeps the waiting sound looping while a tap is pending, and starts the first lottery listener.
 * Each "lottery" event then plays one group's animation and arms the next, until all groups are
 * done and the effect fades and the result window opens. TapArea fires the pending flash trigger
 * once.
 */
using System;
using UnityEngine;
using System.Collections;

using LANLEDOR.TransitionSystem;
using UnityEngine.Events;
using Revolve.Models;
using UnityEngine.UI;

using Revolve.Network.WebAPI;
using Assets.Revolve.Scripts.Network.WebAPI.Models.ResponseParameters;
using System.Linq;
using Revolve;
using System.Collections.Generic;
using SPFX;
using UniRx;
using UniRx.Triggers;
using Revolve.Utility;
using Revolve.Utility.MonoBehaviour;
using DataContainer = Revolve.DataContainer;
using Revolve.DataContainer;
using Assets;

public class PackEffectDataController : MonoBehaviour
{
	[SerializeField]
	private GameObject GachaGoldEffectObject;

	[SerializeField]
	private GameObject GachaSilverEffectObject;

	private GameObject GachaEffect;
	private SPFXInstance GachaEffectInstance;
	private IObservable<CLIPEVENTDATA> _sparkEventAsObservable;
	/// <summary>
	/// Each read builds a new published sequence over the event, so each subscription below
	/// attaches its own handler to the static callback.
	/// </summary>
	public IObservable<CLIPEVENTDATA> SparkEventAsObservable { get { return _sparkEventAsObservable.Publish().RefCount(); } }

	/// <summary>
	/// Set by the "tap_flash" listener and cleared by TapArea; None means no tap is pending.
	/// </summary>
	private SparkTriggerNames NextTrigger;

	/// <summary>
	/// One entry per group of five cards, holding how many cards in that group have RarityId above
	/// 2; LotteryNowCount indexes the next group to play.
	/// </summary>
	private List<int> LotteryGoldCounts = new List<int>();
	private int LotteryNowCount;

	private bool IsStarted;

	/// <summary>
	/// The integer values are passed to KickTrigger, so they must match the trigger numbers set up
	/// in the effect assets.
	/// </summary>
	private enum SparkTriggerNames
	{
		None         = 0,
		Start        = 1,
		FlashNormal  = 2,
		FlashGold    = 3,
		FlashRainbow = 4,
		LotteryG0    = 5,
		LotteryG1    = 6,
		LotteryG2    = 7,
		LotteryG2a   = 8,
		LotteryG3    = 9,
		LotteryG3a   = 10,
		LotteryG4    = 11,
		LotteryG5    = 12,
		FrontFade    = 13,
		BackFade     = 14,
	}

	CriAtomExPlayback PackStartWaitSE;

	void Awake()
	{
		_sparkEventAsObservable = Observable.FromEvent< SPFXSystem.ClipEventEvent, CLIPEVENTDATA >(
			h => h.Invoke,
			h => SPFXSystem.ClipEventEventCallback += h,
			h => SPFXSystem.ClipEventEventCallback -= h);

		//エフェクト生成
		if (SingletonMonoBehaviour<PackResultDataContainer>.Instance.ResultType == PackResultDataContainer.PackType.FreeBox ||
		    SingletonMonoBehaviour<PackResultDataContainer>.Instance.ResultType == PackResultDataContainer.PackType.ShareBox)
		{
			// FreeBox and ShareBox use the silver effect; every other pack type uses the gold one.
			GachaEffect = Instantiate(GachaSilverEffectObject);
		}
		else
		{
			GachaEffect = Instantiate(GachaGoldEffectObject);
		}

		GachaEffectInstance = GachaEffect.GetComponent<SPFXInstance>();
	}


	void Start()
	{
		SingletonMonoBehaviour<CRISoundPlayer>.Instance.BGMStop();
		SingletonMonoBehaviour<CRISoundPlayer>.Instance.PlaySe(CRISoundPlayer.SeTypeEnum.SE_50);

		int count = 0;
		var cards = SingletonMonoBehaviour<PackResultDataContainer>.Instance.GetCards.Select(x => CardModel.GetCardModel(x)).ToList();

		// For ten cards with rarities 1,3,1,4,2 and 2,2,1,1,3 the list becomes [2, 1]. Cards after
		// the last full group of five add no entry.
		foreach (var card in cards.Select((v, i) => new { v, i }))
		{
			if (card.v.ModelData.RarityId > 2)
			{
				count++;
			}

			if ((card.i + 1 ) % 5 == 0)
			{
				LotteryGoldCounts.Add(count);
				count = 0;
			}
		}


		// Only the first "tap_flash" event is taken; it picks the flash by effect type, defaulting
		// to FlashNormal.
		SparkEventAsObservable
			.Where(x => x.StrParam1 == "tap_flash")
			.First()
			.Subscribe(_ =>
			{
				Debug.Log("tap_flash!");

				if (SingletonMonoBehaviour<PackResultDataContainer>.Instance.EffectType == PackResultDataContainer.EffectTypes.GoldEffect)
				{
					NextTrigger = SparkTriggerNames.FlashGold;
				}
				else if (SingletonMonoBehaviour<PackResultDataContainer>.Instance.EffectType == PackResultDataContainer.EffectTypes.RainbowEffect)
				{
					NextTrigger = SparkTriggerNames.FlashRainbow;
				}
				else
				{
					NextTrigger = SparkTriggerNames.FlashNormal;
				}
			});

		PackStartWaitSE = SingletonMonoBehaviour<CRISoundPlayer>.Instance.PlaySe(CRISoundPlayer.SeTypeEnum.SE_43);

		// Every frame: while no tap is pending the waiting sound is stopped, and while a tap is
		// pending it is restarted each time it ends, so it loops until TapArea clears NextTrigger.
		this.UpdateAsObservable()
			.Subscribe(_ =>
			{
				if (PackStartWaitSE.status == CriAtomExPlayback.Status.Playing && NextTrigger == SparkTriggerNames.None) 
				{
					PackStartWaitSE.Stop();
				}
				else if (PackStartWaitSE.status == CriAtomExPlayback.Status.PlayEnd && NextTrigger != SparkTriggerNames.None)
				{
					PackStartWaitSE = SingletonMonoBehaviour<CRISoundPlayer>.Instance.PlaySe(CRISoundPlayer.SeTypeEnum.SE_43);
				}
			});

		// The first lottery listener is registered before the Start trigger is kicked, so it is in
		// place before the effect can raise a "lottery" event.
		SetLotteryCallback();
		GachaEffectInstance.KickTrigger((int)SparkTriggerNames.Start);
	}

	/// <summary>
	/// Once every group has been played, the next "lottery" event fades both layers and leaves for
	/// the result window instead of choosing a group.
	/// </summary>
	public void SetLotteryCallback()
	{
		if (LotteryNowCount >= LotteryGoldCounts.Count)
		{
			SparkEventAsObservable
				.Where(x => x.StrParam1 == "lottery")
				.First()
				.Subscribe(_ =>
				{
					GachaEffectInstance.KickTrigger((int)SparkTriggerNames.FrontFade);
					GachaEffectInstance.KickTrigger((int)SparkTriggerNames.BackFade);
					//終わったら結果画面に戻る
					StartCoroutine(NextScene());
				});

			return;
		}

		// The value is 0 to 5 because each group holds five cards; for 3 the trigger is LotteryG3
		// or LotteryG3a with equal chance.
		int goldCount = LotteryGoldCounts[LotteryNowCount];
		SparkTriggerNames trigger = SparkTriggerNames.None;

		switch (goldCount)
		{
		case 0: trigger = SparkTriggerNames.LotteryG0; break;
		case 1: trigger = SparkTriggerNames.LotteryG1; break;
		case 2: trigger = UnityEngine.Random.Range(0, 2) == 0 ? SparkTriggerNames.LotteryG2 : SparkTriggerNames.LotteryG2a; break;
		case 3: trigger = UnityEngine.Random.Range(0, 2) == 0 ? SparkTriggerNames.LotteryG3 : SparkTriggerNames.LotteryG3a; break;
		case 4: trigger = SparkTriggerNames.LotteryG4; break;
		case 5: trigger = SparkTriggerNames.LotteryG5; break;
		}

		SparkEventAsObservable
		.Where(x => x.StrParam1 == "lottery")
		.First()
		.Subscribe(_ =>
		{
			//ガチャ抽選中SE
			switch (trigger)
			{
			case SparkTriggerNames.LotteryG0:
				SingletonMonoBehaviour<CRISoundPlayer>.Instance.PlaySe(CRISoundPlayer.SeTypeEnum.SE_34);
				break;

			default:
				// Every group with at least one rare card uses SE_35; an all-common group uses
				// SE_34.
				SingletonMonoBehaviour<CRISoundPlayer>.Instance.PlaySe(CRISoundPlayer.SeTypeEnum.SE_35);
				break;
			}

			GachaEffectInstance.KickTrigger((int)trigger);
			// The next group's listener is armed one frame later, after the current "lottery"
			// event has been handled.
			StartCoroutine(WaitSetLotteryCallback());
		});

		// The trigger for this group is already captured by the listener, so the index moves on
		// immediately and the next call reads the following group.
		LotteryNowCount++;
	}

	IEnumerator WaitSetLotteryCallback()
	{
		yield return null;
		SetLotteryCallback();
	}

	IEnumerator NextScene()
	{
		// Gives the fade triggers two seconds before the separately instantiated effect object is
		// destroyed and the result window opens.
		yield return new WaitForSeconds(2);
		Destroy(GachaEffect);
		GetComponent<Window>().asyncOpenWindow("PackResultWindow");
	}

	/// <summary>
	/// Taps do nothing until the "tap_flash" event has set a trigger; resetting to None afterwards
	/// means one tap fires it once and lets the update loop stop the waiting sound.
	/// </summary>
	public void TapArea()
	{
		if (NextTrigger != SparkTriggerNames.None)
		{
			//SE処理
			SingletonMonoBehaviour<CRISoundPlayer>.Instance.PlaySe(CRISoundPlayer.SeTypeEnum.SE_51);

			if(SingletonMonoBehaviour<PackResultDataContainer>.Instance.ResultType == PackResultDataContainer.PackType.FreeBox 
			   || SingletonMonoBehaviour<PackResultDataContainer>.Instance.ResultType == PackResultDataContainer.PackType.ShareBox){
				// Box packs start BGM_11 on the tap, passing false to PlayBgm.
				SingletonMonoBehaviour<CRISoundPlayer>.Instance.PlayBgm(CRISoundPlayer.BgmTypeEnum.BGM_11,false);
			}

			switch (NextTrigger)
			{
			case SparkTriggerNames.FlashNormal:
				SingletonMonoBehaviour<CRISoundPlayer>.Instance.PlaySe(CRISoundPlayer.SeTypeEnum.SE_34);
				break;
			case SparkTriggerNames.FlashGold:
				SingletonMonoBehaviour<CRISoundPlayer>.Instance.PlaySe(CRISoundPlayer.SeTypeEnum.SE_35);
				break;
			case SparkTriggerNames.FlashRainbow:
				SingletonMonoBehaviour<CRISoundPlayer>.Instance.PlaySe(CRISoundPlayer.SeTypeEnum.SE_36);
				break;
			}

			GachaEffectInstance.KickTrigger((int)NextTrigger);
			NextTrigger = SparkTriggerNames.None;
		}
	}
}
