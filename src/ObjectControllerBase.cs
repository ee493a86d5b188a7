/*
 * View for a single card. It holds the card's data node, sends taps to ObjectController for
 * selection and attacks, and opens a card preview on long tap.
 */
using Revolve.Utility.MonoBehaviour;

/// <summary>
/// バトルの場に置かれたカード一枚の見た目。押すと選ぶ・攻撃する、長押しでカードの詳細
/// </summary>
public class ObjectControllerBase : SelectableObject
{
	/// <summary>
	/// このカードのデータ
	/// </summary>
	public Core.Data.Object Card { get; set; }

	/// <summary>
	/// Changed only through SetEffectSelect.
	/// </summary>
	public bool IsEffectSelect { get; private set; }

	public void SetEffectSelect(bool select)
	{
		IsEffectSelect = select;
	}

	public override void OnTap()
	{
		SingletonMonoBehaviour<ObjectController>.Instance.OnCardTap(this);
	}

	public override void OnLongTap()
	{
		// 詳細はカードの Game/Card の下の名前（DataId）で開く
		if (SingletonMonoBehaviour<ObjectController>.Instance.GetCardPath(this) != null)
		{
			Assets.Revolve.Scripts.Battle.View.UIController.Instance.CardPreview("Game/Card/" + Card.GetValue("DataId").ValueToString(), false);
		}
	}
}
