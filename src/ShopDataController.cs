/*
 * Runs the shop window: it sets the header's back action, asks for an age bracket when the stored
 * check time calls for it, and filters the shop list against a spending cap for that bracket. A
 * tap on an item goes to OnEnterShopItem. Younger brackets then pass through an age-notice
 * coroutine, and StartPurchase opens a no-button progress dialog and asks the IAP manager to buy.
 * The result comes back through the manager's state observable. A pending purchase posts its
 * receipt to the server and refreshes stone balances, and a failure shows an error. The
 * isPurchaseStarted flag is shared by all of these paths and is cleared only when a result or
 * error dialog's OK is pressed or the age notice is declined.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Assets.Revolve.Scripts.Utility.Prefab;
using LANLEDOR.TransitionSystem;
using DG.Tweening;
using Revolve.Utility.MonoBehaviour;
using Revolve.Models;
using LANLEDOR.List;
using UniRx;
using Revolve.Utility;
using Revolve.Utility.IAP;
using Revolve.DataContainer;
using Revolve.ApiModels;
using Revolve.ApiResponseData;
using UnityEngine.Purchasing;
public class ShopDataController : MonoBehaviour
{
    [SerializeField]
    PrefabLoader windowHeader;
    [SerializeField]
    ShopListController listController;
    /// <summary>
    /// The full list given to SetShopList. GetFilterShopList reads it, so it must be set before any
    /// filter call, including the calls made by the age dialog handlers.
    /// </summary>
    List<ShopModel> shopList;
    /// <summary>
    /// Blocks a second purchase flow while one is in progress. It is set in OnEnterShopItem.
    /// </summary>
    bool isPurchaseStarted = false;
    void Start()
    {
        var header = windowHeader.GetScript<WindowHeaderManager>();
        Window window = this.GetComponent<Window>();
        // The header's back action replaces this window with the my-page top window.
        header.SetHeaderText("ショップ", () =>
        {
            window.asyncForceReplaceWindow(WindowNameEnum.MypageTopWindow.ToString());
        });

        // The age dialog appears only when TimeHelper reports that the border time for the stored
        // last check time is not over.
        if (!TimeHelper.CheckBorderTimeOver(SingletonMonoBehaviour<OutGameDataContainer>.Instance.ShopAgeLastCheckTime))
        {
            // The dialog is parented under this object with zero local position and unit scale, so
            // it lays out inside the shop window.
            var prefab = TransitionSystemLoader.load<GameObject>("Dialog/ShopAgeCategoryDialog");
            GameObject obj = GameObject.Instantiate(prefab);
            obj.transform.SetParent(this.transform);
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localScale = Vector3.one;
            ShopAgeCategoryDialog shopAgeCategory = obj.GetComponent<ShopAgeCategoryDialog>();
            // The three handlers map in order to Under16, Under20 and Over20. Each stores its
            // bracket, redraws the list filtered for it, and destroys the dialog.
            shopAgeCategory.SetEventHandle(new TransitionSystem.EventHandle(() =>
            {
                SingletonMonoBehaviour<OutGameDataContainer>.Instance.SetShopAgeCategory(OutGameDataContainer.ShopAgeCategoryType.Under16);
                listController.SetShopItemlList(GetFilterShopList(), OnEnterShopItem);
                Destroy(obj);
            }),
                                      new TransitionSystem.EventHandle(() =>
             {
                SingletonMonoBehaviour<OutGameDataContainer>.Instance.SetShopAgeCategory(OutGameDataContainer.ShopAgeCategoryType.Under20);
                listController.SetShopItemlList(GetFilterShopList(), OnEnterShopItem);
                Destroy(obj);
             }),
                                      new TransitionSystem.EventHandle(() =>
             {
                 SingletonMonoBehaviour<OutGameDataContainer>.Instance.SetShopAgeCategory(OutGameDataContainer.ShopAgeCategoryType.Over20);
                 listController.SetShopItemlList(GetFilterShopList(), OnEnterShopItem);
                 Destroy(obj);
            }));
        }
       

        // On PurchasePending the current purchase event is fetched and its receipt is sent to the
        // server; the store purchase is completed only inside the success callback. AddTo ties the
        // subscription to this component's lifetime.
        SingletonMonoBehaviour<IAPManager>.Instance.ChangePurchaseStateObservable.Where(x => x == IAPManager.IAPStateType.PurchasePending).Subscribe(_ =>
        {
            PurchaseEventArgs ev = SingletonMonoBehaviour<IAPManager>.Instance.GetPurchaseEvent();

            if (ev != null)
            {
                Dictionary<string, string> postParams = new Dictionary<string, string>();
                // The receipt is nested JSON. The outer object holds a Payload string, which
                // parses to an object with json and signature fields, and both are posted along
                // with the transaction ID.
                LitJson.JsonData object1 = LitJson.JsonMapper.ToObject(ev.purchasedProduct.receipt);
                string Payload = (string)object1["Payload"];
                LitJson.JsonData object2 = LitJson.JsonMapper.ToObject(Payload);
                string signature = (string)object2["signature"];
                string json = (string)object2["json"];
                postParams.Add("receipt", json);
                postParams.Add("signature", signature);
                postParams.Add("transaction_id", ev.purchasedProduct.transactionID);
                var session = SingletonMonoBehaviour<OutGameDataContainer>.Instance.SessionModel;
                var jsonApi = Singleton<JsonApiModel>.Instance;
                jsonApi.GetRequest<ShopPurchaseResponse>("shop/purchase", postParams, session.GetHeaderData()).Subscribe(res =>
                {
                    // Matches the bought product to a shop entry whose purchaseId equals its
                    // store-specific ID. If one is found, the purchase event is sent, the price is
                    // passed to SetTotalPurchase, and the list is re-filtered so items that would
                    // now exceed the cap drop out.
                    ShopModel shop = ShopModel.GetAll().Find(x => x.ModelData.purchaseId == ev.purchasedProduct.definition.storeSpecificId);
                    if (shop != null)
                    {
                        AppsFlyerHelper.SendPurchaseEvent(shop.ModelData.purchaseId, shop.ModelData.name, shop.ModelData.price.ToString(), "JPY");
                        SingletonMonoBehaviour<OutGameDataContainer>.Instance.SetTotalPurchase(shop.ModelData.price);
                        listController.SetShopItemlList(GetFilterShopList(),OnEnterShopItem);
                    }
                    

                    // Runs whether or not a shop entry matched, so the product is completed every
                    // time the server call succeeds.
                    SingletonMonoBehaviour<IAPManager>.Instance.OnCompletePurchase(ev.purchasedProduct.definition.id);


                    // Both stone balances are overwritten from the server response, then
                    // ChangeUserModel is called to publish the updated user model.
                    SingletonMonoBehaviour<OutGameDataContainer>.Instance.UserModel.ModelData.StoneFree = res.StoneFree;
                    SingletonMonoBehaviour<OutGameDataContainer>.Instance.UserModel.ModelData.StonePayment = res.StonePayment;

                    SingletonMonoBehaviour<OutGameDataContainer>.Instance.ChangeUserModel();


                    // Closes the progress dialog before opening the result dialog. The purchase
                    // lock is released only when its OK is pressed.
                    TransitionSystem.closeDialog();
                    TransitionSystem.openDialog("Dialog/SingleButtonDialog", R_M.Msg("3_1_2"));

                    TransitionSystem.bindDialogPositiveButton(() =>
                    {
                        isPurchaseStarted = false;
                    });

                }, e =>
                {
                    // The transaction stays pending in the store; the in-progress dialog is
                    // replaced and the lock is released on OK.
                    TransitionSystem.closeDialog();
                    TransitionSystem.openDialog("Dialog/SingleButtonDialog", R_M.Msg("3_1_3"));
                    TransitionSystem.bindDialogPositiveButton(() =>
                    {
                        isPurchaseStarted = false;
                    });
                });
                return;
            }
        }).AddTo(this);
        // On PurchaseFailed the progress dialog is swapped for an error dialog, and the lock is
        // released on OK.
        SingletonMonoBehaviour<IAPManager>.Instance.ChangePurchaseStateObservable.Where(x => x == IAPManager.IAPStateType.PurchaseFailed).Subscribe(_ =>
        {
            TransitionSystem.closeDialog();
            TransitionSystem.openDialog("Dialog/SingleButtonDialog", R_M.Msg("3_1_3"));
            TransitionSystem.bindDialogPositiveButton(() =>
            {
                isPurchaseStarted = false;
            });
        }).AddTo(this);

    }

    void Update()
    {


    }
    /// <summary>
    /// Keeps the items whose price plus the total spent so far stays within the bracket's cap. For
    /// example, Under16 has a cap of 5000; with 4000 already spent, a 1000 item is kept (5000 ≤
    /// 5000) and a 1200 item is dropped. Over20 and every other category return shopList itself,
    /// unfiltered.
    /// </summary>
    public List<ShopModel> GetFilterShopList()
    {
        var nowPayment = SingletonMonoBehaviour<OutGameDataContainer>.Instance.GetTotalPurchase();
        switch (SingletonMonoBehaviour<OutGameDataContainer>.Instance.ShopAgeCategory)
        {
            case OutGameDataContainer.ShopAgeCategoryType.Under16:
                {
                    var maxPayment = 5000;
                    return shopList.FindAll(x => {
                        return x.ModelData.price + nowPayment <= maxPayment;
                        });
                }
            case OutGameDataContainer.ShopAgeCategoryType.Under20:
                {
                    var maxPayment = 20000;
                    return
                shopList.FindAll(x => {
                    return x.ModelData.price + nowPayment <= maxPayment;
                    });
                }
            default:
                return shopList;
        }
    }


    /// <summary>
    /// Stores the list and draws it at once unless the category is Allage. With Allage nothing is
    /// drawn here, and the age dialog handlers draw the list once a bracket is chosen.
    /// </summary>
    public void SetShopList(List<ShopModel> list)
    {
        shopList = list;
        if(SingletonMonoBehaviour<OutGameDataContainer>.Instance.ShopAgeCategory != OutGameDataContainer.ShopAgeCategoryType.Allage)
        {
            listController.SetShopItemlList(GetFilterShopList(), OnEnterShopItem);
        }
    }

    public void OnEnterShopItem(Product shopItem)
    {
        // The flag is set before the availability checks, so repeated taps are ignored even when
        // the tap ends in the error dialog.
        if (isPurchaseStarted)
            return;
        isPurchaseStarted = true;

        // A null or unpurchasable product, or an IAP manager that is not initialized, shows an
        // error instead of buying.
        if (shopItem == null || !shopItem.availableToPurchase || !SingletonMonoBehaviour<IAPManager>.Instance.IsInitialized)
        {
            TransitionSystem.openDialog("Dialog/SingleButtonDialog", R_M.Msg("3_2_1"));
            TransitionSystem.bindDialogPositiveButton(() =>
            {
                isPurchaseStarted = false;
            });
            return;
        }

        // Under16 and Under20 first show an age notice with their cap, Over20 goes straight to the
        // purchase, and other categories start nothing.
        switch (SingletonMonoBehaviour<OutGameDataContainer>.Instance.ShopAgeCategory)
        {
            case OutGameDataContainer.ShopAgeCategoryType.Under16:
                StartCoroutine(Purchase1(shopItem));
                break;
            case OutGameDataContainer.ShopAgeCategoryType.Under20:
                StartCoroutine(Purchase2(shopItem));
                break;
            case OutGameDataContainer.ShopAgeCategoryType.Over20:
                StartCoroutine(StartPurchase(shopItem));
                break;
        }
       
    }

    /// <summary>
    /// Shows the under-16 notice with the total spent so far and the 5000 cap, then polls once a
    /// second until either button sets onOk. OK continues to StartPurchase; the other button
    /// releases the lock. A press can take up to a second to take effect.
    /// </summary>
    IEnumerator Purchase1(Product shopItem)
    {
        bool OK = true;
        ShopAgeInfoDialog shopDialog = TransitionSystem.openDialog<ShopAgeInfoDialog>("Dialog/ShopAgeInfoDialog");
        shopDialog.SetText("16歳未満の方へ", SingletonMonoBehaviour<OutGameDataContainer>.Instance.GetTotalPurchase(),5000);
        bool? onOk = null;
        shopDialog.SetEventHandle(() =>
        {
            onOk = true;
        },() =>
        {
            onOk = false;
        });
        while (!onOk.HasValue)
        {
            yield return new WaitForSeconds(1);
        }

        if (onOk == OK && onOk.HasValue)
        {
            StartCoroutine(StartPurchase(shopItem));
        }
        else
        {
            isPurchaseStarted = false;
        }

        yield break;
    }

    /// <summary>
    /// Same flow as Purchase1, with the 16–19 notice and a 20000 cap.
    /// </summary>
    IEnumerator Purchase2(Product shopItem)
    {
        bool OK = true;
        ShopAgeInfoDialog shopDialog = TransitionSystem.openDialog<ShopAgeInfoDialog>("Dialog/ShopAgeInfoDialog");
        shopDialog.SetText("16～19歳の方へ", SingletonMonoBehaviour<OutGameDataContainer>.Instance.GetTotalPurchase(),20000);
        bool? onOk = null;
        shopDialog.SetEventHandle(() =>
        {
            onOk = true;
        }, () =>
        {
            onOk = false;
        });
        while (!onOk.HasValue)
        {
            yield return new WaitForSeconds(1);
        }

        if (onOk == OK && onOk.HasValue)
        {
            StartCoroutine(StartPurchase(shopItem));
        }
        else
        {
            isPurchaseStarted = false;
        }

        yield break;
    }
    //coroutine
    IEnumerator StartPurchase(Product shopItem)
    {
        // Checks every 0.1 s until no dialog is open, so the progress dialog is not opened while
        // the age notice is still closing.
        while (TransitionSystem.GetDialogObject() != null)
        {
            yield return new WaitForSeconds(.1f);
        }
        TransitionSystem.openDialog("Dialog/NoButtonDialog", "購入処理中");

        // Only starts the purchase. The outcome arrives later through the state subscriptions made
        // in Start.
        SingletonMonoBehaviour<IAPManager>.Instance.OnPurchaseClicked(shopItem.definition.id);

        yield break;
    }
}
