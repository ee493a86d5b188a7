/*
 * On open, gives the sell window the user's decks and only those owned cards that have a sale
 * price. Both lists come from OutGameDataContainer and go to CardSellDataController; the other
 * hooks just log.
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

public class CardSellWindowController : WindowControllerAbstract
{
	public CardSellWindowController()
	{
	}

	public override void onWindowCreate()
	{
		Debug.Log("CardSellWindowController onWindowCreate");
	}

	public override void onWindowDestroy()
	{
		Debug.Log("CardSellWindowController onWindowDestroy");
	}

	public override void onWindowOpen()
	{
		var outGameData = SingletonMonoBehaviour<OutGameDataContainer>.Instance;
		var list = outGameData.UserCardList;
		// A card is listed only when its master's sell group Price is above zero, so a card priced
		// 0 never appears for sale.
		var sellGroupMasterList = list.Where(x => x.GetMaster().GetSellGroupModel().ModelData.Price > 0).ToList();
		var controller = parent.GetComponent<CardSellDataController>();
		controller.SetDeckList(outGameData.DeckList);
		controller.SetUserCardList(sellGroupMasterList);
	}

	public override void onWindowClose()
	{
		Debug.Log("CardSellWindowController onWindowClose");
	}

	public override void onUpdate()
	{

	}

}
