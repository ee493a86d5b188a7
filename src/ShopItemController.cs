/*
 * Fills one shop row from a ShopModel: the localized store price of the matching IAP product and
 * the two stone counts. A tap passes that product to the callback given by the list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LANLEDOR.TransitionSystem;
using UnityEngine.UI;
using System;
using UnityEngine.Purchasing;
using Revolve.Utility.MonoBehaviour;
using Revolve.Models;
using Revolve.Utility.IAP;

public class ShopItemController : MonoBehaviour
{

    private ShopModel shopModel;
    private System.Action<Product> itemEnter;
    [SerializeField]
    Text Price, ShareNum, FreeNum;
    [SerializeField]
    GameObject FreeArea;
    Product product;

    public void SetShopItem(ShopModel shop, Action<Product> callback)
    {
        shopModel = shop;
        itemEnter = callback;
        

        // The product is looked up by a store-specific ID equal to the model's purchaseId. It may
        // be null or unpurchasable, and OnEnterShopItem rejects both cases.
        product = SingletonMonoBehaviour<IAPManager>.Instance.GetProducts().Find(x => x.definition.storeSpecificId == shop.ModelData.purchaseId);
        if (product != null && product.availableToPurchase)
        {
            // Formats with thousands separators and no decimals, so 1200 becomes ￥1,200.
            Price.text = string.Format("￥{0:#,0}", product.metadata.localizedPrice);
        }
        else
        {
            Price.text = "購入不可";
        }

       

        ShareNum.text = shop.ModelData.StonePayment.ToString();
        FreeNum.text = shop.ModelData.StoneFree.ToString();

        // The free-stone area is hidden when the model grants no free stones; nothing here shows
        // it again.
        if(shop.ModelData.StoneFree == 0)
        {
            FreeArea.SetActive(false);
        }
    }
    public void SetAnimation(float sec)
    {
        StartCoroutine(StartAnimation(sec));
    }
    IEnumerator StartAnimation(float sec)
    {
        yield return new WaitForSeconds(sec);
        GetComponent<Animation>().Play();
    }

    public void OnButtonEnter()
    {
        itemEnter(product);
    }
}
