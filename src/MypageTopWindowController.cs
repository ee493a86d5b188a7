/*
 * Connects the Mypage window's lifecycle to MyPageTopDataController on the parent. Loading starts
 * in preProcessing, and the window waits until IsComplete. On open it opens the data and then, if
 * OutGameDataContainer holds a pending window name, opens that window on top. On close it closes
 * the data.
 */
using LANLEDOR.TransitionSystem;
using Revolve.DataContainer;

/// <summary>
/// マイページ: 相方と背景を読み終えてから開く。開くたびにバッジとミッション枠を更新し、上に別のウィンドウが開くとボイスを解放する。
/// シーンを移る前に指定されたウィンドウ(バトルの結果など)があれば、その上に開く
/// </summary>
public class MypageTopWindowController : WindowControllerAbstract
{
	private MyPageTopDataController DataController
	{
		// Looked up on every access instead of being cached.
		get { return parent.GetComponent<MyPageTopDataController>(); }
	}

	public override void preProcessing()
	{
		DataController.StartLoading();
	}

	public override bool isPreProcessing()
	{
		return !DataController.IsComplete;
	}

	public override void onWindowCreate()
	{
	}

	public override void onWindowDestroy()
	{
	}

	public override void onWindowOpen()
	{
		DataController.Open();
		var container = SingletonMonoBehaviour<OutGameDataContainer>.Instance;
		// TakeOpenWindowName is called once per open. If the container is missing the name is null
		// and no window opens.
		var windowName = container == null ? null : container.TakeOpenWindowName();
		if (!string.IsNullOrEmpty(windowName))
		{
			parent.GetComponent<Window>().asyncOpenWindow(windowName);
		}
	}

	public override void onWindowClose()
	{
		DataController.Close();
	}

	public override void onUpdate()
	{
	}
}
