/*
 * Lets the player pick a deck's leader card from that deck's own cards and saves the choice on the
 * server. Open builds one LeaderEditCard tile per card and highlights the current leader. A tap on
 * a tile comes back through SetLeaderCard, which moves the highlight, records the picked card id
 * and shows that card in the detail icon. OnEnterButton sends a change request only when that id
 * is set and differs from the deck's stored leader, and writes it into the deck model once the
 * server accepts.
 */
using UnityEngine;
using Assets.Revolve.Scripts.Utility.Prefab;
using UnityEngine.UI;
using Revolve;
using Revolve.Models;
using Revolve.DataContainer;
using Revolve.Utility.MonoBehaviour;
using Revolve.ApiModels;
using Revolve.ApiRequestData;
using Revolve.ApiResponseData;
using System.Collections.Generic;
using Revolve.Views;
using System.Linq;
using UnityEngine.Events;
using UniRx;

public class CardDeckLeaderEditDataController : MonoBehaviour {

    [SerializeField]
    PrefabLoader windowHeader;

    [SerializeField]
    CardDetailIcon detailIcon;

    [SerializeField]
    Text deckNameText;

    [SerializeField]
    FlexibleTileContent contents;

    DeckModel editDeck;

    GameObject prefab;

    List<CardModel> cardList;

    /// <summary>
    /// The highlighted tile. Open sets it to the current leader's tile, but selectLeaderCardId
    /// stays null until the player taps a different card.
    /// </summary>
    LeaderEditCard selectLeaderCard;
    string selectLeaderCardId;

    public void Open(DeckModel deck) {

        this.editDeck = deck;
        this.deckNameText.text = editDeck.ModelData.Name;

        // Unsorted, so tiles appear in the deck's own order; a card held in several copies gives
        // several tiles.
        cardList = editDeck.ToCardList(CardModel.SortOption.eNone);
        contents.DeleteChildren();
        // A pick made for an earlier open is forgotten with its tile.
        this.selectLeaderCard = null;
        this.selectLeaderCardId = null;

        // The tile prefab is loaded on the first Open only and reused after that.
        if (this.prefab == null) {
            this.prefab = LANLEDOR.TransitionSystem.TransitionSystemLoader.load<GameObject>("Card/DeckLeaderEdit/LeaderEditCard");
        }
        CardModel leaderCard = editDeck.GetLeaderCard();
        bool isLeaderFound = false;

        foreach (var card in cardList) {
            GameObject deckCardObj = GameObject.Instantiate(prefab);

            // カードモデル設定
            var leaderEditCard = deckCardObj.GetComponent<LeaderEditCard>();
            leaderEditCard.SetCard(card);
            leaderEditCard.SetDataController(this);
            leaderEditCard.OnUnSelect();

            // Only the first tile whose card id matches the leader is highlighted, so of two
            // copies of the leader card just one shows as selected.
            if(!isLeaderFound && card.ModelData.CardId == leaderCard.ModelData.CardId) {
                leaderEditCard.OnSelect();
                this.selectLeaderCard = leaderEditCard;
                isLeaderFound = true;
            }

            contents.ItemList.Add(deckCardObj);
        }

        // Shows the current leader before any tap.
        this.detailIcon.SetCard(leaderCard);

        // Lays out the tiles once all of them have been added.
        contents.ReSize();

        {
            var headerMenu = windowHeader.GetScript<WindowHeaderManager>();
            var window = GetComponent<LANLEDOR.TransitionSystem.Window>();
            headerMenu.SetHeaderText( "エースカード変更", () => {
                // The header's close button closes the window without saving.
                window.asyncCloseWindow(string.Empty);
            });
        }

    }

    public void SetLeaderCard(LeaderEditCard leaderCard) {
        // A tap on the tile that is already highlighted does nothing.
        if (leaderCard.IsSelect) return;

        if(this.selectLeaderCard != null) {
            this.selectLeaderCard.OnUnSelect();
        }

        this.selectLeaderCard = leaderCard;
        this.selectLeaderCard.OnSelect();
        this.SetLeaderCardId(this.selectLeaderCard.CardModel.ModelData.CardId);
    }

    void SetLeaderCardId(string leaderCardId) {

        // Picking the same non-empty id again skips the lookup and the icon refresh.
        if (!string.IsNullOrEmpty(leaderCardId) && this.selectLeaderCardId == leaderCardId) {
            return;
        }

        this.selectLeaderCardId = leaderCardId;

        // Copies share one id, so the first card with it is shown and it makes no difference which
        // copy was tapped.
        CardModel card = this.cardList
                .FirstOrDefault(x => x.ModelData.CardId == leaderCardId);

        this.detailIcon.SetCard(card);
    }



    public void OnEnterButton() {

        // A request is sent only for a real change. Example: with leader X, tapping Y and then X
        // again leaves selectLeaderCardId equal to X, so the else branch just closes; if no tile
        // was tapped the id is null and the window also just closes.
        if(this.selectLeaderCardId != this.editDeck.ModelData.LeaderCardId && !string.IsNullOrEmpty(this.selectLeaderCardId)) {

            SessionModel session = SingletonMonoBehaviour<OutGameDataContainer>.Instance.SessionModel;

            HTTP.Headers header = session.GetHeaderData();

            var result = false;
            var answered = false;

            // The deck id and the card id go into the query string of a GET request.
            var param =
                "?deck_id=" + this.editDeck.ModelData.DeckId +
                "&card_id=" + this.selectLeaderCardId;

            JsonApiModel api = Singleton<JsonApiModel>.Instance;
            api.GetRequest<SuccessResponse>("deck/leader_card_change" + param, header)
                .Subscribe(res => {
                    // Set when the server accepts; the blocking check below reads these flags.
                    result = res.Success;
                    answered = true;
                }, e => answered = true);

            // The UI stays blocked until this check returns true, which happens once the server
            // call has ended; only an accepted change is kept and closes the window.
            FrontWindowEffecter.BlockingUi(this, () => {

                if (result) {
                    // The local deck model changes only after the server has accepted the new
                    // leader.
                    this.editDeck.ModelData.LeaderCardId = this.selectLeaderCardId;

                    // 戻る
                    var window = this.gameObject.GetComponent<LANLEDOR.TransitionSystem.Window>();
                    window.asyncCloseWindow(string.Empty);

                    return true;
                }

                return answered;
            });
        } else {
            // 戻る
            var window = this.gameObject.GetComponent<LANLEDOR.TransitionSystem.Window>();
            window.asyncCloseWindow(string.Empty);
        }
    }

}
