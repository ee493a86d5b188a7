using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using LANLEDOR.TransitionSystem;
using Newtonsoft.Json.Linq;
using Revolve.DataContainer;
using Revolve.Utility;
using StandIn;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The card menu and its screens, reached from My Page as a player reaches them, against a server of the test's own.</summary>
    public class CardsTest : GameTest
    {
        readonly GameServer.Server server = new GameServer.Server();
        GameServer.Account account;

        public CardsTest()
        {
            server.Start();
            var init = new GameObject("InitializeDataContainer").AddComponent<InitializeDataContainer>();
            init.urlApi = server.BaseUrl + "api/";
            init.KeepDestory();
            new GameObject("CRISoundPlayer").AddComponent<Assets.CRISoundPlayer>();
            SQLiteStartUp.SetUpDb();
        }

        public override void Dispose()
        {
            server.Stop();
            base.Dispose();
        }

        /// <summary>A new player (whose server data the test may change first) logs in and opens the card menu, as the footer's card tab does.</summary>
        void OpenCardMenu(Action<GameServer.Account> change = null)
        {
            var form = new FormUrlEncodedContent(new Dictionary<string, string> { { "name", "ゆうき" }, { "uuid", DeviceIDManager.GetDeviceID() }, { "device", "android" } });
            var res = JObject.Parse(new HttpClient().PostAsync(server.BaseUrl + "api/account/create", form).Result.Content.ReadAsStringAsync().Result);
            PlayerPrefsManager.SetLoginId((int)res["session"]["login_id"]);
            account = server.Accounts.Single();
            change?.Invoke(account);
            FadeSceneTransition.Instance.ChangeScene(new SceneTransitionConfig
            {
                SceneName = "Login", inTransitionType = TransitionType.BlackFade, outTransitionType = TransitionType.BlackFade,
                waitTransitionType = TransitionWaitType.TipsProgress, LoadingWait = true, Interval = 0.3f, AsyncLoad = true,
            });
            Assert.True(Host.RunUntil(() => World.ActiveScene == "Mypage" && !FadeSceneTransition.Instance.IsFading.Value && Host.Find("MypageTopWindow") != null, 20));
            Host.Find("MypageTopWindow").GetComponent<Window>().asyncForceReplaceWindow("CardMenuWindow");
            Assert.True(Host.RunUntil(() => Main.overlapped("CardMenuWindow"), 5));
            Host.RunFrames(2);
        }

        static TransitionSystem Main { get { return TransitionSystem.getInstance("MainTransition"); } }

        /// <summary>Taps the menu button and waits for its window.</summary>
        static void Open(string button, string window)
        {
            Assert.True(Host.Tap("CardMenuWindow/Menu/" + button));
            Assert.True(Host.RunUntil(() => Main.overlapped(window), 5), Host.Show());
            Host.RunFrames(2);
        }

        /// <summary>Taps once the screen takes input again.</summary>
        static void Tap(string path)
        {
            Assert.True(Host.RunUntil(() => !Host.InputBlocked, 5));
            Assert.True(Host.Tap(path), path);
            Host.RunFrames(2);
        }

        static void Tap(GameObject tile)
        {
            Assert.True(Host.Tap(tile));
            Host.RunFrames(2);
        }

        /// <summary>The list item showing that name.</summary>
        static GameObject Tile(string list, string name)
        {
            return Host.Find(list).GetComponentsInChildren<CardIconSimple>().First(x => x.CardModel.ModelData.Name == name).gameObject;
        }

        static bool Active(Component c, string child) { return c.transform.Find(child).gameObject.activeSelf; }

        static void Shows(string text, string path = null)
        {
            Assert.True(Host.RunUntil(() => Host.Show(path).Contains(text), 5), "never shown: " + text + "\n" + Host.Show(path));
        }

        static int Num(GameServer.Account a, string cardId)
        {
            lock (a) return (int?)a.Cards.FirstOrDefault(c => (string)c["card_master_id"] == cardId)?["num"] ?? 0;
        }

        static void SetNum(GameServer.Account a, string cardId, int num)
        {
            a.Cards.Add(new JObject { ["card_master_id"] = cardId, ["num"] = num });
            foreach (var c in a.Cards.Where(c => (string)c["card_master_id"] == cardId).ToList().SkipLast(1)) c.Remove();
        }

        [Fact]
        public void CardMenuOpensItsScreensAndBackGoesToMyPage()
        {
            OpenCardMenu();
            Assert.Contains("\"カード\"", Host.Show("CardMenuWindow/Header"));
            Open("CardBoxButton", "CardBoxWindow");
            Shows("\"カードリスト\"");
            Tap("CardBoxWindow/Header/WindowHeader/BackButton");
            Assert.True(Host.RunUntil(() => Main.overlapped("CardMenuWindow"), 5));
            Tap("CardMenuWindow/Header/WindowHeader/BackButton");
            Assert.True(Host.RunUntil(() => Main.overlapped("MypageTopWindow"), 5));
            Assert.Empty(World.Errors);
        }

        [Fact]
        public void CardBoxListsTheCardsGreysTheUnownedShowsDetailsAndSorts()
        {
            OpenCardMenu();
            Open("CardBoxButton", "CardBoxWindow");
            var tiles = Host.Find("CardBoxWindow/List").GetComponentsInChildren<CardBoxUserCard>();
            Assert.Equal(23, tiles.Length);
            Assert.Equal("サラマンダー", tiles[0].CardModel.ModelData.Name);
            Assert.Equal(10, tiles.Count(x => !Active(x, "GrayOut")));
            Assert.True(Active(tiles[10], "GrayOut"));
            Tap(Tile("CardBoxWindow/List", "ウインドホーク"));
            Shows("Name \"ウインドホーク\"", "CardDetailDialog");
            Tap("CardDetailDialog/PositiveButton");
            Assert.Null(Host.Find("CardDetailDialog"));

            Tap("CardBoxWindow/Header/WindowHeader/SortButton");
            Tap("CardSortDialog/Power");
            Tap("CardSortDialog/PositiveButton");
            tiles = Host.Find("CardBoxWindow/List").GetComponentsInChildren<CardBoxUserCard>();
            Assert.Equal(new[] { "影の魔王", "大地の巨人" }, tiles.Take(2).Select(x => x.CardModel.ModelData.Name));
            Assert.Contains("valueText \"1400\"", Host.Show("CardBoxWindow/List/BoxUserCard"));
            Assert.Empty(World.Errors);
        }
    }
}
