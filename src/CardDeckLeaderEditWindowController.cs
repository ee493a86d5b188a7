/*
 * Opens the leader edit screen for one deck. It reads the deck_id argument, finds that deck in the
 * container's deck list and passes it to CardDeckLeaderEditDataController.Open. The other
 * lifecycle hooks only log or do nothing.
 */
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

public class CardDeckLeaderEditWindowController : WindowControllerAbstract
{
	public CardDeckLeaderEditWindowController()
	{
	}

	public override void onWindowCreate()
	{
		Debug.Log("CardDeckLeaderEditWindowController onWindowCreate");
	}

	public override void onWindowDestroy()
	{
		Debug.Log("CardDeckLeaderEditWindowController onWindowDestroy");
	}

	public override void onWindowOpen()
	{
		object arg = TransitionSystem.GetArgement("deck_id");
		// With no deck_id argument, deck 1 is edited.
		arg = arg ?? 1;
		int editDeckId = (int)arg;

		var deckList = SingletonMonoBehaviour<OutGameDataContainer>.Instance.DeckList;

		var controller = this.parent.GetComponent<CardDeckLeaderEditDataController>();
		// If no deck has that id, Open receives null.
		DeckModel editDeck = deckList.FirstOrDefault(currentDeck => currentDeck.ModelData.DeckId == editDeckId);
		controller.Open(editDeck);
	}

	public override void onWindowClose()
	{
		Debug.Log("CardDeckLeaderEditWindowController onWindowClose");
	}

	public override void onUpdate()
	{

	}

}
