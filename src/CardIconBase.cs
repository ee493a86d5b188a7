/*
 * Abstract base for card icons with an image and a cost frame; subclasses fill the icon in
 * SetCard, and ReSet puts the placeholder sprite back.
 */
using Revolve.Models;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// カード画像とコスト枠のアイコンの基底
/// </summary>
public abstract class CardIconBase : MonoBehaviour
{
	[SerializeField]
	protected Image cardImage;

	[SerializeField]
	protected Image costImage;

	/// <summary>
	/// コスト(カードのLevel)ごとの枠
	/// </summary>
	public Sprite[] costSprite;

	/// <summary>
	/// 読み込み前の画像
	/// </summary>
	public Sprite DummySprite;

	public abstract void SetCard(CardModel card);

	public virtual void ReSet()
	{
		cardImage.sprite = DummySprite;
	}
}
