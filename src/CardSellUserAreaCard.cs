/*
 * A card from the player's collection on the sell screen. Start counts the copies of its card in
 * the controller's user list and greys the image unless more than one copy exists. Tapping a
 * selected card moves it to the sell area only if more than one copy exists and the area is not
 * full. The down arrow shows under the same count condition.
 */
using System.Linq;
using Revolve.Models;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CardSellUserAreaCard : CardSellCard {
	[SerializeField]
	private Image cardImage;

	[SerializeField]
	private GameObject downArrow;

	// Use this for initialization
	void Start () {
		base.Start();
		this.cardSellController.UserCardListStream.Where(x => x != null).Subscribe(cardList =>  {
			if(cardModel != null) {
				var targetList = cardList.Where(card => card.ModelData.CardId == cardModel.ModelData.CardId);
				if(targetList != null) {
					cardCount = targetList.Count();
				}

			} else {
				cardCount = 0;
			}
			// With exactly one copy the image is grey, the arrow stays hidden and a tap adds
			// nothing, so at least two copies are needed.
			if(1 < cardCount) {
				cardImage.color = Color.white;
			} else {
				cardImage.color = Color.gray;
			}
			this.countText.text = cardCount.ToString();
		});
	}


	public void Update() {
		if(isSelect  && 1 < cardCount) {
			downArrow.SetActive(true);
		} else {
			downArrow.SetActive(false);
		}
		
	}

	public override void OnTap() {
		if(isSelect) {
			// The full-area check comes first, so a full sell area ignores every tap.
			if(cardSellController.IsBuyAreaMax) {
				return;
			}
			if(1 < cardCount) {
				cardSellController.AddSellCard(cardModel);
			}

		}
	}
}
