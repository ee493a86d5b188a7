/*
 * Window hook for the card book. Once, when the window is created, it sets up the header: help
 * keyed by the window's name, the title, and a back action that closes the window. It then hands
 * all card models and the user's cards to CardBookDataController. Nothing is passed again on later
 * opens.
 */
using LANLEDOR.TransitionSystem;
using Revolve.DataContainer;
using Revolve.Models;
using Revolve.Utility.MonoBehaviour;
using Assets.Revolve.Scripts.Utility.Prefab;

/// <summary>
/// カード図鑑: 利用できる全カードと所持カードを渡す
/// </summary>
public class CardBookWindowController : WindowControllerAbstract
{
	public override void onWindowCreate()
	{
		// The header is the prefab loaded under the child named "Header", and GetScript loads it
		// if it is not there yet.
		var header = parent.transform.Find("Header").GetComponent<PrefabLoader>().GetScript<WindowHeaderManager>();
		header.SetHelp(parent.name);
		header.SetHeaderText("カード図鑑", () => parent.GetComponent<Window>().asyncCloseWindow());
		parent.GetComponent<CardBookDataController>().SetCardList(CardModel.GetAllModel(true, CardModel.SortOption.eNone),
			SingletonMonoBehaviour<OutGameDataContainer>.Instance.UserCardList);
	}

	public override void onWindowDestroy()
	{
	}

	public override void onWindowOpen()
	{
	}

	public override void onWindowClose()
	{
	}

	public override void onUpdate()
	{
	}
}
