/*
 * Lifecycle hooks for the card menu window; create, destroy and close each write a log line, and
 * onUpdate is empty.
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

public class CardMenuWindowController : WindowControllerAbstract
{

	public CardMenuWindowController()
	{
	}

	public override void onWindowCreate()
	{
		Debug.Log("CardMenuWindowController onWindowCreate");
	}

	public override void onWindowDestroy()
	{
		Debug.Log("CardMenuWindowController onWindowDestroy");
	}

	public override void onWindowOpen()
	{
		var outGameData = SingletonMonoBehaviour<OutGameDataContainer>.Instance;
		var userCardList = outGameData.UserCardList;
		var deckList = outGameData.DeckList;
	}

	public override void onWindowClose()
	{
		Debug.Log("CardMenuWindowController onWindowClose");
	}

	public override void onUpdate()
	{

	}

}
