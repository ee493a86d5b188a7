/*
 * Sets up a light tile list of the player's cards. Awake installs the callbacks that name the item
 * prefab for each index, and SetCardList supplies the list those callbacks read.
 */
using System.Collections.Generic;
using Revolve.Models;
using LANLEDOR.List;
using UnityEngine;

public class DeckEditCardBox : MonoBehaviour {

    [SerializeField]
    TileListLight tileList;
    
    List<CardModel> cardList;

    [SerializeField]
    CardDeckEditDataController deckEditController;

    void Awake () {
        this.tileList.GetListItemName = (index) => {
            // Before SetCardList is called, and for any index outside the list, no item name is
            // returned.
            if(this.cardList == null) {
                return null;
            }

            if(0 <= index && index < cardList.Count) {
                return "DeckEdit/DeckEditUserCard/DeckEditUserCard";
            } else {
                return null;
            }
        };

        this.tileList.ListItemInitialize = (int i, GameObject gameObject) => { };
        this.tileList.ListItemInjection = (int index, GameObject gameObject) => { };
    }

    public void SetCardList(List<CardModel> cardList) {
        // Only the reference is stored; nothing is redrawn here.
        this.cardList = cardList;
    }

}
