/*
 * Opens a card detail dialog for preview requests and shuts it on forced close requests. Requests
 * are ignored while the object is already active, so only one preview shows at a time. When the
 * user closes the dialog, the object hides and a non-forced close is broadcast. The forced-close
 * filter here ignores that non-forced close.
 */
using System.Linq;
using Revolve.Card;
using Revolve.Card.Controller;
using LANLEDOR.TransitionSystem;
using UniRx;
using UnityEngine;
using Assets.Revolve.Scripts.Battle.View;

public class CardPreviewController : MonoBehaviour
{
	private CardDetailController _cardDetailController;
	private readonly bool _isSystem = true;

	void Start()
	{
		this.gameObject.SetActive(false);
		UIController.Instance.CardPreviewAsObservable.Where(_=>!this.gameObject.activeInHierarchy).TakeUntilDestroy(gameObject).Subscribe(x=>Setup(x.Item1)).AddTo(this);
		UIController.Instance.CardPreviewCloseAsObservable.Where(force=>force).TakeUntilDestroy(gameObject).Subscribe(_=>ForceClose()).AddTo(this);
	}

	private void Setup(string key){
		var keys = key.Split('/');
		// Only the last segment of the key is used to find the model under "Game/Card".
		var model = Core.Utility.Singleton<Core.Data.Manager>.Instance.GetObject(string.Format("Game/Card/{0}", keys.Last()));
		if(model!=null){
			this.gameObject.SetActive(true);

			_cardDetailController = CardDetailAction.OpenCardDetailFirst(Revolve.Utility.MonoBehaviour.SingletonMonoBehaviour<GameEngine>.Instance.GetCardmodel(model), () =>
				{
					this.gameObject.SetActive(false);
					_cardDetailController = null;
					UIController.Instance.CardPreviewClose(false);
				},_isSystem);
		}else{
			// An unknown card leaves nothing shown.
			this.gameObject.SetActive(false);
		}
	}

	public void ForceClose(){
		if (_cardDetailController != null)
		{
			// The detail is closed, then the dialog is closed with the same system flag used to
			// open it.
			_cardDetailController.CloseDetail();
			TransitionSystem.closeDialog(_isSystem);
			_cardDetailController = null;
		}
		this.gameObject.SetActive(false);
	}
}
