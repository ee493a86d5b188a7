/*
 * Pack screen whose only work is the preload. It asks the parent's PackDataController to load, and
 * the window stays in preprocessing until that controller reports it is complete.
 */
using LANLEDOR.TransitionSystem;

/// <summary>
/// パック画面: 販売中のパックを並べ、ボタンの画像を読み終えてから開く
/// </summary>
public class PackWindowController : WindowControllerAbstract
{
	private PackDataController DataController
	{
		get { return parent.GetComponent<PackDataController>(); }
	}

	public override void preProcessing()
	{
		DataController.Load();
	}

	public override bool isPreProcessing()
	{
		return !DataController.IsComplete();
	}

	public override void onWindowCreate()
	{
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
