using System.Linq;
using Revolve.DataContainer;
using Revolve.Utility.IAP;
using StandIn;
using Xunit;

namespace Game.Tests
{
    public class ShopTest : OutGameTest
    {
        GameServer.Account account;

        /// <summary>The store sells the shop's three products; My Page readies the store.</summary>
        void OpenShop()
        {
            Store.Prices["gem_001"] = 120m;
            Store.Prices["gem_002"] = 490m;
            Store.Prices["gem_003"] = 1960m;
            account = LogIn();
            Assert.True(Host.RunUntil(() => IAPManager.Instance.IsInitialized, 5));
            Tab("ShopIcon", "ShopWindow");
        }

        [Fact]
        public void AnAdultBuysStonesThroughTheStoreAndTheServerAddsThem()
        {
            OpenShop();
            Wait("年齢を選んでください。");
            Assert.DoesNotContain("ShopItem", Host.Show("ShopWindow"));
            Tap("Over20Button");
            Wait("￥1,960");
            Assert.Contains("ShopWeb", Host.Show("ShopWindow"));

            Store.PayNext();
            Tap("ShopWindow/List/Items/ShopItem(Clone)/Button");
            Wait("購入が完了しました。");
            Assert.Equal(60, (int)account.User["gem_payment"]);
            Assert.Contains("Stone \"110\"", Host.Show("UserData"));
            Assert.Equal(120, OutGameDataContainer.Instance.GetTotalPurchase());
            Tap("SingleButtonDialog/PositiveButton");

            // unpaid: the store declines, and OK frees the shop for another try
            Tap("ShopWindow/List/Items/ShopItem(Clone)/Button");
            Wait("購入できませんでした。");
            Tap("SingleButtonDialog/PositiveButton");
            Tap("ShopWindow/List/Items/ShopItem(Clone)/Button");
            Wait("購入できませんでした。");
            Assert.Equal(60, (int)account.User["gem_payment"]);
            Assert.Empty(World.Errors);
        }

        [Fact]
        public void AnUnder16PlayerSeesWhatFitsTheCapAndConfirmsTheSpendFirst()
        {
            OpenShop();
            Tap("Under16Button");
            Wait("￥490");
            Assert.Equal(4, Host.Find("ShopWindow/List/Items").transform.childCount);

            // the shop remembers the choice for the day and counts what was bought
            OutGameDataContainer.Instance.SetTotalPurchase(4500);
            Tap("ShopWindow/Header/WindowHeader/BackButton");
            WaitOpen("MypageTopWindow");
            Tab("ShopIcon", "ShopWindow");
            Assert.DoesNotContain("年齢を選んでください。", Host.Show());
            Assert.DoesNotContain("￥1,960", Host.Show("ShopWindow"));
            Assert.Contains("￥490", Host.Show("ShopWindow"));

            Tap("ShopWindow/List/Items/ShopItem(Clone)/Button");
            Wait("16歳未満の方へ");
            Assert.Contains("\"4,500円\"", Host.Show("ShopAgeInfoDialog"));
            Assert.Contains("\"5,000円\"", Host.Show("ShopAgeInfoDialog"));
            Tap("ShopAgeInfoDialog/CancelButton");
            Host.RunSeconds(1.5f);
            Assert.Null(Host.Find("ShopAgeInfoDialog"));

            Store.PayNext();
            Tap("ShopWindow/List/Items/ShopItem(Clone)/Button");
            Tap("ShopAgeInfoDialog/OkButton");
            Wait("購入が完了しました。");
            Assert.Equal(4620, OutGameDataContainer.Instance.GetTotalPurchase());
            Assert.DoesNotContain("￥490", Host.Show("ShopWindow"));
        }

        [Fact]
        public void AProductTheStoreDoesNotSellCannotBeBought()
        {
            account = LogIn();
            Tab("ShopIcon", "ShopWindow");
            Tap("Under20Button");
            Wait("購入不可");
            Tap("ShopWindow/List/Items/ShopItem(Clone)/Button");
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
            Tap("ShopWindow/List/Items/ShopWeb(Clone)/Button");
            Wait("法令に基づく表示");
            Assert.Contains("html/ordinances.html", Host.Show("WebViewDialog"));
            Tap("WebViewDialog/PositiveButton");
            Assert.Null(Host.Find("WebViewDialog"));
        }
    }
}
