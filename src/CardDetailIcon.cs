/*
 * Shows one card's name and description in two text fields, and clears both when given null.
 */
using Revolve.Models;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 選んだカードの名前と説明。nullなら何も出さない
/// </summary>
public class CardDetailIcon : MonoBehaviour
{
	[SerializeField]
	private Text nameText;

	[SerializeField]
	private Text descriptionText;

	public void SetCard(CardModel card)
	{
		nameText.text = card == null ? string.Empty : card.ModelData.Name;
		descriptionText.text = card == null ? string.Empty : card.ModelData.Description;
	}
}
