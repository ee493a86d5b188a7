/*
 * An owned-card icon in the alchemy list. A tap goes to the CardAlchemyDataController given
 * through SetDataController, and selectFrame shows whether the card is selected.
 */
using UnityEngine;

/// <summary>
/// 進化のベースにできる所持カード。タップで選ぶ
/// </summary>
public class AlchemyUserCard : UserCardIconSimple
{
	[SerializeField]
	private GameObject selectFrame;

	private CardAlchemyDataController dataController;

	public void SetDataController(CardAlchemyDataController controller)
	{
		dataController = controller;
	}

	public void OnSelect()
	{
		selectFrame.SetActive(true);
	}

	public void OnUnSelect()
	{
		selectFrame.SetActive(false);
	}

	public override void OnTap()
	{
		// SetDataController has to be called before the first tap.
		dataController.TapUserCard(this);
	}

	public override void ResetCard()
	{
		base.ResetCard();
		// The frame is cleared after the base reset, so a reused icon never carries an earlier
		// selection.
		selectFrame.SetActive(false);
	}
}
