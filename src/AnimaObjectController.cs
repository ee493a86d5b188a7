/// <summary>
/// 場のアニマ（モンスター）の見た目
/// </summary>
public class AnimaObjectController : ObjectControllerBase
{
	/// <summary>
	/// 場から取り除く
	/// </summary>
	public void Remove()
	{
		Revolve.Utility.MonoBehaviour.SingletonMonoBehaviour<ObjectController>.Instance.RemoveCardObject(this);
	}
}
