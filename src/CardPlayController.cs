/*
 * Plays the summon sequence for "PlayCard" messages. The card's voice starts first, and a summon
 * effect is placed on the card's board object. Continue is sent once the effect has destroyed
 * itself and the voice observable has emitted. The effect prefab is loaded from asset bundles on
 * first use and cached in SummonEffectPrefab.
 */
using System;
using UnityEngine;
using Revolve.Utility.Resource;
using Assets.Revolve.Scripts.Battle.View;
using System.Collections;
using UniRx;
using SPFX;

public class CardPlayController : MonoBehaviour
{
	[SerializeField]
	private BattleUiCardController _card;
	private GameObject SummonEffectPrefab;

	void Start()
	{
		var uiCtlr = UIController.Instance;
		uiCtlr.PlayProcessAsObservable.Where(x=>x.Key == "PlayCard").Select(x=>x.Jco).Subscribe(x=>StartCoroutine(Setup(x))).AddTo(this);
	}

	public void Finish()
	{
		UIController.Instance.SendContinue();
	}

	public IEnumerator Setup(Core.Command.Communication.JSONCommunicateObject jco)
	{
		var key = jco.GetValue("Key");
		// The voice starts before the card lookup, so it still plays when the card object is
		// missing and Finish runs at once.
		var voiceObservable = Revolve.Utility.MonoBehaviour.SingletonMonoBehaviour<PlayerVoice>.Instance.PlayCard(jco);
		var obj = Revolve.Utility.MonoBehaviour.SingletonMonoBehaviour<ObjectController>.Instance.GetCardObject(Core.Utility.Singleton<Core.Data.Manager>.Instance.GetObject(key));
		if(obj == null){
			Finish();
			yield break;
		}
		if(SummonEffectPrefab == null){
			yield return StartCoroutine(AssetBundleHelper.Effect.LoadSpfxEffect("buff_summons_00", o =>
				{
					SummonEffectPrefab = o;
				}));
		}
		// The local transform is reset so the effect sits at the card's origin at unit scale.
		var summonObj = GameObject.Instantiate<GameObject>(SummonEffectPrefab);
		summonObj.transform.SetParent(obj.transform, false);
		summonObj.transform.localScale = Vector3.one;
		summonObj.transform.localPosition = Vector3.zero;
		summonObj.transform.localRotation = Quaternion.identity;
		var inst = summonObj.GetComponent<SPFXInstance>();
		// Auto release lets the effect remove itself, which later makes obj compare equal to null
		// in the wait loop.
		inst.IsAutoRelease = true;
		inst.IsLoop = false;
		StartCoroutine(CheckObjDestory(summonObj, voiceObservable));
	}

	private IEnumerator CheckObjDestory(GameObject obj,IObservable<Unit> voiceObservable){
		bool VoiceState = true;
		// The flag clears on the first emission; if the voice never emits, the loop never ends and
		// continue is not sent.
		voiceObservable.Subscribe(_=>VoiceState=false);
		// The condition is polled once per frame.
		while(obj != null || VoiceState){
			yield return 0;
		}
		Finish();
		yield return 0;
	}
}
