/*
 * A sell-area slot that shows how many copies of its card are queued for sale. Start subscribes to
 * the controller's sell-area list and counts entries that share this slot's card id. Update turns
 * that count into empty or filled visuals and clears the card once the count is zero while the
 * slot is unselected. Tapping a selected, filled slot asks the controller to remove its card.
 */
using System.Linq;
using Revolve.Models;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Revolve.Utility.GuiImput;

public class CardSellAreaCard : CardSellCard {
	[SerializeField] 
	private GameObject emptyFrame;

	[SerializeField]
	private GameObject upArrow;

	[SerializeField]
	private GameObject cardObject;

	private bool isEmpty = true;
	public bool IsEmpty {
		get {
			return isEmpty;
		}
	}
	
	// Use this for initialization
	void Start () {
		base.Start();
		cardObject.SetActive(false);
		// The subscription reads the controller, so SetCardSellController has to run before Start.
		this.cardSellController.SellAreaCardListStream.Where(x => x != null).Subscribe(cardList => {
			if(cardModel != null) {
				var targetList = cardList.Where(card => card.ModelData.CardId == cardModel.ModelData.CardId);
				if(targetList != null) {
					cardCount = targetList.Count();
				}
			} else {
				cardCount = 0;
			}
			this.countText.text = cardCount.ToString();
		});

	}
	
	// Update is called once per frame
	public void Update () {
		if(cardCount == 0) {
			isEmpty = true;
			cardObject.SetActive(false);
			emptyFrame.SetActive(true);
			if(!isSelect) {
				// The clearing is skipped while the slot is selected, so a selected slot keeps its
				// card model even at zero.
				SetCardData(null, 0);
			}
		} else if(cardCount != 0) {
			isEmpty = false;
			cardObject.SetActive(true);
			emptyFrame.SetActive(false);
		}

		// The up arrow shows only on a slot that is both selected and filled.
		if(isSelect && !isEmpty) {
			upArrow.SetActive(true);
		} else {
			upArrow.SetActive(false);
		}



	}

	public override void OnTap() {
		if(isSelect) {
			if(isEmpty) {
				return;
			}

			cardSellController.RemoveSellCard(cardModel);
		}
	}

	public void SetEmpty(bool isEmpty) {
		this.isEmpty = isEmpty;
	}
}
