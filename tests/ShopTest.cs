/*
 * Drives the shop and pack tabs through the UI the way a player taps them, then checks the results
 * in three places: the server's account record, the text on screen and the client's data
 * container. OpenShop must run first in the purchase tests. It prices the store's products, logs
 * in, waits for the purchase manager and opens the shop, and it leaves the logged-in account in
 * the shared field. Store.PayNext decides whether the next store purchase is paid. Pack tests
 * reach the buy dialog through OpenBuyDialog, then follow the effect and result windows back to
 * the pack tab or My Page.
 */
using System.Collections.Generic;
using System.Linq;
using LANLEDOR.TransitionSystem;
using Revolve.DataContainer;
using Revolve.Utility.IAP;
using StandIn;
using Xunit;

namespace Game.Tests
{
    public class ShopTest : OutGameTest
    {
        /// <summary>
        /// Set by LogIn in each test, directly or through OpenShop, and read by the assertions on
        /// its User values such as gem_payment and gem_free.
        /// </summary>
        GameServer.Account account;

        /// <summary>The store sells the shop's three products; My Page readies the store.</summary>
        void OpenShop()
        {
            // Only ids priced here are sold by the store;
            // AProductTheStoreDoesNotSellCannotBeBought logs in without these lines and finds its
            // item marked unpurchasable.
            Store.Prices["gem_001"] = 120m;
            Store.Prices["gem_002"] = 490m;
            Store.Prices["gem_003"] = 1960m;
            account = LogIn();
            // Allows up to 5 seconds for the purchase manager to report itself initialized, and
            // fails the test if it never does, so the shop opens only once the store side is
            // ready.
            Assert.True(Host.RunUntil(() => IAPManager.Instance.IsInitialized, 5));
            Tab("ShopIcon", "ShopWindow");
        }

        [Fact]
        public void AnAdultBuysStonesThroughTheStoreAndTheServerAddsThem()
        {
            OpenShop();
            Wait("年齢を選んでください。");
            // Until an age is chosen, the shop lists no products, only the age prompt.
            Assert.DoesNotContain("ShopItem", Host.Show("ShopWindow"));
            Tap("Over20Button");
            Wait("￥1,960");
            Assert.Contains("ShopWeb", Host.Show("ShopWindow"));

            // Pays only the next store purchase; the second half of this test has no PayNext and
            // shows the store declining.
            Store.PayNext();
            Tap("ShopWindow/List/Items/ShopItem(Clone)/Button");
            Wait("購入が完了しました。");
            // The 120-priced first item credits 60 paid stones on the server. The user data then
            // shows a stone count of 110, and the running purchase total becomes 120, the price
            // paid.
            Assert.Equal(60, (int)account.User["gem_payment"]);
            Assert.Contains("Stone \"110\"", Host.Show("UserData"));
            Assert.Equal(120, OutGameDataContainer.Instance.GetTotalPurchase());
            Tap("SingleButtonDialog/PositiveButton");

            // unpaid: the store declines, and OK frees the shop for another try
            Tap("ShopWindow/List/Items/ShopItem(Clone)/Button");
            // OK on the failure dialog must leave the shop usable: the next tap reaches the store
            // again, is declined the same way, and the paid stones stay at 60.
            Wait("購入できませんでした。");
            Tap("SingleButtonDialog/PositiveButton");
            Tap("ShopWindow/List/Items/ShopItem(Clone)/Button");
            Wait("購入できませんでした。");
            Assert.Equal(60, (int)account.User["gem_payment"]);
            Assert.Empty(World.Errors);
        }

        [Fact]
        public void APaidPurchaseTheServerRejectsIsReportedAndFreesTheShop()
        {
            OpenShop();
            Tap("Over20Button");
            Wait("￥1,960");
            // Clearing the session id makes the server refuse the report of a purchase the store
            // has already paid.
            account.SessionId = null;
            Store.PayNext();
            Tap("ShopWindow/List/Items/ShopItem(Clone)/Button");
            Wait("購入できませんでした。");
            // The paid transaction stays with the store as one unfinished entry, since the server
            // never accepted it.
            Assert.Single(Store.Pending);
            Tap("SingleButtonDialog/PositiveButton");
            // After OK no dialog remains, so the shop takes taps again.
            Assert.Null(TransitionSystem.GetDialogObject());
            // the store still holds it unfinished, so another try is declined
            Tap("ShopWindow/List/Items/ShopItem(Clone)/Button");
            Wait("購入できませんでした。");
            Assert.Equal(0, (int)account.User["gem_payment"]);
        }

