/*
 * Handles "CardCheck" play messages. The object is shown, and one second later the card is
 * checked. If the type is "All", or matches the local controller, the card is highlighted on the
 * board and previewed for three seconds. The highlight and preview are then closed, and after one
 * more second the object hides and continue is sent. In every other case continue is sent at once.
 */
using System.Linq;
using Assets.Revolve.Scripts.Battle.View;
using Revolve.Card.Controller;
using UniRx;
using UnityEngine;

public class CardCheckController : MonoBehaviour
{
	void Start()
	{
		this.gameObject.SetActive(false);
		UIController.Instance.PlayProcessAsObservable.Where(x=>x.Key == "CardCheck").Do(_=>this.gameObject.SetActive(true)).Delay(System.TimeSpan.FromSeconds(1))
			.Select(x=>x.Jco).TakeUntilDestroy(gameObject).Subscribe(CardCheck);
	}

	private void CardCheck(Core.Command.Communication.JSONCommunicateObject jco){
		var path = jco.GetValue("Path");
		var type = jco.GetValue("Type");
		var controllerType = Revolve.Utility.MonoBehaviour.SingletonMonoBehaviour<GameEngine>.Instance.GetControllerType("Mine");
		bool effectCheck = false;
		switch(type){
		case "All":
			effectCheck = true;
			break;
		default:
			// Any type other than "All" counts only when its controller type equals the local one.
			effectCheck = controllerType == Revolve.Utility.MonoBehaviour.SingletonMonoBehaviour<GameEngine>.Instance.GetControllerType(type);
			break;
		}
		if(effectCheck){
			var keys = path.Split('/');
			// Only the last path segment is kept; for example, a path ending in "c12" gives
			// "Game/Card/c12".
			var key = string.Format("Game/Card/{0}", keys.Last());
			var model = Core.Utility.Singleton<Core.Data.Manager>.Instance.GetObject(key);
			if(model!=null){
				this.gameObject.SetActive(true);
				var selectObj = Revolve.Utility.MonoBehaviour.SingletonMonoBehaviour<ObjectController>.Instance.GetCardObject(model);
				// 選択表示.
				if (selectObj != null){
					selectObj.SetEffectSelect(true);
				}
				UIController.Instance.CardPreview(key, true);
				Observable.Timer(System.TimeSpan.FromSeconds(3d)).Do(_=>{
					UIController.Instance.CardPreviewClose(true);
					if (selectObj != null){
						selectObj.SetEffectSelect(false);
					}
				}).Delay(System.TimeSpan.FromSeconds(1d)).TakeUntilDisable(this).Subscribe(_=>{this.gameObject.SetActive(false);UIController.Instance.SendContinue();});
				return;
			}

		}
		// Reached when the type does not match or no model exists for the key.
		this.gameObject.SetActive(false);
		UIController.Instance.SendContinue();
	}
}
