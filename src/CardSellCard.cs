/*
 * Shared base for cards on the sell screen. It holds the card model, the displayed copy count and
 * the selection state, and routes input to a CardSellController. Selection toggles a frame, and a
 * long tap asks the controller to show the card's details. Each drag event is first handled by the
 * base SelectableObject and then forwarded to parent handlers of the same kind. SetCardData sets
 * the model and the count together.
 */
using UnityEngine;
using Revolve.Models;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Revolve.Utility.GuiImput;

public abstract class CardSellCard : SelectableObject {
	protected CardModel cardModel;
	[SerializeField]
	protected Text nameText;

	[SerializeField]
	protected Text countText;

	[SerializeField]
	protected GameObject selectFrame;

	/// <summary>
	/// Set only through OnSelect and OnUnSelect; subclasses read it to gate taps and arrows.
	/// </summary>
	protected bool isSelect;

	/// <summary>
	/// Subclasses overwrite this from the controller's streams, so it can differ from the count
	/// last passed to SetCardData.
	/// </summary>
	protected int cardCount = 0;

	public CardModel CardModel {
		get {
			return cardModel;
		}
	}

	public int CardCount {
		get{ 
			return cardCount;
		}
	}

	protected CardSellController cardSellController;

	public void SetCardSellController(CardSellController controller) {
		cardSellController = controller;
	}

	// Use this for initialization
	public virtual void Start () {
		base.Start();
		selectFrame.SetActive(false);
	}

	public virtual void OnSelect() {
		isSelect = true;
		selectFrame.SetActive(true);
	}

	public virtual void OnUnSelect() {
		isSelect = false;
		selectFrame.SetActive(false);
	}

	public override void OnLongTap() {
		// Needs the controller to be set first, and passes the model even when it is null.
		cardSellController.OnDispCardDetail(cardModel);
	}

	public override void OnBeginDrag(PointerEventData eventData) {
		base.OnBeginDrag(eventData);
		// Forwarding to parents means a drag that starts on a card also reaches enclosing drag
		// handlers.
		FindInterface.DoParentEventSystemHandler<IBeginDragHandler>(transform, parent=>{
			parent.OnBeginDrag(eventData);
		});
	}

	public override void OnDrag(PointerEventData eventData) {
		base.OnDrag(eventData);
		FindInterface.DoParentEventSystemHandler<IDragHandler>(transform, parent=>{
			parent.OnDrag(eventData);
		});
	}
	
	public override void OnEndDrag (PointerEventData eventData) {
		base.OnEndDrag(eventData);
		FindInterface.DoParentEventSystemHandler<IEndDragHandler>(transform, parent=>{
			parent.OnEndDrag(eventData);
		});
	}

	public void SetCardData(CardModel card, int count) {
		this.cardModel = card;
		// A null card leaves the previous name text shown; only the count is reset.
		if(cardModel != null) {
			this.nameText.text = card.ModelData.Name;
		}
		cardCount = count;
		this.countText.text = cardCount.ToString();
	}
}