        [Fact]
        public void AnUnder16PlayerSeesWhatFitsTheCapAndConfirmsTheSpendFirst()
        {
            OpenShop();
            Tap("Under16Button");
            Wait("￥490");
            Assert.Equal(4, Host.Find("ShopWindow/List/Items").transform.childCount);

            // the shop remembers the choice for the day
            Tap("ShopWindow/Header/WindowHeader/BackButton");
            WaitOpen("MypageTopWindow");
            Tab("ShopIcon", "ShopWindow");
            // Host.Show without a path covers the whole screen, so the age prompt is absent
            // everywhere.
            Assert.DoesNotContain("年齢を選んでください。", Host.Show());

            // each purchase asks first; what no longer fits the cap leaves the list, and the dialog shows the spend so far against it
            for (int i = 0; i < 2; i++)
            {
                Store.PayNext();
                // ShopItem[3] is the ￥1,960 product: two purchases make the total 2 × 1,960 =
                // 3,920, as asserted below.
                Tap("ShopWindow/List/Items/ShopItem[3]/Button");
                // The age info dialog asks before every purchase; only its OK passes the purchase
                // on to the store.
                Tap("ShopAgeInfoDialog/OkButton");
                Wait("購入が完了しました。");
                Tap("SingleButtonDialog/PositiveButton");
            }
            Assert.Equal(3920, OutGameDataContainer.Instance.GetTotalPurchase());
            // With 3,920 spent against a cap of 5,000, another ￥1,960 would reach 5,880, so it
            // leaves the list; ￥490 would reach 4,410, so it stays.
            Assert.DoesNotContain("￥1,960", Host.Show("ShopWindow"));
            Tap("ShopWindow/List/Items/ShopItem[2]/Button");
            Wait("16歳未満の方へ");
            Assert.Contains("\"3,920円\"", Host.Show("ShopAgeInfoDialog"));
            Assert.Contains("\"5,000円\"", Host.Show("ShopAgeInfoDialog"));
            Tap("ShopAgeInfoDialog/CancelButton");
            // Lets 1.5 seconds pass so the dialog's closing can finish before checking that it was
            // removed.
            Host.RunSeconds(1.5f);
            Assert.Null(Host.Find("ShopAgeInfoDialog"));
        }

        [Fact]
        public void AProductTheStoreDoesNotSellCannotBeBought()
        {
            // Logs in without OpenShop, so no store prices are set and the purchase manager is not
            // waited for.
            account = LogIn();
            Tab("ShopIcon", "ShopWindow");
            Tap("Under20Button");
            Wait("購入不可");
            Tap("ShopWindow/List/Items/ShopItem(Clone)/Button");
            // Tapping an unpurchasable item shows a not-available message instead of a purchase,
            // and the paid stones stay at 0.
            Wait("現在購入できません。");
            Tap("SingleButtonDialog/PositiveButton");
            Assert.Equal(0, (int)account.User["gem_payment"]);
        }

        [Fact]
        public void TheLegalNoticeRowOpensItsPage()
        {
            account = LogIn();
            Tab("ShopIcon", "ShopWindow");
            Tap("Over20Button");
            // The ShopWeb row opens a web view on the ordinances page; its OK button removes the
            // dialog.
            Tap("ShopWindow/List/Items/ShopWeb(Clone)/Button");
            Wait("法令に基づく表示");
            Assert.Contains("html/ordinances.html", Host.Show("WebViewDialog"));
            Tap("WebViewDialog/PositiveButton");
            Assert.Null(Host.Find("WebViewDialog"));
        }

        /// <summary>
        /// A name path reaches only the first clone, so OpenBuyDialog reaches the other packs by
        /// child index.
        /// </summary>
        const string Pack1 = "PackWindow/Scroll/Contents/PackButton(Clone)";

        /// <summary>The pack tab shows the packs on sale now; the player picks the n-th pack's free or paid stones.</summary>
        void OpenBuyDialog(int pack, string stones)
        {
            // Opens the pack tab only when it is not already open, so the helper also works on the
            // pack tab a result returned to.
            if (Host.Find("PackWindow") == null) Tab("PackIcon", "PackWindow");
            Assert.True(Host.RunUntil(() => !Host.InputBlocked, 5));
            // Takes the pack-th child of the list, counting from 0 among the packs on sale, and
            // invokes the named button's click handler directly.
            Host.Find("PackWindow/Scroll/Contents").transform.GetChild(pack).Find(stones).GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
            Wait("BuyPackDialog");
        }

