/*
 * Feeds the deck edit window one deck and the sorted owned cards, and blocks closing while edits
 * are unsaved. onWindowOpen resets the close state, reads the deck id passed through
 * TransitionSystem and looks that deck up in the list returned by ModelListCopy. CanClose runs a
 * small state machine over isWait and state, driven by a two-button discard dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using LANLEDOR.TransitionSystem;
using Revolve.ApiModels;
using Revolve.ApiRequestData;
using Revolve.ApiResponseData;
using Revolve.DataContainer;
using Revolve.LogModels;
using Revolve.ModelData;
using Revolve.Models;
using Revolve.Utility;

public class CardDeckEditWindowController : WindowControllerAbstract
{
	private int editDeckId;
	private List<DeckModel> deckList;
	/// <summary>
	/// True while the discard dialog is open, so repeated CanClose calls open it only once.
	/// </summary>
	private bool isWait = false;
	private TransitionSystem.CloseState state = TransitionSystem.CloseState.eWait;

	public CardDeckEditWindowController()
	{
	}

	public override void onWindowCreate()
	{
		Debug.Log("CardDeckEditWindowController onWindowCreate");
	}

	public override void onWindowDestroy()
	{
		Debug.Log("CardDeckEditWindowController onWindowDestroy");
	}

	public override void onWindowOpen()
	{
		state = TransitionSystem.CloseState.eWait;
		isWait = false;
		object arg = TransitionSystem.GetArgement("deck_id");
		// Without a deck_id argument, deck 1 is edited; a boxed value that is not an int makes the
		// cast below throw.
		if (arg == null) arg = 1;
		editDeckId = (int)arg;


		deckList = SingletonMonoBehaviour<OutGameDataContainer>.Instance.DeckList;
		deckList = ModelsUtility.ModelListCopy<DeckModel, DeckModelData>(deckList);

		// Null when no deck has that id, and that null is passed on to SetEditDeck.
		var editDeck = deckList.FirstOrDefault(currentDeck => currentDeck.ModelData.DeckId == editDeckId);
		var cardList = SingletonMonoBehaviour<OutGameDataContainer>.Instance.UserCardList;
		cardList = Revolve.Models.UserCardModel.Sort(cardList, CardModel.SortOption.eNone);
		var controller = this.parent.GetComponent<CardDeckEditDataController>();
		controller.SetEditDeck(editDeck);
		controller.SetUserCardList(cardList);
	}

	public override void onWindowClose()
	{
		Debug.Log("CardDeckEditWindowController onWindowClose");
	}

	public override void onUpdate()
	{
		
	}

	public override TransitionSystem.CloseState CanClose()
	{
		var deckEditDataController = parent.GetComponent<CardDeckEditDataController>();
		// A clean or missing data controller closes at once. When there are unsaved edits, the
		// first call opens the dialog and returns eWait. After Yes, IsDirty is cleared, so the
		// next call falls through to eClose. After No, eCansel is returned once and isWait and
		// state are reset, so a later close attempt asks again.
		if(deckEditDataController != null && deckEditDataController.IsDirty )
		{
			if (!isWait)
			{
				isWait = true;
				TransitionSystem.openDialog("Dialog/TwoButtonDialog", R_M.Msg("2_1_2_4", "デッキの変更を破棄しますか？"), true);
                TransitionSystem.bindDialogPositiveButton(() =>
                {
                    deckEditDataController.IsDirty = false;
                    state = TransitionSystem.CloseState.eClose;
                }, true);
                TransitionSystem.bindDialogNegativeButton(() =>
				{
					state = TransitionSystem.CloseState.eCansel;
				}, true);
				
			}
			if (state == TransitionSystem.CloseState.eCansel)
			{
				state = TransitionSystem.CloseState.eWait;
				isWait = false;
				return TransitionSystem.CloseState.eCansel;
			}
			return state;
		}

		return TransitionSystem.CloseState.eClose;
	}

}
