/*
 * Card list screen that shows every card in allCardMaster as a tile and marks the cards the user
 * does not own. SetAllCardMaster and SetUserCardList supply the data. The tile delegates set in
 * Awake return nothing until allCardMaster is set, and each injected tile gets its card, this
 * controller, and a grey frame unless its CardId is in haveCardIdList. Sorting goes through the
 * static CardModel.CurrentSortOption, so the choice made here is shared with any other code that
 * reads it.
 */
using System.Collections.Generic;
using LANLEDOR.List;
using UnityEngine;
using LANLEDOR.TransitionSystem;
using LANLEDOR.TransitionSystem.Utility;
using UnityEngine.UI;
using Revolve.Models;
using Revolve.DataContainer;
using Revolve.Utility.MonoBehaviour;
using Revolve.ApiResponseData;
using Revolve.ApiModels;
using Revolve.ModelData;
using Assets;
using Assets.Revolve.Scripts.Utility.Prefab;

public class CardBoxDataController : MonoBehaviour {

    [SerializeField]
    private TileListLight boxCardList;
    [SerializeField]
    private PrefabLoader windowHeader;

    private List<CardModel> allCardMaster;
    private List<UserCardModel> userCardList;
    /// <summary>
    /// Distinct ids of owned cards. SetUserCardList adds to it without clearing, so repeated calls
    /// keep the ids from earlier lists.
    /// </summary>
    private List<string> haveCardIdList = new List<string>();

    void Awake()
    {
        //カードのリストを表示するデリゲートの設定
        boxCardList.GetListItemName = (int index) =>
        {
            if (allCardMaster == null)
            {
                return null;
            }
            if (0 <= index && index < allCardMaster.Count)
            {
                return "Card/CardBox/BoxUserCard";
            }
            return null;
        };

        boxCardList.ListItemInitialize = (int index, GameObject gameObject) =>
        {
            if (allCardMaster == null)
            {
                return;
            }
            if (0 <= index && index < allCardMaster.Count)
            {
                CardBoxUserCard boxUserCard = gameObject.GetComponent<CardBoxUserCard>();
                boxUserCard.ResetCard();
            }
        };

        boxCardList.ListItemInjection = (int index, GameObject gameObject) =>
        {
            if (allCardMaster == null)
            {
                return;
            }
            if (0 <= index && index < allCardMaster.Count)
            {
                CardBoxUserCard boxUserCard = gameObject.GetComponent<CardBoxUserCard>();
                // Tiles are reused, so every injection sets the grey frame one way or the other
                // instead of touching it only for unowned cards.
                boxUserCard.SetCard(allCardMaster[index], CardIconSimple.SortToModeType(CardModel.CurrentSortOption));
                boxUserCard.SetDataController(this);
                if (haveCardIdList.Contains(allCardMaster[index].ModelData.CardId))
                {
                    boxUserCard.InVisibleGayFrame();
                }
                else
                {
                    boxUserCard.VisibleGayFrame();
                }
            }
        };
    }

    // Use this for initialization
    void Start () {
        //ウィンドウヘッダー
        WindowHeaderManager header = windowHeader.GetScript<WindowHeaderManager>();
        header.SetHelp(gameObject.name);

        // ウィンドウの取得
        Window window = GetComponent<Window>();
        header.SetHeaderText_Sort("カードリスト", "戻る", () =>
        {
            // 戻るボタンイベント
            TransitionSystem sys = TransitionSystem.getInstance(transform.parent.name);
            sys.back();
        }, () =>
        {
            // ソートボタンイベント
            CardSortDialog sortDialog = TransitionSystem.openDialog<CardSortDialog>("Dialog/CardSortDialog");
            sortDialog.SetSortOption(CardModel.CurrentSortOption);
            TransitionSystem.bindDialogPositiveButton(() =>
            {
                // 決定ボタン
                CardModel.SortOption op = sortDialog.SortOption;
                if (op != CardModel.CurrentSortOption)
                {
                    // The new option is stored in the shared static before sorting; Sort is given
                    // eNone, and the tiles are redrawn from the reassigned list.
                    CardModel.CurrentSortOption = op;
                    allCardMaster = CardModel.Sort(allCardMaster, CardModel.SortOption.eNone);
                    boxCardList.ReDraw();
                }
            });

        });
    }

    public void SetAllCardMaster(List<CardModel> cardList)
    {
        allCardMaster = cardList;
    }

    public void SetUserCardList(List<UserCardModel> userCardList)
    {
        this.userCardList = userCardList;

        foreach (UserCardModel card in userCardList)
        {
            if(!haveCardIdList.Contains(card.ModelData.CardId))
            {
                haveCardIdList.Add(card.ModelData.CardId);
            }
        }
    }

    // Update is called once per frame
    void Update () {
		
	}
}
