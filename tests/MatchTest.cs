/*
 * Tests the match screens and battles. Each test logs in with a rank-match record set on the
 * server account and opens screens from the match tab. Local Photon peers play the other side.
 * Matching runs on event code 1 (GuestReady, then ChangeButtle with a battle key and a player
 * number). Both sides then meet in a room named by the key, where code 2 carries BattleData,
 * engine Commands and Giveup. StartRankBattle runs those steps in order, and the battle tests then
 * drive UIController and read the battle data tree.
 */
using System.Linq;
using Assets.Revolve.Scripts.Battle.View;
using Core.Command.Communication;
using LANLEDOR.TransitionSystem;
using Newtonsoft.Json.Linq;
using Revolve.DataContainer;
using StandIn;
using UnityEngine.UI;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class MatchTest : OutGameTest
    {
        /// <summary>
        /// The server-side record of the logged-in player, set by Enter and read to check rewards,
        /// partners and counts.
        /// </summary>
        GameServer.Account account;

        /// <summary>Logs in with that many rank match points (gained as many) in the current rank match.</summary>
        void Enter(int point, System.Action<GameServer.Account> prepare = null)
        {
            // Both point and gain_point get the given value. prepare runs inside the login
            // callback, so its changes are made before the client logs in.
            account = LogIn("ミナト", a =>
            {
                a.RankMatches.Add(new JObject { ["rank_match_id"] = "rank_002", ["point"] = point, ["gain_point"] = point, ["receive_reward_ids"] = new JArray() });
                prepare?.Invoke(a);
            });
        }

        /// <summary>Opens a match screen from the match tab.</summary>
        static void Menu(string button, string window)
        {
            // Taps the match tab only when the match top window is absent, so the function works
            // both from Mypage and after a back button.
            if (Host.Find("MultiTopWindow") == null) Tab("MultiIcon", "MultiTopWindow");
            WaitOpen("MultiTopWindow");
            Tap("MultiTopWindow/" + button);
            WaitOpen(window);
        }

        /// <summary>Another player's Photon client, on this machine.</summary>
        static PhotonServer.Peer Opponent() { return new PhotonServer.Peer("99"); }

        /// <summary>
        /// Code 1 is the matching channel, and the first string names the command.
        /// </summary>
        static void Send(PhotonServer.Peer peer, params string[] command) { peer.RaiseEvent(1, command); }

        /// <summary>
        /// True once any event the peer received has the command as its first string; every
        /// received value is cast to a string array.
        /// </summary>
        static bool Got(PhotonServer.Peer peer, string command) { return peer.Received.Any(e => ((string[])e.Value)[0] == command); }

        static void WaitBattle()
        {
            // The full display is passed as the failure message, and the ranking window must be
            // gone once the battle scene is active.
            Assert.True(Host.RunUntil(() => World.ActiveScene == "Battle", 20), Host.Show());
            Assert.Null(Host.Find("MatchRankingWindow"));
        }

        // event and scenario quests: nothing in the program opens the quest window with these arguments yet
        [Fact]
        public void TheQuestWindowShowsTheQuestItsArgumentsName()
        {
            Enter(0);
            foreach (var (type, id, shown) in new[] { ("event", "event_q_002", "収穫祭の王"), ("scenario", "scenario_002", "約束") })
            {
                // The arguments are set before Open, which the window reads; back must then return
                // to Mypage's top window.
                TransitionSystem.SetArgument("quest_type", type);
                TransitionSystem.SetArgument("quest_id", id);
                Open("MatchQuestWindow");
                Assert.Contains(shown, Host.Show("MatchQuestWindow"));
                Assert.Contains("初回クリア報酬", Host.Show("MatchQuestWindow/Reward"));
                Tap("MatchQuestWindow/Header/WindowHeader/BackButton");
                WaitOpen("MypageTopWindow");
            }
        }

        [Fact]
        public void TheRankMatchScreenShowsTheRankThePointsToTheNextAndTheRecord()
        {
            // Adds partner_002 to the account so the partner dialog has a second entry to choose.
            Enter(160, a => a.Partners.Add(new JObject { ["partner_id"] = "partner_002", ["costume_id"] = "001", ["medal"] = 0 }));
            Menu("RankMatchButton", "MatchRankingWindow");
            var shown = Host.Show("MatchRankingWindow");
            Assert.Contains("Name \"ブロンズ\"", shown);
            // At 160 points the rank reads ブロンズ with 140 points to the next threshold, and the
            // bar's fill is compared to 0.3 to three decimal places.
            Assert.Contains("NextRp \"140\"", shown);
            Assert.Equal(0.3f, Host.Find("MatchRankingWindow/Rank/Bar/fillImage").GetComponent<Image>().fillAmount, 3);
            Assert.Contains("Win \"0勝\"", shown);
            Assert.Contains("\"RP報酬\"", Host.Show("MatchRankingWindow/Header"));
            Assert.Contains("Partner \"ミナト\"", shown);

            // the partner change shows at once on the profile
            Tap("MatchRankingWindow/PartnerButton");
            Wait("相方を選んでください");
            // Invokes the onClick of the list's second child directly; the following Wait confirms
            // it picked the added partner.
            Host.Find("PartnerChangeDialog/List").transform.GetChild(1).GetComponent<Button>().onClick.Invoke();
            Wait("Partner \"ヒカリ\"");
            Assert.Equal("partner_002", (string)account.User["partner_id"]);

            // one rank below the top still counts the points left; the top shows MAX
            foreach (var (point, next) in new[] { (1200, "NextRp \"300\""), (1600, "NextRp \"MAX\"") })
            {
                // The point is changed on the server record and Login is entered again so the
                // client reloads it; the fade must end before the tab is tapped.
                account.RankMatches[0]["point"] = point;
                ChangeToLogin();
                WaitOpen("MypageTopWindow");
                Assert.True(Host.RunUntil(() => !Revolve.Utility.FadeSceneTransition.Instance.IsFading.Value, 10));
                Menu("RankMatchButton", "MatchRankingWindow");
                Assert.Contains(next, Host.Show("MatchRankingWindow"));
            }
        }

        static ExitGames.Client.Photon.Hashtable Rank(string group)
        {
            // Room properties used for matching: only a room with the same rank_match_id and
            // rank_group is joined, and a player at point 0 matches group 1.
            return new ExitGames.Client.Photon.Hashtable { { "rank_match_id", "rank_002" }, { "rank_group", group } };
        }

        [Fact]
        public void ARankMatchJoinsAWaitingPlayerOfTheSameGroupAndGoesToBattleAsTheGuest()
        {
            Enter(0);
            var opponent = Opponent();
            // The opponent waits in a group-1 room before the search starts, so the client joins
            // that room instead of creating one.
            opponent.CreateRoom(null, new RoomOptions { MaxPlayers = 2, CustomRoomProperties = Rank("1") });
            Menu("RankMatchButton", "MatchRankingWindow");
            Tap("MatchRankingWindow/MatchButton");
            Wait("対戦相手を探しています…");
            Assert.Contains("\"キャンセル\"", Host.Show("SearchDialog"));
            // Joining as guest sends GuestReady; while the host's ChangeButtle is awaited, the
            // cancel button is not interactable.
            Assert.True(Host.RunUntil(() => Got(opponent, "GuestReady"), 5));
            Assert.False(Host.Find("SearchDialog/PositiveButton").GetComponent<Button>().interactable);

            // The host names battle key key-1 and gives the client player number 2, so the client
            // controls PlayerTwo.
            Send(opponent, "ChangeButtle", "key-1", "2");
            WaitBattle();
            var battle = BattleDataContainer.Instance;
            Assert.Equal(BattleDataContainer.BattleModeEnum.RankMatch, battle.BattleMode);
            Assert.Equal(GameEngine.ControllerType.PlayerTwo, battle.Controller);
            Assert.Equal("rank_002", OutGameDataContainer.Instance.LastBattleRankMatchId);
            // After a rank battle, the next scene to load is Mypage.
            Assert.Equal(Revolve.Utility.SceneNameEnum.Mypage, OutGameDataContainer.Instance.GetNextSceneNameEnum());
        }

        [Fact]
        public void WithNoRoomToJoinTheRankMatchOpensOneAndTheFirstToComeIsTheGuest()
        {
            Enter(0);
            Menu("RankMatchButton", "MatchRankingWindow");
            Tap("MatchRankingWindow/MatchButton");
            // With no room to join, the client creates the single room and becomes its host.
            Assert.True(Host.RunUntil(() => PhotonServer.Rooms.Count == 1, 5));
            var opponent = Opponent();
            // A room with a different rank_group does not match; only group 1 does.
            Assert.False(opponent.JoinRandomRoom(Rank("2"), 2));
            Assert.True(opponent.JoinRandomRoom(Rank("1"), 2));
            Send(opponent, "GuestReady");
            Assert.True(Host.RunUntil(() => Got(opponent, "ChangeButtle"), 5));
            // The host's ChangeButtle carries the player number it gives the opponent, and the
            // client takes the other one: if the opponent gets 2, the client is 1, so 3 minus it
            // gives the client's number.
            var command = (string[])opponent.Received.Last().Value;
            WaitBattle();
            Assert.Equal(3 - int.Parse(command[2]), BattleDataContainer.Instance.Controller == GameEngine.ControllerType.PlayerOne ? 1 : 2);
        }

        [Fact]
        public void ASearchEndsWithAMessageWhenNobodyComesOrWhenCancelled()
        {
            Enter(0);
            Menu("RankMatchButton", "MatchRankingWindow");
            Tap("MatchRankingWindow/MatchButton");
            Wait("対戦相手を探しています…");
            // After 15 seconds with nobody joining, the search ends, removes its room and
            // disconnects from Photon.
            Host.RunSeconds(15);
            Wait("対戦相手が見つかりませんでした。");
            Assert.Empty(PhotonServer.Rooms);
            Assert.False(PhotonNetwork.connected);
            Tap("SingleButtonDialog/PositiveButton");

            Tap("MatchRankingWindow/MatchButton");
            Wait("対戦相手を探しています…");
            // Cancelling the search unblocks input, leaves no room behind and leaves no dialog
            // open.
            Tap("SearchDialog/PositiveButton");
            Assert.True(Host.RunUntil(() => !Host.InputBlocked, 5));
            Assert.Empty(PhotonServer.Rooms);
            Assert.Null(TransitionSystem.GetDialogObject());
        }

        [Fact]
        public void ADeckWithACardUnderMaintenanceCannotBeTakenToAMatch()
        {
            // Puts card_023 in front of the first deck's comma-separated card list, so the deck
            // check fails before any Photon connection.
            Enter(0, a => a.Decks[0]["cards"] = "card_023," + a.Decks[0]["cards"]);
            Menu("RankMatchButton", "MatchRankingWindow");
            Tap("MatchRankingWindow/MatchButton");
            Wait("整備中のカードがデッキに入っているため対戦できません。");
            Host.RunFrames(2);
            Assert.False(PhotonNetwork.connected);
        }

        [Fact]
        public void PointRewardsAreClaimedOnceReachedAndThePreviousPeriodCanBeShown()
        {
            // At 350 points the next reward is 250 away; the list has three rows, and the third,
            // not yet reached, has no visible receive button.
            Enter(350);
            Menu("RewardButton", "MatchRankingRewardWindow");
            var shown = Host.Show("MatchRankingRewardWindow");
            Assert.Contains("NowRp \"350 ポイント\"", shown);
            Assert.Contains("NextRp \"あと 250 ポイント\"", shown);
            Assert.Contains("受取期間中", shown);
            var rows = Host.Find("MatchRankingRewardWindow/List/Items").transform;
            Assert.Equal(3, rows.childCount);
            Assert.False(rows.GetChild(2).Find("RecieveButton").gameObject.activeSelf);

            // Claims the first reached reward, which brings gold to 2000 on both the server record
            // and the client model.
            Tap("MatchRankingRewardWindow/List/Items/MatchRankingRewardItem(Clone)/RecieveButton");
            Wait("報酬を受け取りました。");
            Assert.Equal(2000, (int)account.User["gold"]);
            Assert.Equal(2000, OutGameDataContainer.Instance.UserModel.ModelData.Gold);
            Tap("ReceivedItemDialog/PositiveButton");
            Host.RunFrames(2);
            Assert.Contains("ゴールド1000×1000", Host.Show("MatchRankingRewardWindow/List/Items").Split('\n').Last(l => l.Contains("Item")));
            // The claimed reward is listed last, as the third row, and drawn at half alpha; its id
            // is stored once on the server.
            Assert.Equal(0.5f, rows.GetChild(2).GetComponent<CanvasGroup>().alpha);
            Assert.Equal(new[] { "rp_001" }, account.RankMatches[0]["receive_reward_ids"].Select(x => (string)x));

            // the previous period: its own rewards, ended; back returns to the current one
            Tap("MatchRankingRewardWindow/Header/WindowHeader/RightButton");
            // The previous period is shown as ended, with its own reward list, and back returns to
            // the current period.
            Assert.True(Host.RunUntil(() => Host.Show("MatchRankingRewardWindow").Contains("期間終了"), 5));
            Assert.Contains("ゴールド500", Host.Show("MatchRankingRewardWindow"));
            Assert.Null(Host.Find("MatchRankingRewardDataContainer"));
            Tap("MatchRankingRewardWindow/Header/WindowHeader/BackButton");
            Assert.True(Host.RunUntil(() => Host.Show("MatchRankingRewardWindow").Contains("受取期間中"), 5));
        }

        /// <summary>The opponent's command in the battle room.</summary>
        static void Battle(PhotonServer.Peer peer, params string[] command) { peer.RaiseEvent(2, command); }

        static string Engine(string name, string key, string value)
        {
            // Builds one engine command as JSON with a name and a single key/value pair, which the
            // opponent sends inside a Command event.
            var jco = new JSONCommunicateObject();
            jco.SetName(name);
            jco.SetValue(key, value);
            return jco.ConvertToJson();
        }

        /// <summary>The battle's data tree (a new one for each battle).</summary>
        static Core.Data.Manager Data { get { return Core.Utility.Singleton<Core.Data.Manager>.Instance; } }

        static void WaitMyTurn()
        {
            // My turn means the battle UI exists, waits for a turn action and does not block
            // input.
            Assert.True(Host.RunUntil(() => UIController.Instance != null && UIController.Instance.IsTurnWait && !Host.InputBlocked, 20), Host.Show());
        }

        /// <summary>Gives up from the battle menu and waits for my page.</summary>
        static void GiveUp()
        {
            Tap("Canvas/MenuButton");
            Tap("Canvas/Menu/GiveupButton");
            BattlePopWindow popup = null;
            // The popup is captured inside the condition so its OK button can be invoked once it
            // appears.
            Assert.True(Host.RunUntil(() => (popup = Object.FindObjectOfType<BattlePopWindow>()) != null && !Host.InputBlocked, 5));
            popup.okButton.onClick.Invoke();
            Assert.True(Host.RunUntil(() => World.ActiveScene == "Mypage", 20), string.Join("\n", World.Errors));
        }

        /// <summary>
        /// The opponent's five-card deck; BattleData names card_005 separately as the leader card.
        /// </summary>
        static readonly string[] OpponentDeck = { "card_005", "card_004", "card_003", "card_002", "card_001" };

        /// <summary>A rank battle as that player number against the opponent, who joins the battle key's room and sends its data.</summary>
        PhotonServer.Peer StartRankBattle(string player)
        {
            // The opponent hosts a group-1 room, waits for GuestReady, and names the battle key
            // and the client's player number. It then leaves and goes to the key's room.
            Enter(0);
            var opponent = Opponent();
            opponent.CreateRoom(null, new RoomOptions { MaxPlayers = 2, CustomRoomProperties = Rank("1") });
            Menu("RankMatchButton", "MatchRankingWindow");
            Tap("MatchRankingWindow/MatchButton");
            Assert.True(Host.RunUntil(() => Got(opponent, "GuestReady"), 5));
            Send(opponent, "ChangeButtle", "key-1", player);
            WaitBattle();
            opponent.Leave();
            // A non-null result from JoinRoom means the join failed, in which case the opponent
            // creates the hidden key room itself.
            if (opponent.JoinRoom("key-1") != null) opponent.CreateRoom("key-1", new RoomOptions { MaxPlayers = 2, IsVisible = false });
            // BattleData goes out only once both players are in the key room.
            Assert.True(Host.RunUntil(() => opponent.Room.PlayerCount == 2, 10));
            SendBattleData(opponent);
            return opponent;
        }

        static void SendBattleData(PhotonServer.Peer opponent)
        {
            // Sends the opponent's name, partner, costume, leader and deck on code 2.
            Battle(opponent, "BattleData", Newtonsoft.Json.JsonConvert.SerializeObject(new { UserName = "ヒカリ", PartnerId = "partner_002", CostumeId = "001", LeaderCardId = "card_005", Deck = OpponentDeck }));
        }

        [Fact]
        public void ARankBattleTakesTheOpponentsDeckFromTheRoomPassesTurnsBothWaysAndTheOpponentsGiveUpCountsInTheRecord()
        {
            var opponent = StartRankBattle("1");
            WaitMyTurn();
            // The enemy deck matches what was sent, and PlayerTwo's library holds all five cards.
            Assert.Equal(OpponentDeck, BattleDataContainer.Instance.EnemyDeckCardList.Select(x => x.ModelData.CardId));
            Assert.Equal("ヒカリ", Data.GetValue("PlayerTwo/UserName").ValueToString());
            Assert.Equal(5, Data.GetObject("PlayerTwo/Library").ObjectCount);
            Assert.Contains(opponent.Received, e => e.Key == 2 && ((string[])e.Value)[0] == "BattleData");

            // my card and my turn end go to the room; the opponent's come from it
            UIController.Instance.PlayCard("PlayerOne/Hand/" + Data.GetObject("PlayerOne/Hand").GetObjectKeys().Single());
            // Playing the single hand card sends it to the room as a Command, and ending the turn
            // sends a second one.
            WaitMyTurn();
            Tap("Canvas/TurnEndButton");
            Assert.True(Host.RunUntil(() => Data.GetObject("PlayerTwo/Hand").ObjectCount == 1, 10), Host.Show());
            var sent = opponent.Received.Where(e => e.Key == 2 && ((string[])e.Value)[0] == "Command").Select(e => ((string[])e.Value)[1]).ToList();
            // Exactly two Commands reached the room, the card play first and TurnEnd second.
            Assert.Equal(2, sent.Count);
            Assert.Contains("TurnEnd", sent[1]);
            // The opponent's hand key is read from the client's own tree, so the opponent's
            // command names an object that exists there.
            var key = "PlayerTwo/Hand/" + Data.GetObject("PlayerTwo/Hand").GetObjectKeys().Single();
            var card = Data.GetObject(key);
            Battle(opponent, "Command", Engine("PlayCard", "Key", key));
            Battle(opponent, "Command", Engine("TurnEnd", "Player", "PlayerTwo"));
            WaitMyTurn();
            // Turn 3 follows my turn 1 and the opponent's turn 2.
            Assert.Equal(3, Data.GetValue("Game/TurnCount").ValueToInteger());
            // The opponent's played card is the same object, now moved to Anima/1.
            Assert.Same(card, Data.GetObject("PlayerTwo/Anima/1"));

            // my attack goes to the room too
            UIController.Instance.Attack("PlayerOne/Anima/1", null);
            WaitMyTurn();
            Assert.Contains(opponent.Received, e => e.Key == 2 && ((string[])e.Value)[0] == "Command" && ((string[])e.Value)[1].Contains("Attack"));
            // PlayerTwo's life below its maximum shows that the attack resolved on the client.
            Assert.True(Data.GetValue("PlayerTwo/Life").ValueToInteger() < Data.GetValue("PlayerTwo/MaxLife").ValueToInteger());

            // the opponent's give-up wins; the result window, then the rank screen shows the record and the points
            Battle(opponent, "Giveup", "PlayerTwo");
            Assert.True(Host.RunUntil(() => World.ActiveScene == "Mypage", 20), string.Join("\n", World.Errors));
            WaitOpen("ResultWindow");
            var result = ResultDataContainer.Instance;
            Assert.Equal(GameEngine.GameResultEnum.Win, result.BattleResult);
            Assert.Equal(GameEngine.ButtleEndTypeEnum.Giveup, result.BattlEndType);
            Assert.Equal("ヒカリ", result.EnemyData.UserName);
            // Taps through the result window, running 60 frames after each tap, until it closes.
            while (Host.Find("ResultWindow") != null) { Tap("TapArea"); Host.RunFrames(60); }
            WaitOpen("MultiTopWindow");
            Menu("RankMatchButton", "MatchRankingWindow");
            var shown = Host.Show("MatchRankingWindow");
            // The opponent's give-up is recorded as one win and one consecutive win, and the rank
            // screen shows 200 points to the next rank.
            Assert.Contains("Win \"1勝\"", shown);
            Assert.Contains("Consecutive \"1勝\"", shown);
            Assert.Contains("NextRp \"200\"", shown);
        }

        [Fact]
        public void AsPlayerTwoTheOpponentsSideIsPlayerOneMovesFirstAndAGiveUpInItsTurnSendsTheLoss()
        {
            var opponent = StartRankBattle("2");
            // As player two, the opponent's data lands under PlayerOne, which moves first by
            // drawing one card.
            Assert.True(Host.RunUntil(() => Data.GetValue("PlayerOne/UserName")?.ValueToString() == "ヒカリ" && Data.GetObject("PlayerOne/Hand").ObjectCount == 1, 20), Host.Show());
            Assert.Equal("card_005", Data.GetValue("PlayerOne/LeaderCard").ValueToString());
            // That draw leaves four of the five deck cards in the library.
            Assert.Equal(OpponentDeck.Length, Data.GetObject("PlayerOne/Library").ObjectCount + 1);
            Assert.Equal(GameEngine.ControllerType.PlayerTwo, GameEngine.Instance.GetControllerType("Mine"));
            // a give-up in the opponent's turn tells the room, loses and is counted
            Assert.True(Host.RunUntil(() => GameEngine.Instance.GetBattleEngineLog().Contains("\\\"Turn\\\"") && !Host.InputBlocked, 20), Host.Show());
            GiveUp();
            WaitOpen("ResultWindow");
            // Giving up sends Giveup for PlayerTwo, the battle is lost, and the server counts one
            // rank play.
            Assert.Contains(opponent.Received, e => e.Key == 2 && ((string[])e.Value).SequenceEqual(new[] { "Giveup", "PlayerTwo" }));
            Assert.Equal(GameEngine.GameResultEnum.Lose, ResultDataContainer.Instance.BattleResult);
            Assert.Equal(1, account.Action("rank_play_count"));
        }

        [Fact]
        public void ARoomHostWaitsWithTheServersRoomIdStartsWhenTheGuestComesAndALossGoesBackToTheMatchTop()
        {
            Enter(0);
            Menu("RoomHostButton", "MatchRoomHostWindow");
            // The room id is read from the window; the client then creates a Photon room with that
            // five-character name.
            var roomId = Host.Find("MatchRoomHostWindow/RoomId/Value").GetComponent<Text>().text;
            Assert.Equal(5, roomId.Length);
            Assert.True(Host.RunUntil(() => PhotonServer.Rooms.Any(r => r.Name == roomId), 5));
            var guest = Opponent();
            // Null from JoinRoom means the guest got in.
            Assert.Null(guest.JoinRoom(roomId));
            Send(guest, "GuestReady");
            Assert.True(Host.RunUntil(() => Got(guest, "ChangeButtle"), 5));
            // Element 1 of the host's ChangeButtle is the battle key, which names the room both
            // sides move to.
            var key = ((string[])guest.Received.Last().Value)[1];
            WaitBattle();
            Assert.Equal(BattleDataContainer.BattleModeEnum.Room, BattleDataContainer.Instance.BattleMode);
            Assert.Equal(roomId, OutGameDataContainer.Instance.LastRoomData.RoomId);
            // The client moves into the key's room before the guest leaves the waiting room and
            // follows.
            Assert.True(Host.RunUntil(() => PhotonNetwork.room?.Name == key, 10));
            guest.Leave();
            Assert.Null(guest.JoinRoom(key));
            SendBattleData(guest);
            Assert.True(Host.RunUntil(() => GameEngine.Instance.GetBattleEngineLog().Contains("\\\"Turn\\\"") && !Host.InputBlocked, 20), Host.Show());
            GiveUp();
            WaitOpen("MultiTopWindow");
            // A loss as room host goes back to the match top with no rematch window and outside
            // any room.
            Assert.Null(Host.Find("MatchRoomRematchWindow"));
            Assert.False(PhotonNetwork.inRoom);
        }

        [Fact]
        public void ARoomTheServerCannotMakeIsReportedAndTheMatchTopComesBack()
        {
            Enter(0);
            Tab("MultiIcon", "MultiTopWindow");
            // With the account's session id cleared, the room request fails; the client reports it
            // with the not-found message and shows the match top again.
            account.SessionId = null;
            Tap("MultiTopWindow/RoomHostButton");
            Wait("対戦相手が見つかりませんでした。");
            Tap("SingleButtonDialog/PositiveButton");
            WaitOpen("MultiTopWindow");
            Assert.False(PhotonNetwork.inRoom);
        }

        [Fact]
        public void ARoomGuestEntersAFiveCharacterIdMeetsTheHostInTheBattleKeysRoomAndAfterAWinReturnsToTheRoom()
        {
            Enter(0);
            Menu("RoomGuestButton", "MatchRoomGuestWindow");
            Assert.Contains("ルームIDを入力してください。", Host.Show("MatchRoomGuestWindow"));
            // Fewer than five characters keeps the match button disabled.
            Host.Type("MatchRoomGuestWindow/Input", "123");
            Assert.False(Host.Find("MatchRoomGuestWindow/MatchButton").GetComponent<Button>().interactable);
            Host.Type("MatchRoomGuestWindow/Input", "54321");
            Tap("MatchRoomGuestWindow/MatchButton");
            // No room named 54321 exists yet, so the search ends with the not-found message.
            Wait("対戦相手が見つかりませんでした。");
            Tap("SingleButtonDialog/PositiveButton");

            // a full room: the search goes on until cancelled
            var host = Opponent();
            host.CreateRoom("54321", new RoomOptions { MaxPlayers = 2, IsVisible = false });
            var other = Opponent();
            // The two peers fill the room's limit of 2, so the client cannot join and keeps
            // searching.
            Assert.Null(other.JoinRoom("54321"));
            Tap("MatchRoomGuestWindow/MatchButton");
            Host.RunSeconds(1);
            Assert.Contains("対戦相手を探しています…", Host.Show("SearchDialog"));
            Tap("SearchDialog/PositiveButton");
            // After the cancel, one peer leaves, so the next attempt can join.
            other.Leave();
            Assert.True(Host.RunUntil(() => !Host.InputBlocked, 5));
            Tap("MatchRoomGuestWindow/MatchButton");
            Assert.True(Host.RunUntil(() => Got(host, "GuestReady"), 5));
            // Here the host gives the guest player number 1, so the client controls PlayerOne.
            Send(host, "ChangeButtle", "key-7", "1");
            WaitBattle();
            Assert.Equal(GameEngine.ControllerType.PlayerOne, BattleDataContainer.Instance.Controller);
            Assert.Equal(MatchRoom.MatchRoomMode.eGuest, OutGameDataContainer.Instance.LastRoomData.MatchMode);

            host.Leave();
            // The client moves into key-7 before the host follows and sends its data.
            Assert.True(Host.RunUntil(() => PhotonNetwork.room?.Name == "key-7", 10));
            Assert.Null(host.JoinRoom("key-7"));
            SendBattleData(host);
            WaitMyTurn();

            // after the host gives up, the rematch window takes the two players back to the battle key's room
            Battle(host, "Giveup", "PlayerTwo");
            WaitOpen("MatchRoomRematchWindow");
            // After the win the rematch window opens, CreateOnRoomActionAsObservable is null, and
            // both players are back in key-7 until back is tapped.
            Assert.Null(OutGameDataContainer.Instance.CreateOnRoomActionAsObservable);
            Assert.True(Host.RunUntil(() => PhotonNetwork.room?.Name == "key-7" && PhotonNetwork.room.PlayerCount == 2, 10));
            Tap("MatchRoomRematchWindow/BackButton");
            WaitOpen("MultiTopWindow");
            Assert.False(PhotonNetwork.inRoom);
        }
    }
}
