/*
 * Window hook for the card box. On every open it passes the user's cards and then all card models
 * to the CardBoxDataController on the parent, so changes to owned cards since the last open are
 * passed in.
 */
using LANLEDOR.TransitionSystem;
using Revolve.DataContainer;
using Revolve.Models;
using Revolve.Utility.MonoBehaviour;

/// <summary>
/// カードリスト: 利用できる全カードと所持カードを渡す
/// </summary>
public class CardBoxWindowController : WindowControllerAbstract
{
	public override void onWindowCreate()
	{
	}

	public override void onWindowDestroy()
	{
	}

	public override void onWindowOpen()
	{
		var outGameData = SingletonMonoBehaviour<OutGameDataContainer>.Instance;
		var controller = parent.GetComponent<CardBoxDataController>();
		controller.SetUserCardList(outGameData.UserCardList);
		controller.SetAllCardMaster(CardModel.GetAllModel(true, CardModel.SortOption.eNone));
	}

	public override void onWindowClose()
	{
	}

	public override void onUpdate()
	{
	}
}
