/*
 * A player's card tile in the deck editor. It shows how many copies of the card the deck holds and
 * blocks taps once no more may be added. SetDataController subscribes to the controller's
 * DeckChangeStream and runs DeckCheck right away and again on every non-null deck list. DeckCheck
 * sets the gray-out, the maintenance icon, the tap gate and the "in deck / max" counter. Taps
 * reach the controller only while canTap is true, and OnSelect and OnUnSelect toggle the select
 * frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Revolve.Models;
using UniRx;
using System.Linq;
using Revolve.Views;

public class DeckUserCard : UserCardIconSimple {

    [SerializeField]
    protected GameObject selectFrame;

    [SerializeField]
    protected GameObject grayOutFrame;

    [SerializeField]
    protected GameObject maintenanceIcon;

    protected bool isSelect;
    public bool IsSelect {
        get { return isSelect; }
    }

    /// <summary>
    /// DeckCheck clears this when the card may not be added, and OnTap then ignores taps.
    /// </summary>
    protected bool canTap = true;

    protected CardDeckEditDataController deckEditDataController;

    [SerializeField]
    Text powerCountText;

    [SerializeField]
    Text otherCountText;

    void Start() {
        base.Start();
    }

    /// <summary>
    /// タップ
    /// </summary>
    public override void OnTap() {
        if (canTap) {
            this.deckEditDataController.OnUserCardTap(this);
        }
    }

    public virtual void OnSelect() {
        this.isSelect = true;
        this.selectFrame.SetActive(true);
    }

    public virtual void OnUnSelect() {
        this.isSelect = false;
        this.selectFrame.SetActive(false);
    }

    /// <summary>
    /// ロングタップ
    /// </summary>
    public override void OnLongTap() {
        base.OnLongTap();
    }

    void DeckCheck(List<CardModel> cardList) {

        // Empty deck slots are null and are skipped; copies are matched by the master card's id.
        int inDeckCount = cardList.Where(u => 
            u == null ? false : u.ModelData.CardId == this.userCard.GetMaster().ModelData.CardId
        ).Count();

        CardModel card = this.userCard.GetMaster();

        // The tile grays out once the deck holds as many copies as the player owns, or as many as
        // the deck limit allows. Example: owning 3 with a limit of 2, two copies in the deck gray
        // it out.
        if(this.userCard.ModelData.Num <= inDeckCount || card.ModelData.CardLimitInDeck <= inDeckCount) {
            grayOutFrame.SetActive(true);
            this.canTap = false;
        } else {
            grayOutFrame.SetActive(false);
            this.canTap = true;
        }

        // Maintenance overrides the count check: the card stays grayed out and untappable even
        // with copies left.
        if(card.IsMaintenance()) {
            grayOutFrame.SetActive(true);
            maintenanceIcon.SetActive(true);
            this.canTap = false;
        } else {
            maintenanceIcon.SetActive(false);
        }

        int deckLimit = card.ModelData.CardLimitInDeck;
        int maxCount = 0;
        // The counter's maximum is the smaller of the deck limit and the owned number; in the
        // example above it reads 2/2.
        if(deckLimit < this.userCard.ModelData.Num) {
            maxCount = deckLimit;
        }else {
            maxCount = this.userCard.ModelData.Num;
        }

        // Mode 0 writes the power counter and any other mode writes the other counter, matching
        // the one ChangeModeType shows.
        Text text = this.cardModeType == 0 ? this.powerCountText : this.otherCountText;
        text.text = inDeckCount.ToString() + "/" + maxCount.ToString();
    }

    /// <summary>
    /// カード選択コントローラのセット
    /// デッキの切り替わりを受け取るストリーム宣言
    /// </summary>
    public void SetDataController(CardDeckEditDataController controller) {

        this.deckEditDataController = controller;

        this.deckEditDataController.DeckChangeStream
            .Where(x => x != null)
            .Subscribe(deckList => {
                DeckCheck(deckList);
            });

        this.DeckCheck(this.deckEditDataController.DeckCardList);
    }

    public override void ChangeModeType(int type) {

        if (type == 0) {
            this.powerCountText.gameObject.SetActive(true);
            this.otherCountText.gameObject.SetActive(false);
        } else {
            this.powerCountText.gameObject.SetActive(false);
            this.otherCountText.gameObject.SetActive(true);
        }

        base.ChangeModeType(type);
    }

    public override void ResetCard() {
        base.ResetCard();

        // Hides the frames and the icon so a reused tile starts clean until DeckCheck runs again.
        this.grayOutFrame.SetActive(false);
        this.selectFrame.SetActive(false);
        this.maintenanceIcon.SetActive(false);
    }
}
