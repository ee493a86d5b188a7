/*
 * Displays one card as an image, a name and a mode value, and opens the detail dialog on tap or
 * long tap. SetCard stores the card, starts an asynchronous thumbnail load, and fills the value
 * text through ChangeModeType. ResetCard clears everything so the tile can be reused.
 */
using Revolve.DataContainer;
using Revolve.Models;
using Revolve.Utility.MonoBehaviour;
using Revolve.Utility.Resource;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// カードのアイコン: 画像、名前、表示モードの値(0:パワー 2:所持数)。タップと長押しでカード詳細を開く
/// </summary>
public class CardIconSimple : SelectableObject
{
	[SerializeField]
	protected Image cardImage;

	[SerializeField]
	protected Text nameText;

	[SerializeField]
	protected Text valueText;

	protected CardModel cardModel;
	public CardModel CardModel { get { return cardModel; } }

	/// <summary>
	/// 表示モード
	/// </summary>
	protected int cardModeType;

	/// <summary>
	/// 並び順に合う表示モード: 所持数順なら所持数、それ以外はパワー
	/// </summary>
	public static int SortToModeType(CardModel.SortOption sort)
	{
		// eNone means no explicit choice, so the global CurrentSortOption is used instead;
		// eHavingNum then gives 2, and any other option gives 0.
		if (sort == CardModel.SortOption.eNone)
		{
			sort = CardModel.CurrentSortOption;
		}
		return sort == CardModel.SortOption.eHavingNum ? 2 : 0;
	}

	public void SetCard(CardModel card, int type = 0)
	{
		cardModel = card;
		nameText.text = card.ModelData.Name;
		StartCoroutine(AssetBundleHelper.Card.LoadThumbSmall(card, s => cardImage.sprite = s));
		// ChangeModeType reads cardModel, so it must run after the assignment above.
		ChangeModeType(type);
	}

	public virtual void ChangeModeType(int type)
	{
		cardModeType = type;
		if (type == 2)
		{
			UserCardModel userCard;
			// The owned count comes from the shared UserCardMap; a card that is not owned shows
			// "×0".
			var have = SingletonMonoBehaviour<OutGameDataContainer>.Instance.UserCardMap.TryGetValue(cardModel.ModelData.CardId, out userCard);
			valueText.text = "×" + (have ? userCard.ModelData.Num : 0);
		}
		else
		{
			valueText.text = cardModel.ModelData.Power.ToString();
		}
	}

	public virtual void ResetCard()
	{
		cardModel = null;
		cardImage.sprite = null;
		nameText.text = string.Empty;
		valueText.text = string.Empty;
	}

	public void OpenDetailDialog()
	{
		CardDetailAction.OpenCardDetail(cardModel, null, false);
	}

	public override void OnTap()
	{
		OpenDetailDialog();
	}

	public override void OnLongTap()
	{
		OpenDetailDialog();
	}
}
