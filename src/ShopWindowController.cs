/*
 * A window controller whose only work is on open: it fetches all shop rows and passes them to the
 * ShopDataController on the parent object.
 */
using LANLEDOR.TransitionSystem;
using Revolve.Models;

/// <summary>
/// ショップ画面: 開いたときショップマスターの全商品を渡す
/// </summary>
public class ShopWindowController : WindowControllerAbstract
{
	public override void onWindowCreate()
	{
	}

	public override void onWindowDestroy()
	{
	}

	public override void onWindowOpen()
	{
		parent.GetComponent<ShopDataController>().SetShopList(ShopModel.GetAll());
	}

	public override void onWindowClose()
	{
	}

	public override void onUpdate()
	{
	}
}
