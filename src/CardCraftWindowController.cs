/*
 * Prepares the card crafting window when it opens. It passes the user's owned cards and a filtered
 * list of card masters to the CardCraftDataController on the same object. The create, destroy and
 * close hooks only log, and onUpdate does nothing.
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

public class CardCraftWindowController : WindowControllerAbstract
{

	public CardCraftWindowController()
	{
	}

	public override void onWindowCreate()
	{
		Debug.Log("CardCraftWindowController onWindowCreate");
	}

	public override void onWindowDestroy()
	{
		Debug.Log("CardCraftWindowController onWindowDestroy");
	}

	public override void onWindowOpen()
	{
		var outGameData = SingletonMonoBehaviour<OutGameDataContainer>.Instance;
		var list = outGameData.UserCardList;
		var controller = parent.GetComponent<CardCraftDataController>();
		controller.SetUserCardList(list);
		// The master list is requested with the flag true and no sort option, so its order is
		// whatever GetAllModel returns.
		var allCardMasterList = CardModel.GetAllModel(true, CardModel.SortOption.eNone);
	
		// Only cards whose sell group needs more than zero craft points can be crafted; a card
		// with NeedCraftPoint 0 is left out.
		var sellGroupMasterList = allCardMasterList.Where(x => x.GetSellGroupModel().ModelData.NeedCraftPoint > 0).ToList();
		controller.SetAllCardMaster(sellGroupMasterList);
	}

	public override void onWindowClose()
	{
		Debug.Log("CardCraftWindowController onWindowClose");
	}

	public override void onUpdate()
	{

	}

}
