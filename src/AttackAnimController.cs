/*
 * Runs the attack animation for each "Battle" state message. It hides the battle info view, points
 * the attack cursor from the attacking card to its target, and plays the attack voice. When the
 * voice finishes it sends continue and hides itself. The target is the card named by "To" when
 * that key is present. Otherwise it is slot "Anima/3" on the side opposite the attacker.
 */
using System.Collections;
using System.Linq;
using Assets;
using Core.Utility;
using SPFX;
using UniRx;
using UnityEngine;
using DG.Tweening;
using Core.Data;
using Assets.Revolve.Scripts.Battle.View;

public class AttackAnimController : MonoBehaviour
{
	[SerializeField]
	private PlayerVoice _playerVoice;  

	void Start()  
	{  
		this.gameObject.SetActive(false);
		var uiCtlr = UIController.Instance;
		// The object is re-activated before StartCoroutine because Unity cannot start a coroutine
		// on an inactive GameObject.
		uiCtlr.StateProcessAsObservable.Where(x=>x.Key == "Battle").Select(x=>x.Jco).TakeUntilDestroy(gameObject).Subscribe(x =>{
			Revolve.Utility.MonoBehaviour.SingletonMonoBehaviour<BattleInfoView>.Instance.Close();
			gameObject.SetActive(true);
			StartCoroutine(BattleShow(x));
		}).AddTo(this);
	}  

	private IEnumerator BattleShow(Core.Command.Communication.JSONCommunicateObject jco){
		string To = null;
		var keys = jco.keys.ToList();
		// "To" is read only when the key exists, so a missing key leaves To null and the fallback
		// target is used.
		if(keys.Exists(x=>x == "To")){
			To = jco.GetValue("To");
		}
		Core.Data.Object From = Singleton<Core.Data.Manager>.Instance.GetObject(jco.GetValue("From"));
		var fromObj = Revolve.Utility.MonoBehaviour.SingletonMonoBehaviour<ObjectController>.Instance.GetCardObject( From );
		if( fromObj != null ) 
		{
			GameObject fromObject = fromObj.gameObject;
			Revolve.Utility.MonoBehaviour.SingletonMonoBehaviour<AttackCursor>.Instance.PosStart = fromObject.transform.position;
		}
		if( !string.IsNullOrEmpty(To) ){
			Core.Data.Object toCard = Singleton<Core.Data.Manager>.Instance.GetObject(To);
			var toObj = Revolve.Utility.MonoBehaviour.SingletonMonoBehaviour<ObjectController>.Instance.GetCardObject( toCard );
			if( toObj != null ) 
			{
				GameObject toObject = toObj.gameObject;
				Revolve.Utility.MonoBehaviour.SingletonMonoBehaviour<AttackCursor>.Instance.PosEnd = toObject.transform.position;
			}
		}else{
			var fromPath = jco.GetValue("From").Split('/');
			var mine = Revolve.Utility.MonoBehaviour.SingletonMonoBehaviour<GameEngine>.Instance.GetControllerType("Mine").ToString();
			// For example, if From is "P1/Field/2" and the local controller type prints as "P1",
			// the attacker is local, so the target side is "Op".
			var op = fromPath[0] == mine ? "Op" : "Mine";
			var targetObj = Revolve.Utility.MonoBehaviour.SingletonMonoBehaviour<ObjectController>.Instance.GetCardObject( string.Format("{0}/Anima/3", Revolve.Utility.MonoBehaviour.SingletonMonoBehaviour<GameEngine>.Instance.GetControllerType(op)));
			if( targetObj != null ) 
			{
				Revolve.Utility.MonoBehaviour.SingletonMonoBehaviour<AttackCursor>.Instance.PosEnd = targetObj.transform.position;
			}
		}
		// If a card object was not found, its cursor endpoint keeps whatever value was set before.
		Revolve.Utility.MonoBehaviour.SingletonMonoBehaviour<AttackCursor>.Instance.IsUse.Value = true;
		yield return _playerVoice.Attack(jco).StartAsCoroutine();
		// Continue is sent only after the voice coroutine returns, and before the object is hidden
		// again.
		UIController.Instance.SendContinue();
		this.gameObject.SetActive(false);
	}
}
