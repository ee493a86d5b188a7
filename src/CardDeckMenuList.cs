/*
 * Fills a tile list with one DeckListCard per card, reusing a pool of card objects across calls
 * and marking the leader card. The pool only grows. A call that needs more objects than before
 * instantiates the extra ones and adds them to the pool. A call that needs fewer hides the
 * remainder.
 */
using System.Collections.Generic;
using UnityEngine;
using Revolve.Models;
using LANLEDOR.List;
using Revolve.Views;
using UnityEngine.UI;

public class CardDeckMenuList : MonoBehaviour {

    [SerializeField]
    TileList tileList;

    GameObject cardPrefab;

    List<GameObject> objectPool = new List<GameObject>();

    // Use this for initialization
    void Start() {

    }

    void OnEnable() {
    }

    /// <summary>
    /// An empty leaderCardId (the default) marks no card as leader. Otherwise only the first card
    /// with that id gets the mark, even when several copies are listed.
    /// </summary>
    public void SetCardList(List<CardModel> cardList, string leaderCardId = "") {

        if (this.cardPrefab == null) {
            this.cardPrefab = LANLEDOR.TransitionSystem.TransitionSystemLoader.load<GameObject>("Card/Deck/DeckListCard");
        }

        bool isLeaderFound = false;

        for (int i = 0; i < cardList.Count; i++) {

            GameObject obj;

            // オブジェクトプール作成
            if (objectPool.Count <= i) {

                obj = GameObject.Instantiate(cardPrefab);
                tileList.AddItem(obj);

                objectPool.Add(obj);
            } else {
                // Reused objects are switched back on, because an earlier, shorter list may have
                // hidden them.
                obj = objectPool[i];
                obj.SetActive(true);
            }

            var deckListCard = obj.GetComponent<DeckListCard>();

            deckListCard.SetCard(cardList[i]);
            // Clears any leader mark left from the card this object showed before.
            deckListCard.SetLeader(false);

            if (!isLeaderFound && !string.IsNullOrEmpty(leaderCardId) && cardList[i].ModelData.CardId == leaderCardId) {
                deckListCard.SetLeader(true);
                isLeaderFound = true;
            }
        }

        // Pooled objects beyond this deck's cards are hidden, so a smaller deck shows no stale cards.
        for (int i = cardList.Count; i < objectPool.Count; i++) {
            objectPool[i].SetActive(false);
        }
    }
}
