/*
 * Feeds a deck list to a SlideView. SetDeckList installs two callbacks: one returns the deck
 * prefab for valid indices, and the other fills each created view with that deck's cards and
 * leader card id. It then reloads the centre view if one exists. Disabling clears the list, so
 * both callbacks do nothing until SetDeckList runs again. GetIndex, IsStartEnd and MoveSlide pass
 * straight through to the SlideView.
 */
using System.Collections.Generic;
using LANLEDOR.SlideView;
using UnityEngine;
using Utility;
using Revolve.Models;

public class CardDeckMenuSlide : MonoBehaviour {
	[SerializeField] 
	private SlideView slideView;

	[SerializeField]
	private GameObject deckPrefab;

	private List<DeckModel> deckList;


	private void OnEnable() {
		
	}

	private void OnDisable() {
		deckList = null;
	}

	// Update is called once per frame
	void Update () {
		
	}

	public void SetDeckList(List<DeckModel> deckList) {
		this.deckList = deckList;
		// The lambdas read the field, so clearing the field on disable empties them.
		slideView.GetViewPrefab = (i) => {
			if(this.deckList == null) {
				return null;
			}
			// Indices outside the list get no view; with three decks, indices 0 to 2 get the
			// prefab and 3 gets null.
			if(0 <= i && i < this.deckList.Count) {
				return deckPrefab;
			} else {
				return null;
			}
		};
		slideView.SetViewObject = (i, gameObject) => {
			if(this.deckList == null) {
				return;
			}
			if(0 <= i && i < this.deckList.Count) {
				Debug.Log(this.deckList[i]);
				gameObject.GetComponent<CardDeckMenuList>().SetCardList(this.deckList[i].ToCardList(), this.deckList[i].GetLeaderCard().ModelData.CardId);
			}
		};

		// The reload runs only when a centre view already exists; it refreshes the shown page with
		// the new list at the current index.
		if(slideView.CenterObject != null) {
			slideView.ReloadView(GetIndex(), slideView.CenterObject);
		}
	}

	public int GetIndex() {
		return slideView.DisplayIndex;
	}

	public bool IsStartEnd() {
		return slideView.IsStartEnd;
	}

	public void MoveSlide(int index, SlideView.DelegateOnEvent OnMoveEnd = null) {
		// The end callback is stored before the slide starts, replacing any earlier one, or
		// clearing it when none is given.
		slideView.OnEndSkip = OnMoveEnd;
		slideView.SlideIndex(index);
	}
	
}
