/*
 * Contract between the sell screen's tiles and the controller that owns them. Tiles read the two
 * per-copy card streams and the full flag, and call AddSellCard, RemoveSellCard and
 * OnDispCardDetail without depending on a concrete controller.
 */
using System;
using System.Collections.Generic;
using Revolve.Models;
using UnityEngine;

/// <summary>
/// 売却するカードを選ぶ画面のうち、カードのタイルが使う操作。リストはカード1枚ごとに1要素
/// </summary>
public abstract class CardSellController : MonoBehaviour
{
	/// <summary>
	/// 売却エリアに選んだカード
	/// </summary>
	public abstract IObservable<List<CardModel>> SellAreaCardListStream { get; }

	/// <summary>
	/// まだ選んでいない所持カード
	/// </summary>
	public abstract IObservable<List<CardModel>> UserCardListStream { get; }

	/// <summary>
	/// 売却エリアがいっぱいか
	/// </summary>
	public abstract bool IsBuyAreaMax { get; }

	public abstract void AddSellCard(CardModel card);

	public abstract void RemoveSellCard(CardModel card);

	public abstract void OnDispCardDetail(CardModel card);
}
