/*
 * Holds the deck being edited and the player's card list, passes each to its list view, and
 * announces deck changes on DeckChangeStream. SetEditDeck must run before OnDeckReset or
 * OnDeckEnter, because both work on the card list it builds. Confirming writes the cards into the
 * deck model, replaces that deck in the shared deck list and closes the parent window.
 */
using System;
using UnityEngine;
using LANLEDOR.TransitionSystem;
using Revolve.DataContainer;
using Revolve.Models;
using Revolve.Views;
using Revolve.WindowAction;
using Revolve.Utility.MonoBehaviour;
using System.Collections.Generic;
using UniRx;

public class DeckEditManager : MonoBehaviour {

    [SerializeField]
    private GameObject cardDetailObject;

    [SerializeField]
    CardIconListControlller userCardListController;

    [SerializeField]
    DeckAreaCardListController deckCardListController;

    [SerializeField]
    private GameObject ParentWindow;

    List<CardModel> userCardList;

    public List<CardModel> UserCardList {
        get { return userCardList; }
    }

    List<CardModel> deckCardList;

    public List<CardModel> DeckCardList {
        get { return deckCardList; }
    }

    /// <summary>
    /// SetEditDeck redraws without emitting; here only OnDeckReset emits.
    /// </summary>
    Subject<List<CardModel>> deckChangeStream = new Subject<List<CardModel>>();

    public IObservable<List<CardModel>> DeckChangeStream {
        get { return this.deckChangeStream.AsObservable(); }
    }

    DeckModel currnetEditDeck;
    public void SetUserCardList(List<CardModel> userCardList) {

        this.userCardList = userCardList;
        this.userCardListController.SetCardList(this.userCardList);
    }

    public void SetEditDeck(DeckModel deck) {

        this.currnetEditDeck = deck;

        this.deckCardList = deck.ToCardList(CardModel.SortOption.eNone);
        this.deckCardListController.SetCardList(this.deckCardList);
    }

    public void OnDeckReset() {

        for (int i = 0; i<this.deckCardList.Count; i ++) {
            // Slots are emptied rather than removed, so the deck keeps its size and each slot can
            // be filled again.
            this.deckCardList[i] = null;
        }

        this.deckCardListController.SetCardList(this.deckCardList);
        this.deckChangeStream.OnNext(this.deckCardList);
    }

    // 編集ボタン
    public void OnDeckEnter() {
        // Any empty slot blocks saving, so a deck that was just reset cannot be confirmed until
        // every slot is filled.
        if (this.deckCardList.Contains(null)) {
            return;
        }

        this.currnetEditDeck.SetCardList(this.deckCardList);

        var deckList = SingletonMonoBehaviour<OutGameDataContainer>.Instance.DeckList;
        // Every entry with the edited deck's id is replaced by the edited model.
        for (int i = 0; i < deckList.Count; i++) {
            if (deckList[i].ModelData.DeckId == this.currnetEditDeck.ModelData.DeckId) {
                deckList[i] = this.currnetEditDeck;
            }
        }

        SingletonMonoBehaviour<OutGameDataContainer>.Instance.SetDeckList(deckList);

        var window = ParentWindow.GetComponent<Window>();
        window.closeWindow(null);
    }

    public void OnDispCardDetail(CardModel model) {
        this.cardDetailObject.SetActive(true);
        this.cardDetailObject.GetComponent<CardDetailPopupController>().SetCardModel(model);
    }
}
