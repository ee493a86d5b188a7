/*
 * Binds a ListLight to the shop models. There is one item prefab per model plus one trailing
 * legal-notice row, and each row is filled in when the list asks for its index.
 */
using System.Collections.Generic;
using UnityEngine;
using LANLEDOR.List;
using Revolve.Models;
using System;
using UnityEngine.Purchasing;

public class ShopListController : MonoBehaviour
{
    [SerializeField]
    ListLight shopItemList;
    List<ShopModel> shopModelList;
    Action<Product> itemEnter;

    /// <summary>
    /// Stores the data and callback, then calls ReDraw so the delegates set in Awake read the new
    /// list. It relies on Awake having already run.
    /// </summary>
    public void SetShopItemlList(List<ShopModel> shopList, Action<Product> callback)
    {
        shopModelList = shopList;
        itemEnter = callback;
        this.shopItemList.ReDraw();
    }

    void Awake()
    {
        // Indices 0 to Count−1 map to the item prefab and index Count maps to the web row. With 3
        // models there are 4 rows, and row 3 is the legal notice. A null list names no rows.
        this.shopItemList.GetListItemName = (index) =>
        {
            if (shopModelList == null)
                return null;
            if (0 <= index && index < shopModelList.Count)
                return "Shop/ShopItem";
            if(index == this.shopModelList.Count)
                return "Shop/ShopWeb";
            return null;
        };
        this.shopItemList.ListItemInitialize = (index, gameObject) =>
        {
        };
        this.shopItemList.ListItemInjection = (index, gameObject) =>
        {
            if (shopModelList == null)
                return;

            if (0 <= index && index < shopModelList.Count)
            {
                ShopItemController item = gameObject.GetComponent<ShopItemController>();
                item.SetShopItem(shopModelList[index], itemEnter);
                item.SetAnimation(0);
            }
            // The ranges checked here do not overlap, so at most one branch fills a given row.
            if (index == this.shopModelList.Count)
            {
                ShopWebController item = gameObject.GetComponent<ShopWebController>();
                item.SetAnimation(0);
            }


        };
    }
}
