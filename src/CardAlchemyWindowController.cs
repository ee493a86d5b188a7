/*
 * Window hook for card alchemy. Each time the window opens, every alchemy recipe is handed to the
 * CardAlchemyDataController on the parent, so the recipes are passed again on every open.
 */
using LANLEDOR.TransitionSystem;
using Revolve.Models;

/// <summary>
/// カード進化: 全レシピを渡す
/// </summary>
public class CardAlchemyWindowController : WindowControllerAbstract
{
	public override void onWindowCreate()
	{
	}

	public override void onWindowDestroy()
	{
	}

	public override void onWindowOpen()
	{
		parent.GetComponent<CardAlchemyDataController>().InitAlchemyList(MasterCardAlchemyModel.GetAllModel());
	}

	public override void onWindowClose()
	{
	}

	public override void onUpdate()
	{
	}
}
