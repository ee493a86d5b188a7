/*
 * Runs the card menu and its screens (box, book, evolution, craft, sale, conversion, decks, ace
 * and deck editing) through the real UI, as a player would, against a game server owned by the
 * test. Each test logs in a fresh player through `OpenCardMenu`, which can first change that
 * player's server data, and which stores the account that later checks read. The helpers tap, wait
 * and read a text dump of the screen, and wait for windows through the main transition system.
 * Tests then compare what the screen shows with the server's account data and the client's
 * `OutGameDataContainer`. The failure tests call `server.Stop()` just before confirming, so the
 * request fails, and then check that nothing changed and that input is free again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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
    public class CardsTest : OutGameTest
    {
        /// <summary>
        /// Set by `OpenCardMenu` in every test; `Num` and `Deck` read the server's copy of the
        /// player through it.
        /// </summary>
        GameServer.Account account;

        /// <summary>
        /// The sort option is static, so without this reset a sort chosen in one test would carry
        /// into the next test's lists.
        /// </summary>
        public CardsTest()
        {
            Revolve.Models.CardModel.CurrentSortOption = Revolve.Models.CardModel.SortOption.eNone;
        }

        /// <summary>A new player (whose server data the test may change first) logs in and opens the card menu with the footer's card tab.</summary>
        void OpenCardMenu(Action<GameServer.Account> change = null)
        {
            // `change` runs on the new player's server data before the client logs in, so the
            // client loads the altered cards, items and decks.
            account = LogIn("ゆうき", change);
            Tab("CardIcon", "CardMenuWindow");
        }

        /// <summary>
        /// Windows in the card flow are shown through this transition system, and `overlapped` is
        /// what the tests wait on to know a window is up.
        /// </summary>
        static TransitionSystem Main { get { return TransitionSystem.getInstance("MainTransition"); } }

        /// <summary>Taps the menu button and waits for its window.</summary>
        static void Open(string button, string window)
        {
            Assert.True(Host.Tap("CardMenuWindow/Menu/" + button));
            // On timeout the screen dump becomes the failure message.
            Assert.True(Host.RunUntil(() => Main.overlapped(window), 5), Host.Show());
            // Two frames let the new window fill its lists before the test reads them.
            Host.RunFrames(2);
        }

        /// <summary>Taps once the screen takes input again.</summary>
        static void Tap(string path)
        {
            // Taps made while a dialog or transition blocks input would be lost, so this waits
            // until the screen accepts input again.
            Assert.True(Host.RunUntil(() => !Host.InputBlocked, 5));
            Assert.True(Host.Tap(path), path);
            Host.RunFrames(2);
        }

        /// <summary>
        /// Unlike the path overload this does not wait for input to be free, so callers use it only
        /// when no dialog or transition is pending.
        /// </summary>
        static void Tap(GameObject tile)
        {
            Assert.True(Host.Tap(tile));
            Host.RunFrames(2);
        }

        /// <summary>The list item showing that name.</summary>
        static GameObject Tile(string list, string name)
        {
            // `First` throws when no item has that name, which fails the test at the tap rather
            // than later.
            return Host.Find(list).GetComponentsInChildren<CardIconSimple>().First(x => x.CardModel.ModelData.Name == name).gameObject;
        }

        /// <summary>
        /// Reads the child's own active flag, not whether it is visible in the hierarchy; a missing
        /// child throws.
        /// </summary>
        static bool Active(Component c, string child) { return c.transform.Find(child).gameObject.activeSelf; }

        static void Shows(string text, string path = null)
        {
            // Polls the dump of `path`, or of the whole screen when it is null, for up to 5; the
            // failure message carries the last dump.
            Assert.True(Host.RunUntil(() => Host.Show(path).Contains(text), 5), "never shown: " + text + "\n" + Host.Show(path));
        }

        static int Num(GameServer.Account a, string cardId)
        {
            // Read under a lock on the account so it does not interleave with other code that
            // locks it; a card with no row, or a row without "num", counts as 0.
            lock (a) return (int?)a.Cards.FirstOrDefault(c => (string)c["card_master_id"] == cardId)?["num"] ?? 0;
        }

        static void SetNum(GameServer.Account a, string cardId, int num)
        {
            // Every row for the card is removed, copied to a list first since removing while
            // enumerating would break the enumeration.
            foreach (var c in a.Cards.Where(c => (string)c["card_master_id"] == cardId).ToList()) c.Remove();
            // Zero adds no row, so a count of 0 means the card is not owned at all.
            if (num > 0) a.Cards.Add(new JObject { ["card_master_id"] = cardId, ["num"] = num });
        }

        [Fact]
        public void CardMenuOpensItsScreensAndBackGoesToMyPage()
        {
            OpenCardMenu();
            // The header's title text appears quoted in the dump.
            Assert.Contains("\"カード\"", Host.Show("CardMenuWindow/Header"));
            Open("CardBoxButton", "CardBoxWindow");
            Shows("\"カードリスト\"");
            // Back from the box returns to the card menu, and back from the menu returns to My
            // Page.
            Tap("CardBoxWindow/Header/WindowHeader/BackButton");
            Assert.True(Host.RunUntil(() => Main.overlapped("CardMenuWindow"), 5));
            Tap("CardMenuWindow/Header/WindowHeader/BackButton");
            Assert.True(Host.RunUntil(() => Main.overlapped("MypageTopWindow"), 5));
            Assert.Empty(World.Errors);
        }

        [Fact]
        public void CardBoxListsTheCardsGreysTheUnownedShowsDetailsAndSorts()
        {
            // Five copies of card_010 are added to what a new player already owns.
            OpenCardMenu(a => SetNum(a, "card_010", 5));
            Open("CardBoxButton", "CardBoxWindow");
            var tiles = Host.Find("CardBoxWindow/List").GetComponentsInChildren<CardBoxUserCard>();
            // All 23 cards are listed, owned or not; 10 are owned and shown normally, and item 10
            // is the first greyed one.
            Assert.Equal(23, tiles.Length);
            Assert.Equal("サラマンダー", tiles[0].CardModel.ModelData.Name);
            Assert.Equal(10, tiles.Count(x => !Active(x, "GrayOut")));
            Assert.True(Active(tiles[10], "GrayOut"));
            Tap(Tile("CardBoxWindow/List", "ウインドホーク"));
            // Tapping a tile opens the detail dialog for that card.
            Shows("Name \"ウインドホーク\"", "CardDetailDialog");
            Tap("CardDetailDialog/PositiveButton");
            Assert.Null(Host.Find("CardDetailDialog"));

            Tap("CardBoxWindow/Header/WindowHeader/SortButton");
            Tap("CardSortDialog/Power");
            Tap("CardSortDialog/PositiveButton");
            tiles = Host.Find("CardBoxWindow/List").GetComponentsInChildren<CardBoxUserCard>();
            // After sorting by power the two strongest cards lead, and the first tile shows its
            // value 1400.
            Assert.Equal(new[] { "影の魔王", "大地の巨人" }, tiles.Take(2).Select(x => x.CardModel.ModelData.Name));
            Assert.Contains("valueText \"1400\"", Host.Show("CardBoxWindow/List/BoxUserCard"));
            Tap("CardBoxWindow/Header/WindowHeader/SortButton");
            Tap("CardSortDialog/HavingNum");
            Tap("CardSortDialog/PositiveButton");
            var nums = Host.Find("CardBoxWindow/List").GetComponentsInChildren<CardBoxUserCard>().Select(x => Num(account, x.CardModel.ModelData.CardId)).ToList();
            // After the owned count sort, the server's counts for the tiles in screen order are
            // already in descending order.
            Assert.Equal(nums.OrderByDescending(x => x), nums);
            Assert.Empty(World.Errors);
        }

        [Fact]
        public void CardBookListsEveryCardGreysTheUnownedAndShowsAHeldCard()
        {
            OpenCardMenu();
            Open("CardBookButton", "CardBookWindow");
            var tiles = Host.Find("CardBookWindow/List").GetComponentsInChildren<CardBookUserCard>();
            Assert.Equal(23, tiles.Length);
            // Unowned cards are drawn with a grey image; 13 of the 23 are grey.
            var grey = tiles.Where(x => x.transform.Find("cardImage").GetComponent<UnityEngine.UI.Image>().color == Color.gray).ToList();
            Assert.Equal(13, grey.Count);
            // Every grey tile must belong to a card the server says the player has none of.
            Assert.All(grey, x => Assert.Equal(0, Num(account, x.CardModel.ModelData.CardId)));
            // A long press, not a tap, opens the book's detail panel; the path picks the item with
            // index 12.
            Assert.True(Host.LongPress("CardBookWindow/List/BookUserCard[12]"));
            Assert.Contains("Name \"嵐の王\"", Host.Show("CardBookWindow/CardDetail"));
            Tap("CardBookWindow/CardDetail/CloseButton");
            Assert.Null(Host.Find("CardBookWindow/CardDetail"));
            Tap("CardBookWindow/Header/WindowHeader/BackButton");
            Assert.True(Host.RunUntil(() => Main.overlapped("CardMenuWindow"), 5));
            Assert.Empty(World.Errors);
        }

        [Fact]
        public void CardBookTileGivenAnOwnedCardIsNoLongerGrey()
        {
            OpenCardMenu();
            Open("CardBookButton", "CardBookWindow");
            var tiles = Host.Find("CardBookWindow/List").GetComponentsInChildren<CardBookUserCard>();
            var image = tiles[10].transform.Find("cardImage").GetComponent<UnityEngine.UI.Image>();
            Assert.Equal(Color.gray, image.color);
            // Giving the greyed tile an owned card's model must turn its image white again, so a
            // reused tile does not keep the grey.
            tiles[10].SetCardData(tiles[0].CardModel);
            Host.RunFrames(2);
            Assert.Equal(Color.white, image.color);
        }

        [Fact]
        public void EvolutionSpendsSpareMaterialsAndGoldForTheEvolvedCard()
        {
            // card_002 is set to 5 copies and item_001 to 2, so the evolution into 紅蓮の竜 has its
            // materials.
            OpenCardMenu(a => { SetNum(a, "card_002", 5); a.Items["item_001"] = 2; });
            Open("AlchemyButton", "CardAlchemyWindow");
            var area = Host.Show("CardAlchemyWindow/AlchemyArea");
            Assert.Contains("EvolveCard \"紅蓮の竜\"", area);
            Assert.Contains("Gold \"1000\"", area);
            // Count1 shows spare copies against need: 5 owned, 3 held by a deck, so 2 spare for 2
            // needed. Count2 is the item: 2 owned, 1 needed. There is no third material.
            Assert.Contains("Count1 \"2/2\"", area);
            Assert.Contains("Count2 \"2/1\"", area);
            Assert.DoesNotContain("Material3", area);
            Tap("CardAlchemyWindow/AlchemyButton");
            Shows("カードを進化させますか？");
            Tap("TwoButtonDialog/PositiveButton");
            Shows("カードが進化しました。");
            // Gold went 1000 to 0, card_002 5 to 3, item_001 2 to 1, and the evolved card_003 now
            // has 4 copies.
            Assert.Equal(0, (int)account.User["gold"]);
            Assert.Equal(3, Num(account, "card_002"));
            Assert.Equal(4, Num(account, "card_003"));
            Assert.Equal(1, (int)account.Items["item_001"]);
            // The client's user model and the header's user data show the new gold too, not only
            // the server.
            Assert.Equal(0, OutGameDataContainer.Instance.UserModel.ModelData.Gold);
            Assert.Contains("Gold \"0\"", Host.Show("UserData"));
            Tap("SingleButtonDialog/PositiveButton");
            // After closing the result, the area counts again: 3 copies left, all in a deck, so 0
            // spare.
            Shows("Count1 \"0/2\"", "CardAlchemyWindow/AlchemyArea");
            Assert.Empty(World.Errors);
        }

        [Fact]
        public void EvolutionWhoseRequestFailsKeepsGoldAndMaterialsAndFreesTheScreen()
        {
            OpenCardMenu(a => { SetNum(a, "card_002", 5); a.Items["item_001"] = 2; });
            Open("AlchemyButton", "CardAlchemyWindow");
            Tap("CardAlchemyWindow/AlchemyButton");
            Shows("カードを進化させますか？");
            // Stopping the server makes the evolve request fail once confirmed.
            server.Stop();
            Tap("TwoButtonDialog/PositiveButton");
            Assert.True(Host.RunUntil(() => !Host.InputBlocked, 5));
            // Nothing is spent on failure: the client still holds 1000 gold and the material count
            // is unchanged.
            Assert.Equal(1000, OutGameDataContainer.Instance.UserModel.ModelData.Gold);
            Assert.Contains("Count1 \"2/2\"", Host.Show("CardAlchemyWindow/AlchemyArea"));
            Assert.DoesNotContain("カードが進化しました。", Host.Show());
        }

        [Fact]
        public void EvolutionIsRefusedWithoutGoldOrWithMaterialsInDecks()
        {
            // card_008 is given 6 copies, one more than card_002, and gold is set to 999.
            OpenCardMenu(a => { SetNum(a, "card_002", 5); SetNum(a, "card_008", 6); a.User["gold"] = 999; });
            Open("AlchemyButton", "CardAlchemyWindow");
            // the base cards come most owned first, and the first is chosen
            Assert.Contains("EvolveCard \"大地の巨人\"", Host.Show("CardAlchemyWindow/AlchemyArea"));
            // the deck holds all three copies of the second material
            Assert.Contains("Count2 \"0/2\"", Host.Show("CardAlchemyWindow/AlchemyArea"));
            // Every spare copy of the second material is in a deck, so the first refusal is for
            // materials.
            Tap("CardAlchemyWindow/AlchemyButton");
            Shows("素材が足りません。");
            Tap("SingleButtonDialog/PositiveButton");
            // Choosing the other base card makes the second material an item, so now only gold
            // falls short.
            Tap(Tile("CardAlchemyWindow/List", "フレイムナイト"));
            // the second material was a card and is an item now: its icon shows
            Assert.True(Active(Host.Find("CardAlchemyWindow/AlchemyArea/Material2").transform, "itemImageIcon"));
            Tap("CardAlchemyWindow/AlchemyButton");
            Shows("ゴールドが足りません。");
            Tap("SingleButtonDialog/PositiveButton");
            // the second material was an item and is a card again: its art shows again
            Tap(Tile("CardAlchemyWindow/List", "ロックドラゴン"));
            Assert.True(Active(Host.Find("CardAlchemyWindow/AlchemyArea/Material2").transform, "cardImage"));
            Assert.False(Active(Host.Find("CardAlchemyWindow/AlchemyArea/Material2").transform, "itemImageIcon"));
            // Neither refusal reached the server: gold stays 999 and card_008 keeps its 6 copies.
            Assert.Equal(999, (int)account.User["gold"]);
            Assert.Equal(6, Num(account, "card_008"));
        }

        [Fact]
        public void EvolutionWithoutABaseCardSaysSoAndCloses()
        {
            // With no copies of either base card there is nothing to evolve; the window says so
            // and closes back to the card menu.
            OpenCardMenu(a => { SetNum(a, "card_002", 0); SetNum(a, "card_008", 0); });
            Open("AlchemyButton", "CardAlchemyWindow");
            Shows("進化できるカードがありません。");
            Tap("SingleButtonDialog/PositiveButton");
            Assert.True(Host.RunUntil(() => Main.overlapped("CardMenuWindow"), 5));
        }

        [Fact]
        public void CraftMakesTheChosenCardForCraftPoints()
        {
            // The player starts with 150 craft points, stored on the server as "ether".
            OpenCardMenu(a => a.User["ether"] = 150);
            Open("CraftButton", "CardCraftWindow");
            // The craft list shows 22 cards, one fewer than the box and the book.
            Assert.Equal(22, Host.Find("CardCraftWindow/List").GetComponentsInChildren<CardCraftCard>().Length);
            Assert.Contains("Value \"150\"", Host.Show("CardCraftWindow/CraftPoint"));
            Tap("CardCraftWindow/CraftButton");
            // Crafting with no card chosen only asks for a choice.
            Shows("作成するカードを選んでください。");
            Tap("SingleButtonDialog/PositiveButton");
            Tap(Tile("CardCraftWindow/List", "紅蓮の竜"));
            Tap("CardCraftWindow/CraftButton");
            // 紅蓮の竜 costs more than the 150 held, so the craft is refused.
            Shows("Bメタルが足りません。");
            Tap("SingleButtonDialog/PositiveButton");

            var hawk = Tile("CardCraftWindow/List", "ウインドホーク");
            // An unowned card is greyed but can still be chosen for crafting.
            Assert.True(Active(hawk.transform, "GrayOut"));
            Tap(hawk);
            // The chosen tile shows its select frame and the cost panel shows 100 needed.
            Assert.Contains("Need \"100\"", Host.Show("CardCraftWindow/Select"));
            Assert.True(Active(hawk.transform, "Select"));
            Tap("CardCraftWindow/CraftButton");
            Tap("TwoButtonDialog/PositiveButton");
            Shows("カードを作成しました。");
            // 150 minus 100 leaves 50 on the server and on screen; card_011 now has one copy and
            // its tile is no longer grey.
            Assert.Equal(50, (int)account.User["ether"]);
            Assert.Equal(1, Num(account, "card_011"));
            Assert.False(Active(hawk.transform, "GrayOut"));
            Assert.Contains("Value \"50\"", Host.Show("CardCraftWindow/CraftPoint"));
            Assert.Empty(World.Errors);
        }

        [Fact]
        public void SaleMovesSpareCopiesToTheSellAreaAndSellsThemForGold()
        {
            // card_001 gets 5 copies, card_011 one and card_012 two.
            OpenCardMenu(a => { SetNum(a, "card_001", 5); SetNum(a, "card_011", 1); SetNum(a, "card_012", 2); });
            Open("SellButton", "CardSellWindow");
            var tiles = Host.Find("CardSellWindow/List").GetComponentsInChildren<CardSellUserAreaCard>();
            // The sale list has 11 tiles, and a tile's count starts at the copies owned.
            Assert.Equal(11, tiles.Length);
            var salamander = tiles.First(x => x.CardModel.ModelData.Name == "サラマンダー");
            Assert.Equal(5, salamander.CardCount);
            // Three taps but only two copies move: the deck holds the other three, so the sell
            // area gets 2 copies at 10 each, a subtotal of 20.
            for (int i = 0; i < 3; i++) Tap(salamander.gameObject);
            // the deck holds the other three copies
            Assert.Equal(3, salamander.CardCount);
            Assert.Contains("nameText \"サラマンダー\"", Host.Show("CardSellWindow/SellArea/Slot1"));
            Assert.Contains("countText \"2\"", Host.Show("CardSellWindow/SellArea/Slot1"));
            Assert.Contains("Value \"20\"", Host.Show("CardSellWindow/Subtotal"));
            // a single copy is kept
            var hawk = tiles.First(x => x.CardModel.ModelData.Name == "ウインドホーク");
            // The only copy of card_011 is kept, so the tap moves nothing and the subtotal stays
            // 20.
            Tap(hawk.gameObject);
            Assert.Equal(1, hawk.CardCount);
            Assert.Contains("Value \"20\"", Host.Show("CardSellWindow/Subtotal"));
            // Tapping a sell slot returns one copy: 3 in the list becomes 4, and the subtotal
            // drops to 10.
            Tap("CardSellWindow/SellArea/Slot1");
            Assert.Equal(4, salamander.CardCount);
            Assert.Contains("Value \"10\"", Host.Show("CardSellWindow/Subtotal"));

            // holding a tile shows the card and does not move it
            Assert.True(Host.LongPress(salamander.gameObject, 0.6f));
            Shows("Name \"サラマンダー\"", "CardDetailDialog");
            Tap("CardDetailDialog/PositiveButton");
            Assert.Equal(4, salamander.CardCount);

            Tap("CardSellWindow/SellButton");
            Shows("選んだカードを売却しますか？");
            Tap("TwoButtonDialog/PositiveButton");
            Shows("カードを売却しました。");
            // 1000 starting gold plus 10 for one copy gives 1010, and card_001 drops from 5 to 4.
            Assert.Equal(1010, (int)account.User["gold"]);
            Assert.Equal(4, Num(account, "card_001"));
            Tap("SingleButtonDialog/PositiveButton");
            // The sell area is empty after the sale, so a second press only asks for a choice.
            Tap("CardSellWindow/SellButton");
            Shows("売却するカードを選んでください。");
            Assert.Empty(World.Errors);
        }

        [Fact]
        public void ConversionTakesAtMostFiveCardsAndAddsTheirCraftPoints()
        {
            // card_001 to card_006 each get 5 copies.
            OpenCardMenu(a => { foreach (var i in Enumerable.Range(1, 6)) SetNum(a, "card_00" + i, 5); });
            Open("ToCraftPointButton", "CardToCraftPointWindow");
            Shows("\"Bメタル変換\"", "CardToCraftPointWindow/Header");
            var tiles = Host.Find("CardToCraftPointWindow/List").GetComponentsInChildren<CardSellUserAreaCard>();
            // One copy of each of the first five cards makes a subtotal of 350.
            foreach (var tile in tiles.Take(5)) Tap(tile.gameObject);
            Assert.Contains("Value \"350\"", Host.Show("CardToCraftPointWindow/Subtotal"));
            // A sixth card goes over the limit of five per conversion and is refused with a
            // message.
            Tap(tiles[5].gameObject);
            Shows("一度に変換できるのは5枚までです。");
            Tap("SingleButtonDialog/PositiveButton");
            Tap("CardToCraftPointWindow/ResetButton");
            Assert.Contains("Value \"0\"", Host.Show("CardToCraftPointWindow/Subtotal"));
            // After the reset, tiles 0 and 2 alone give 305, and after conversion ether is exactly
            // 305, so the new player started with no craft points.
            Tap(tiles[0].gameObject);
            Tap(tiles[2].gameObject);
            Assert.Contains("Value \"305\"", Host.Show("CardToCraftPointWindow/Subtotal"));
            Tap("CardToCraftPointWindow/SellButton");
            Shows("選んだカードをBメタルに変換しますか？");
            Tap("TwoButtonDialog/PositiveButton");
            Shows("Bメタルに変換しました。");
            Assert.Equal(305, (int)account.User["ether"]);
            // card_003 drops from 5 to 4, and the client's craft points match the server's.
            Assert.Equal(4, Num(account, "card_003"));
            Assert.Equal(305, OutGameDataContainer.Instance.UserModel.ModelData.CraftPoint);
            Assert.Empty(World.Errors);
        }

        [Fact]
        public void ConversionWhoseRequestFailsFreesTheScreen()
        {
            OpenCardMenu(a => SetNum(a, "card_001", 5));
            Open("ToCraftPointButton", "CardToCraftPointWindow");
            // The first conversion tile is put in the sell area so the convert button sends a
            // request.
            Tap(Host.Find("CardToCraftPointWindow/List").GetComponentInChildren<CardSellUserAreaCard>().gameObject);
            Tap("CardToCraftPointWindow/SellButton");
            Shows("選んだカードをBメタルに変換しますか？");
            server.Stop();
            Tap("TwoButtonDialog/PositiveButton");
            Assert.True(Host.RunUntil(() => !Host.InputBlocked, 5));
            // The request fails, input is freed, and no success dialog is shown.
            Assert.DoesNotContain("Bメタルに変換しました。", Host.Show());
        }

        /// <summary>
        /// Reads a string field of the deck with that id from the server; `First` throws when there
        /// is no such deck.
        /// </summary>
        static string Deck(GameServer.Account a, int id, string key) { return (string)a.Decks.First(d => (int)d["id"] == id)[key]; }

        /// <summary>Opens the deck list from the card menu and waits until it has slid to the current deck.</summary>
        static void OpenDecks()
        {
            Open("DeckButton", "CardDeckMenuWindow");
            // Three extra frames let the slide settle on the current deck before tests read the
            // deck info.
            Host.RunFrames(3);
        }

        [Fact]
        public void DeckListShowsEachDeckFromTheCurrentOneAndChoosesTheDeckForBattle()
        {
            // a new player has the first rank's three decks
            OpenCardMenu(a => ((JObject)a.Decks[1]).Merge(new JObject { ["deck_name"] = "速攻", ["cards"] = "card_010,card_010,card_004", ["leader_card_id"] = "card_004" }));
            OpenDecks();
            var info = Host.Show("CardDeckMenuWindow/DeckInfo");
            // The current first deck shows first; the cost and element texts are totals over its
            // 30 cards.
            Assert.Contains("deckTilte \"デッキ1\"", info);
            Assert.Contains("cost0Text \"3\"", info);
            Assert.Contains("cost2Text \"9\"", info);
            Assert.Contains("elementFireText \"9\"", info);
            Assert.Contains("elementLightText \"0\"", info);
            var cards = Host.Find("CardDeckMenuWindow/Slide").GetComponentsInChildren<DeckListCard>();
            Assert.Equal(30, cards.Length);
            // Exactly one card, the leader, has the Leader mark.
            Assert.Equal(new[] { "サラマンダー" }, cards.Where(x => Active(x, "Leader")).Select(x => x.CardModel.ModelData.Name));
            // One pager marker per deck; on the first page only the right arrow shows.
            Assert.Equal(3, Host.Find("CardDeckMenuWindow/Pager").GetComponentsInChildren<CardDeckMenuPagerMarker>().Length);
            Assert.True(Active(Host.Find("CardDeckMenuWindow/Arrow").transform, "rightArrow"));
            Assert.False(Active(Host.Find("CardDeckMenuWindow/Arrow").transform, "leftArrow"));

            // Dragging left by 300 moves to the second deck, which lists its 3 cards and now shows
            // the left arrow.
            Assert.True(Host.Drag("CardDeckMenuWindow/Slide", -300, 0));
            Shows("deckTilte \"速攻\"", "CardDeckMenuWindow/DeckInfo");
            Assert.Equal(3, Host.Find("CardDeckMenuWindow/Slide").GetComponentsInChildren<DeckListCard>().Length);
            Assert.True(Active(Host.Find("CardDeckMenuWindow/Arrow").transform, "leftArrow"));
            Tap("CardDeckMenuWindow/BattleSelectButton");
            Assert.True(Host.RunUntil(() => Main.overlapped("CardMenuWindow"), 5));
            // Choosing the deck for battle makes id 2 the current deck, so reopening the list
            // starts on it.
            Assert.Equal(2, OutGameDataContainer.Instance.CurrentDeckId);
            OpenDecks();
            Shows("deckTilte \"速攻\"", "CardDeckMenuWindow/DeckInfo");
            Assert.Empty(World.Errors);
        }

        [Fact]
        public void DeckRenameAsksAgainForAnEmptyOrRefusedName()
        {
            OpenCardMenu();
            OpenDecks();
            Tap("CardDeckMenuWindow/DeckInfo/NameEditButton");
            Assert.Contains("[デッキ1]", Host.Show("InputFieldDialog"));
            // An empty name is refused on the client with a message, and the name dialog stays for
            // another try.
            Host.Type("InputFieldDialog/InputField", "");
            Tap("InputFieldDialog/PositiveButton");
            Shows("デッキ名を入力してください。", "SingleButtonDialog");
            Tap("SingleButtonDialog/PositiveButton");
            // A name with markup tags is refused with the failure message.
            Host.Type("InputFieldDialog/InputField", "<b>強</b>");
            Tap("InputFieldDialog/PositiveButton");
            Shows("デッキ名を変更できませんでした。");
            Tap("SingleButtonDialog/PositiveButton");
            // Spaces, "#" and "+" are kept: the name shows as typed and is saved on the server and
            // in the client's deck list.
            Host.Type("InputFieldDialog/InputField", "火 #1+水");
            Tap("InputFieldDialog/PositiveButton");
            Shows("deckTilte \"火 #1+水\"", "CardDeckMenuWindow/DeckInfo");
            Assert.Equal("火 #1+水", Deck(account, 1, "deck_name"));
            Assert.Equal("火 #1+水", OutGameDataContainer.Instance.DeckList[0].ModelData.Name);
            Assert.Empty(World.Errors);
        }

        [Fact]
        public void DeckRenameWhoseRequestFailsSaysSoAndFreesTheScreen()
        {
            OpenCardMenu();
            OpenDecks();
            Tap("CardDeckMenuWindow/DeckInfo/NameEditButton");
            Host.Type("InputFieldDialog/InputField", "速攻");
            // With the server stopped the rename fails, and after the message the deck keeps its
            // old name.
            server.Stop();
            Tap("InputFieldDialog/PositiveButton");
            Shows("デッキ名を変更できませんでした。");
            Tap("SingleButtonDialog/PositiveButton");
            Assert.Contains("deckTilte \"デッキ1\"", Host.Show("CardDeckMenuWindow/DeckInfo"));
        }

        [Fact]
        public void DeckPageGivenASmallerDeckShowsOnlyItsCards()
        {
            OpenCardMenu();
            OpenDecks();
            var page = Host.Find("CardDeckMenuWindow/Slide").GetComponentInChildren<CardDeckMenuList>();
            // Giving a page only 3 cards must leave just 3 tiles active, so tiles from a longer
            // deck do not stay visible.
            page.SetCardList(OutGameDataContainer.Instance.DeckList[0].ToCardList().Take(3).ToList());
            Assert.Equal(3, page.GetComponentsInChildren<DeckListCard>().Count(x => x.gameObject.activeInHierarchy));
        }

        [Fact]
        public void AceChangeSelectsADeckCardAndSavesItOnEnter()
        {
            OpenCardMenu();
            OpenDecks();
            // The header's right button opens the ace change for the deck shown.
            Tap("CardDeckMenuWindow/Header/WindowHeader/RightButton");
            Assert.True(Host.RunUntil(() => Main.overlapped("CardDeckLeaderEditWindow"), 5));
            Host.RunFrames(2);
            Assert.Contains("DeckName \"デッキ1\"", Host.Show("CardDeckLeaderEditWindow"));
            Assert.Contains("nameText \"サラマンダー\"", Host.Show("CardDeckLeaderEditWindow/Detail"));
            var selected = Host.Find("CardDeckLeaderEditWindow/Cards").GetComponentsInChildren<LeaderEditCard>().Where(x => x.IsSelect).ToList();
            // The current ace is the one card selected when the window opens, and its detail is
            // shown.
            Assert.Equal("サラマンダー", selected.Single().CardModel.ModelData.Name);
            var dragon = Tile("CardDeckLeaderEditWindow/Cards", "紅蓮の竜");
            Tap(dragon);
            Assert.Contains("nameText \"紅蓮の竜\"", Host.Show("CardDeckLeaderEditWindow/Detail"));
            // Selecting another card clears the earlier selection and shows the new card's detail.
            Assert.False(selected[0].IsSelect);
            // the selection frame pulses: it fades and grows over a second
            var frame = dragon.transform.Find("Select");
            Host.RunFrames(30);
            // After 30 frames the frame's alpha is between 0.3 and 0.6 and its scale between 1.05
            // and 1.15.
            Assert.InRange(frame.GetComponent<UnityEngine.UI.Image>().color.a, 0.3f, 0.6f);
            Assert.InRange(frame.localScale.x, 1.05f, 1.15f);
            Tap("CardDeckLeaderEditWindow/EnterButton");
            Assert.True(Host.RunUntil(() => Main.overlapped("CardDeckMenuWindow"), 5));
            // Enter saves the pick on the server as card_003, and back in the list only that card
            // has the Leader mark.
            Assert.Equal("card_003", Deck(account, 1, "leader_card_id"));
            Host.RunFrames(2);
            var marked = Host.Find("CardDeckMenuWindow/Slide").GetComponentsInChildren<DeckListCard>().Where(x => Active(x, "Leader"));
            Assert.Equal(new[] { "紅蓮の竜" }, marked.Select(x => x.CardModel.ModelData.Name));
            Assert.Empty(World.Errors);
        }

        /// <summary>Opens the ace change for the deck shown and taps 紅蓮の竜.</summary>
        static void PickAce()
        {
            Tap("CardDeckMenuWindow/Header/WindowHeader/RightButton");
            Assert.True(Host.RunUntil(() => Main.overlapped("CardDeckLeaderEditWindow"), 5));
            Host.RunFrames(2);
            Tap(Tile("CardDeckLeaderEditWindow/Cards", "紅蓮の竜"));
        }

        [Fact]
        public void AceChangeWhoseRequestFailsKeepsTheAceAndFreesTheScreen()
        {
            OpenCardMenu();
            OpenDecks();
            PickAce();
            // The request fails: the window stays open, input is freed, and the client keeps
            // card_001 as ace.
            server.Stop();
            Tap("CardDeckLeaderEditWindow/EnterButton");
            Assert.True(Host.RunUntil(() => !Host.InputBlocked, 5));
            Assert.True(Main.overlapped("CardDeckLeaderEditWindow"));
            Assert.Equal("card_001", OutGameDataContainer.Instance.DeckList[0].ModelData.LeaderCardId);
        }

        [Fact]
        public void AceChangeOpenedForAnotherDeckForgetsTheEarlierPick()
        {
            OpenCardMenu();
            OpenDecks();
            PickAce();
            // Opening the window again for the second deck must drop the earlier pick, so Enter
            // keeps that deck's ace card_001.
            Host.Find("CardDeckLeaderEditWindow").GetComponent<CardDeckLeaderEditDataController>().Open(OutGameDataContainer.Instance.DeckList[1]);
            Host.RunFrames(2);
            Tap("CardDeckLeaderEditWindow/EnterButton");
            Assert.True(Host.RunUntil(() => Main.overlapped("CardDeckMenuWindow"), 5));
            Assert.Equal("card_001", Deck(account, 2, "leader_card_id"));
        }

        [Fact]
        public void DeckEditSwapsCardsWithinTheLimitsAndSavesTheDeck()
        {
            // Three copies of card_011 give the edit something to swap in.
            OpenCardMenu(a => SetNum(a, "card_011", 3));
            OpenDecks();
            Tap("CardDeckMenuWindow/EditButton");
            Assert.True(Host.RunUntil(() => Main.overlapped("CardDeckEditWindow"), 5));
            Host.RunFrames(3);
            Assert.Contains("DeckCount \"30/30\"", Host.Show("CardDeckEditWindow"));
            var salamander = Tile("CardDeckEditWindow/UserCards", "サラマンダー").GetComponent<DeckUserCard>();
            // Every owned copy of card_001 is in the deck, so its tile in the owned list is
            // greyed.
            Assert.True(Active(salamander, "GrayOut"));
            Assert.Contains("valueText", Host.Show("CardDeckEditWindow/UserCards/DeckUserCard"));
            // Three taps in the deck area take three copies out: 30/30 becomes 27/30 and card_001
            // is no longer grey.
            for (int i = 0; i < 3; i++) Tap(Tile("CardDeckEditWindow/DeckArea/Scroll/Content", "サラマンダー"));
            Assert.Contains("DeckCount \"27/30\"", Host.Show("CardDeckEditWindow"));
            Assert.False(Active(salamander, "GrayOut"));
            var hawk = Tile("CardDeckEditWindow/UserCards", "ウインドホーク");
            // Four taps but only three copies are owned, so the deck fills back to 30/30 and the
            // tile greys.
            for (int i = 0; i < 4; i++) Tap(hawk);
            Assert.Contains("DeckCount \"30/30\"", Host.Show("CardDeckEditWindow"));
            Assert.True(Active(hawk.transform, "GrayOut"));

            Tap("CardDeckEditWindow/Header/WindowHeader/BackButton");
            Shows("デッキの変更を破棄しますか？");
            // Declining the discard question keeps the edit window and its changes.
            Tap("TwoButtonDialog/NegativeButton");
            Host.RunFrames(2);
            Assert.True(Main.overlapped("CardDeckEditWindow"));
            Tap("CardDeckEditWindow/EnterButton");
            Assert.True(Host.RunUntil(() => Main.overlapped("CardDeckMenuWindow"), 5));
            var saved = Deck(account, 1, "cards").Split(',');
            Assert.Equal(3, saved.Count(x => x == "card_011"));
            // The saved deck has three card_011 and no card_001.
            Assert.DoesNotContain("card_001", saved);
            // the ace left the deck: the first card takes its place
            Assert.Equal("card_002", Deck(account, 1, "leader_card_id"));
            Assert.Equal("card_002", OutGameDataContainer.Instance.DeckList[0].ModelData.LeaderCardId);
            Assert.Empty(World.Errors);
        }

        [Fact]
        public void DeckEditKeepsAnUnfilledDeckAndDiscardsOnlyWhenConfirmed()
        {
            OpenCardMenu();
            OpenDecks();
            Tap("CardDeckMenuWindow/EditButton");
            Assert.True(Host.RunUntil(() => Main.overlapped("CardDeckEditWindow"), 5));
            Host.RunFrames(3);
            // Reset empties the deck, so count and cost totals go to 0.
            Tap("CardDeckEditWindow/ResetButton");
            Assert.Contains("DeckCount \"0/30\"", Host.Show("CardDeckEditWindow"));
            Assert.Contains("cost1Text \"0\"", Host.Show("CardDeckEditWindow/DeckInfo"));
            for (int i = 0; i < 3; i++) Tap(Tile("CardDeckEditWindow/UserCards", "サラマンダー"));
            for (int i = 0; i < 2; i++) Tap(Tile("CardDeckEditWindow/UserCards", "フレイムナイト"));
            Assert.Contains("DeckCount \"5/30\"", Host.Show("CardDeckEditWindow"));
            // the whole deck fits: scrolling to its last card keeps the row at its start
            var deck = Host.Find("CardDeckEditWindow").GetComponent<CardDeckEditDataController>().DeckCardList;
            // Five cards fit in the row, so scrolling to the last one leaves the row's target at x
            // 0.
            Host.Find("CardDeckEditWindow/DeckArea").GetComponent<DeckAreaCardListController>().MoveScroll(deck[4]);
            Assert.Equal(0f, Host.Find("CardDeckEditWindow/DeckArea/Scroll").GetComponent<FixedScrollRect>().TargetPosition.x);
            Tap("CardDeckEditWindow/EnterButton");
            // Enter with only 5 of 30 cards does not save, and the window stays.
            Assert.True(Main.overlapped("CardDeckEditWindow"));
            Tap("CardDeckEditWindow/Header/WindowHeader/BackButton");
            Tap("TwoButtonDialog/PositiveButton");
            Assert.True(Host.RunUntil(() => Main.overlapped("CardDeckMenuWindow"), 5));
            // After a confirmed discard the server and the client both keep the original 30-card
            // deck.
            Assert.Equal(30, Deck(account, 1, "cards").Split(',').Length);
            Assert.Equal(30, OutGameDataContainer.Instance.DeckList[0].ToCardList().Count);
        }
    }
}
