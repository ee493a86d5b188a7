/*
 * Gives the deck menu the user's deck list and holds the window in preprocessing until the data
 * controller reports it is ready. preProcessing caches the data controller and hands it the deck
 * list. isPreProcessing then returns true while IsComplete is false. onWindowOpen passes the
 * container's current list again.
 */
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

public class CardDeckMenuWindowController : WindowControllerAbstract
{
	private CardDeckMenuDataController deckMenuController;
	private bool isComplete;

	public CardDeckMenuWindowController()
	{
	}

	public override void preProcessing()
	{
		deckMenuController = parent.GetComponent<CardDeckMenuDataController>();

		var deckList = SingletonMonoBehaviour<OutGameDataContainer>.Instance.DeckList;
		deckMenuController.SetDeckList(deckList);
	}

	public override bool isPreProcessing()
	{
		// Stays false until preProcessing has found the controller, so waiting continues until
		// then.
		isComplete = (deckMenuController != null
						  && deckMenuController.IsComplete);
		return !isComplete;
	}

	public override void onWindowCreate()
	{
		Debug.Log("CardDeckMenuWindowController onWindowCreate");
	}

	public override void onWindowDestroy()
	{
		Debug.Log("CardDeckMenuWindowController onWindowDestroy");
	}

	public override void onWindowOpen()
	{
		var deckList = SingletonMonoBehaviour<OutGameDataContainer>.Instance.DeckList;
		deckMenuController.SetDeckList(deckList);
	}

	public override void onWindowClose()
	{
		Debug.Log("CardDeckMenuWindowController onWindowClose");
	}

	public override void onUpdate()
	{

	}

}
