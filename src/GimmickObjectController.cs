/// <summary>
/// 伏せたギミック（罠）の見た目
/// </summary>
public class GimmickObjectController : ObjectControllerBase
{
	/// <summary>
	/// 発動できる状態
	/// </summary>
	public bool IsActiveGimmick { get; private set; } = true;

	public void DeactiveGimmick()
	{
		IsActiveGimmick = false;
	}

	/// <summary>
	/// 場から取り除く
	/// </summary>
	public void Remove()
	{
		Revolve.Utility.MonoBehaviour.SingletonMonoBehaviour<ObjectController>.Instance.RemoveCardObject(this);
	}
}