        [Fact]
        public void APackBoughtWithFreeStonesPlaysItsEffectAndRevealsTheDrawnCards()
        {
            // Makes card_018 the only card in pack_001's pool, so every card drawn from that pack
            // is card_018.
            server.PackPools["pack_001"] = new Dictionary<string, int> { { "card_018", 1 } };
            account = LogIn(prepare: a => a.User["gem_free"] = 1000);
            OpenBuyDialog(0, "FreeButton");
            var shown = Host.Show("PackWindow");
            Assert.Contains("スターターパック", shown);
            Assert.Contains("エレメンタルパック", shown);
            Assert.DoesNotContain("旧パック", shown);
            shown = Host.Show("BuyPackDialog");
            Assert.Contains("\"現在の無償ジェム\"", shown);
            Assert.Contains("Num \"1000\"", shown);
            Assert.Contains("UseNum \"100個\"", shown);
            Assert.Contains("UseNum \"1000個\"", shown);
            Assert.DoesNotContain("HalfBanner", shown);
            // The left button takes the 100-stone offer: 1000 − 100 leaves the 900 free stones
            // asserted next.
            Tap("BuyPackDialog/Left/Button");

            WaitOpen("PackEffectWindow");
            Assert.Equal(900, (int)account.User["gem_free"]);
            Assert.NotNull(Host.Find("GachaGold(Clone)"));
            Host.RunSeconds(1);
            Tap("PackEffectWindow/TapArea");
            // One second into the effect, a tap on the tap area kicks triggers 1 then 4, the first
            // two the gold effect receives.
            Assert.Equal(new[] { 1, 4 }, Host.Find("GachaGold(Clone)").GetComponent<SPFX.SPFXInstance>().KickedTriggers.Take(2));
            WaitOpen("PackResultWindow");

            // the first copy of a card the player lacks shows its details; the others only open
            Wait("CardDetailDialog");
            Assert.Contains("影の魔王", Host.Show("CardDetailDialog"));
            Tap("CardDetailDialog/PositiveButton");
            // The Next button becomes interactable when the reveal ends; up to 15 seconds are
            // allowed.
            Assert.True(Host.RunUntil(() => Host.Find("PackResultWindow/NextButton").GetComponent<UnityEngine.UI.Button>().interactable, 15));
            Assert.Null(Host.Find("CardDetailDialog"));
            Assert.Equal(5, Host.Find("PackResultWindow/Back/Icons").transform.childCount);
            Tap("PackResultWindow/NextButton");
            // 100 stones drew five cards, and with the pool above all five are card_018, so the
            // player holds 5.
            Assert.Equal(5, OutGameDataContainer.Instance.UserCardMap["card_018"].ModelData.Num);
            Assert.True(Host.RunUntil(() => World.ActiveScene == "Mypage" && Host.Find("PackResultDataContainer") == null, 10));
            Assert.Empty(World.Errors);
        }

        [Fact]
        public void PaidStonesBuyABoxAndThenTooFewBuyNoServicePack()
        {
            account = LogIn(prepare: a => a.User["gem_payment"] = 1500);
            OpenBuyDialog(1, "ShareButton");
            var shown = Host.Show("BuyPackDialog");
            // The color tags are rich-text markup inside the label, which advertises a 75-stone
            // service pack beside the box.
            Assert.Contains("\"<color=#FF6000>サービスパック</color>輝石<color=#FF6000>75個</color>!!\"", shown);
            Assert.Contains("Text \"サービスパック\"", shown);
            Assert.Contains("UseNum \"75個\"", shown);
            // The right button buys the box, spending all 1500 paid stones, and the silver effect
            // plays instead of the gold one.
            Tap("BuyPackDialog/Right/Button");
            WaitOpen("PackEffectWindow");
            Assert.NotNull(Host.Find("GachaSilver(Clone)"));
            Assert.Equal(0, (int)account.User["gem_payment"]);
            Host.RunSeconds(1);
            Tap("PackEffectWindow/TapArea");
            WaitOpen("PackResultWindow");
            Tap("PackResultWindow/SkipButton");
            Assert.True(Host.RunUntil(() => Host.Find("PackResultWindow/NextButton").GetComponent<UnityEngine.UI.Button>().interactable, 20));
            Assert.Null(TransitionSystem.GetDialogObject());
            // Skip reveals all results at once; the box yielded 25 cards.
            Assert.Equal(25, Host.Find("PackResultWindow/Back/Icons").transform.childCount);

            // the result goes back to the pack tab over My Page, where the service pack now costs too much
            Tap("PackResultWindow/NextButton");
            WaitOpen("PackWindow");
            OpenBuyDialog(1, "ShareButton");
            Tap("BuyPackDialog/Left/Button");
            // With paid stones at 0, the 75-stone service pack is refused with a not-enough-stones
            // message.
            Wait("ジェムが足りません。");
            Tap("SingleButtonDialog/PositiveButton");
            Tap(Pack1 + "/FreeButton");
            // Cancelling the first pack's free-stone dialog closes every dialog, and the free
            // stones stay at 50.
            Tap("BuyPackDialog/NegativeButton");
            Assert.Null(TransitionSystem.GetDialogObject());
            Assert.Equal(50, (int)account.User["gem_free"]);
            // the pack tab opened over My Page once: My Page opens alone after it
            Tab("MypageIcon", "MypageTopWindow");
            Host.RunSeconds(1);
            Assert.Null(Host.Find("PackWindow"));
        }
    }
}
