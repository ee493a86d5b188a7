/*
 * Card book list that fills reused tiles from cardList and keeps the owned card list those tiles
 * read. Start waits until cardList is non-null, takes only that first value and reloads the list
 * once. SetData then gives each tile its card and this controller, and a tile's long tap comes
 * back to OnDispCardDetail to show the detail popup.
 */
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using LANLEDOR.List;
using Revolve.Models;
using UnityEngine.UI;
using LANLEDOR.TransitionSystem;

public class CardBookUserCardListController : CardIconListControlller {

    [SerializeField]
    GameObject cardDetailObject;

    private List<UserCardModel> userCardList;

    public List<UserCardModel> UserCardList
    {
        get
        {
            return userCardList;
        }
    }

	// Use this for initialization
	void Start () {
        ObserveExtensions.ObserveEveryValueChanged(this, _ => cardList)
                .Where(x => x != null)
                .Take(1)
                .Subscribe((List<CardModel> list) =>
                {
                    cardList = list;
                    ReloadList();
                });
    }

    protected override void SetData(GameObject obj, int index)
    {
        CardBookUserCard cbUserCard = obj.GetComponent<CardBookUserCard>();

        CardModel cardModel = cardList[index];
        
        cbUserCard.SetCardData(cardModel);
        cbUserCard.SetCardBookController(this);
        
    }

    public void OnDispCardDetail(CardModel model)
    {
        cardDetailObject.SetActive(true);
        cardDetailObject.GetComponent<CardDetailPopupController>().SetCardModel(model);
    }

    public void SetUserCardList(List<UserCardModel> userCardList)
    {
        this.userCardList = userCardList;
    }
}
