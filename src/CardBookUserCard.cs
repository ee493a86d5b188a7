/*
 * A card book tile: it shows a card's name, opens the card's detail on long tap, and greys its
 * image when the card is not among the user's owned cards. The list controller sets the card and
 * itself through SetCardData and SetCardBookController. Start needs that controller in place,
 * because it reads the owned list once and then watches cardModel for changes. Drag events are
 * handled locally and then passed to handlers of the same drag interface above this tile.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using LANLEDOR.List;
using LANLEDOR.TransitionSystem;
using Revolve.Models;
using UnityEngine.EventSystems;
using Revolve.Utility.GuiImput;
using Revolve.ApiResponseData;
using Revolve.Utility.DataType;

public class CardBookUserCard : SelectableObject {

    protected CardModel cardModel;

    public CardModel CardModel
    {
        get { return cardModel; }
    }

    private CardBookUserCardListController cardBookController;

    [SerializeField]
    protected Text nameText;

    [SerializeField]
    private Image cardImage;

    public virtual void Start()
    {
        base.Start();
        List<UserCardModel> userCardList = cardBookController.UserCardList;
        // ObserveEveryValueChanged checks cardModel each frame, so a reused tile recolours when
        // SetCardData gives it another card; null models are skipped.
        ObserveExtensions.ObserveEveryValueChanged(this, _ => cardModel)
            .Where(x => x != null)
            .Subscribe(card =>
            {
                UserCardModel userCard = userCardList.FirstOrDefault(x => x.ModelData.CardId == card.ModelData.CardId);
                if (userCard == null)
                {
                    cardImage.color = Color.gray;
                }
                else
                {
                    // A reused tile that was grey shows an owned card in full colour again.
                    cardImage.color = Color.white;
                }
            });
    }

    public override void OnLongTap()
    {
        //カードの詳細を表示する
        cardBookController.OnDispCardDetail(cardModel);
    }

    public void SetCardData(CardModel card)
    {
        cardModel = card;
        if (cardModel != null)
        {
            //カード名を表示する
            nameText.text = card.ModelData.Name;
        }

    }

    public void SetCardBookController(CardBookUserCardListController ctr)
    {
        cardBookController = ctr;
    }

    public override void OnBeginDrag(PointerEventData eventData)
    {
        base.OnBeginDrag(eventData);
        FindInterface.DoParentEventSystemHandler<IBeginDragHandler>(this.transform, parent =>
        {
            parent.OnBeginDrag(eventData);
        });
    }

    public override void OnDrag(PointerEventData eventData)
    {
        base.OnDrag(eventData);
        FindInterface.DoParentEventSystemHandler<IDragHandler>(this.transform, parent =>
        {
            parent.OnDrag(eventData);
        });
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        base.OnEndDrag(eventData);
        FindInterface.DoParentEventSystemHandler<IEndDragHandler>(this.transform, parent =>
        {
            parent.OnEndDrag(eventData);
        });
    }

}
