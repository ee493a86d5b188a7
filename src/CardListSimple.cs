/*
 * Supplies a TileListLight with callbacks that map each list index to a prefab path and fill the
 * created object from a stored card list. Awake installs the callbacks once. SetCardList only
 * swaps the list reference, so the tile list reads whichever list is current when it next asks for
 * an item. A null list or an index outside the list yields a null prefab name and no injection.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Revolve.Models;
using LANLEDOR.List;

/// <summary>
/// カード一覧
/// </summary>
public class CardListSimple : MonoBehaviour
{
    /// <summary>
    /// カードタイルリスト
    /// </summary>
    [SerializeField]
    private TileListLight cardTileList = null;
    /// <summary>
    /// カードモデルリスト
    /// </summary>
    private List<CardModel> userCardList = default(List<CardModel>);
    public List<CardModel> UserCardList { get { return userCardList; } }

    /// <summary>
    /// 初期化
    /// </summary>
    private void Awake()
    {
        cardTileList.GetListItemName = (index) =>
        {
            if (userCardList == null)
            {
                return default(string);
            }
            // Every valid index uses the same prefab path, so the index only decides whether an
            // item exists at all.
            if (0 <= index && index < userCardList.Count)
            {
                return "card/CardIconSimple";
            }
            return default(string);
        };
        cardTileList.ListItemInitialize = (i, gameObject) =>
        {
        };
        cardTileList.ListItemInjection = (index, gameObject) =>
        {
            if (userCardList == null)
            {
                return;
            }
            if (0 <= index && index < userCardList.Count)
            {
                var cardIcon = gameObject.GetComponent<CardIconSimple>();
                // The created object is filled through its CardIconSimple component with the card
                // at the same index.
                cardIcon.SetCard(userCardList[index]);
            }
        };
    }

    /// <summary>
    /// カードリストを登録する
    /// </summary>
    /// <param name="cardList"></param>
    public void SetCardList(List<CardModel> cardList)
    {
        // The list is stored by reference, not copied, and this method does not ask the tile list
        // to refresh.
        this.userCardList = cardList;
    }
}
