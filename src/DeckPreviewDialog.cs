/*
 * Fills a deck preview. It passes the cards to the info controller with an empty name, creates one
 * list-card object per card, marks at most one of them as leader, and adds them to the tile list.
 * The scroll area is resized once at the end.
 */
using System.Collections.Generic;
using Revolve.Models;
using LANLEDOR.List;
using UnityEngine;
using LANLEDOR.TransitionSystem;

/// <summary>
/// デッキのプレビュー
/// </summary>
public class DeckPreviewDialog : Dialog
{
    /// <summary>
    /// デッキのインフォコントローラー
    /// </summary>
    [SerializeField]
    private DeckInfoController deckInfo = null;
    /// <summary>
    /// デッキのタイルリスト
    /// </summary>
    [SerializeField]
    private TileList deckTileList = null;
    
    /// <summary>
    /// デッキのカードをセットする
    /// </summary>
    /// <param name="deckCardList"></param>
    /// <param name="leaderCardId"></param>
    public void SetDeckCardList(List<CardModel> deckCardList, string leaderCardId)
    {
        deckInfo.SetDeckInfo(string.Empty, deckCardList);
        var cardPrefab = TransitionSystemLoader.load<GameObject>("Card/Deck/DeckListCard");
        // Once isLeader is set, later copies of the same card id are not marked. With ids [A, A,
        // B] and leader A, only the first A is marked.
        var isLeader = false;
        foreach (var card in deckCardList)
        {
            var cardObj = Instantiate(cardPrefab);
            var deckCard = cardObj.GetComponent<DeckListCard>();
            deckCard.SetCard(card);
            // Every card starts unmarked, so only the matched card shows as leader.
            deckCard.SetLeader(false);
            if (!isLeader && !string.IsNullOrEmpty(leaderCardId) && card.ModelData.CardId == leaderCardId)
            {
                deckCard.SetLeader(true);
                isLeader = true;
            }
            deckTileList.AddItem(cardObj);
        }
        // The resize runs after the loop, so it covers all the added items in one pass.
        deckTileList.ResizeScrollArea();
    }
}
