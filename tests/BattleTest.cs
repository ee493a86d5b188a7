/*
 * Drives whole battles in the game's battle scene through the host, using UI taps, the engine's
 * data tree under Singleton<Manager> and the result container. Most tests start from StartQuest,
 * which logs an account in with a generated deck, rewrites every difficulty's limit turn in the
 * master database, and opens a quest from My Page until the player's first turn is waiting. Play
 * then goes through UIController or taps on named scene objects. Each step ends with WaitFor,
 * which runs the host until a condition holds and fails the test with the host's scene dump if
 * time runs out. Results are read from GameEngine.Instance or from ResultDataContainer once the
 * battle has ended.
 */
using System;
using System.Linq;
using Assets.Revolve.Scripts.Battle.View;
using Core.Command.Communication;
using Core.Data;
using Core.Utility;
using LANLEDOR.TransitionSystem;
using Revolve.DataContainer;
using Revolve.Models;
using SQLiteTool;
using StandIn;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The battle scene: a battle against the CPU on this machine, through the engine's process map.</summary>
    public class BattleTest : OutGameTest
    {
        public BattleTest() { SQLiteStartUp.SetUpDb(); }

        static Manager Data { get { return Singleton<Manager>.Instance; } }

        /// <summary>
        /// Reads the engine's shared turn counter; turn 1 is the player's first turn and the CPU
        /// plays the even turns, so the player's next own turn is the current value plus 2.
        /// </summary>
        static int TurnCount { get { return Data.GetValue("Game/TurnCount").ValueToInteger(); } }

        /// <summary>
        /// Host.RunUntil reports whether the condition came true within the given seconds;
        /// Host.Show is passed as the assertion message so a timeout prints the scene's state.
        /// </summary>
        static void WaitFor(Func<bool> condition, float seconds = 20)
        {
            Assert.True(Host.RunUntil(condition, seconds), Host.Show());
        }

        static void WaitMyTurn()
        {
            // The player can act only when the UI controller exists, it is waiting on the turn,
            // and the host is not blocking input; checking all three avoids tapping during
            // animations or before the scene has loaded.
            WaitFor(() => UIController.Instance != null && UIController.Instance.IsTurnWait && !Host.InputBlocked);
        }

        /// <summary>A quest battle as a player starts it: a mission's link opens the quest window, whose button starts the quest (the player's deck of the first cards; the difficulty's limit turn as given; what the player does first on My Page).</summary>
        void StartQuest(int deckSize, int limitTurn = 30, Action first = null)
        {
            // Fills the first deck with deckSize consecutive ids, so 5 gives
            // "card_001,card_002,card_003,card_004,card_005".
            LogIn("ミナト", a => a.Decks[0]["cards"] = string.Join(",", Enumerable.Range(1, deckSize).Select(i => string.Format("card_{0:000}", i))));
            first?.Invoke();
            // Opens the master database directly and sets limit_turn on every quest_difficult row,
            // so whichever difficulty the quest uses gets the given limit.
            using (var db = new Microsoft.Data.Sqlite.SqliteConnection("Data Source=" + System.IO.Path.Combine(DataDir, "mast-DB.db")))
            {
                db.Open();
                var cmd = db.CreateCommand();
                cmd.CommandText = "UPDATE quest_difficult SET limit_turn = $turn";
                cmd.Parameters.AddWithValue("$turn", limitTurn);
                cmd.ExecuteNonQuery();
            }
            // Empties the Sqlite connection pools so that no pooled connection to the database
            // file stays open after the update.
            Microsoft.Data.Sqlite.SqliteConnection.ClearAllPools();
            Tap("MissionButton");
            WaitOpen("MissionWindow");
            Tap("MissionItem(Clone)/Button");
            WaitOpen("MatchQuestWindow");
            Tap("MatchQuestWindow/StartButton");
            // Returns only once the battle has loaded and the player's first turn is waiting for
            // input.
            WaitMyTurn();
        }

        /// <summary>Taps OK on the battle's confirmation popup.</summary>
        static void AnswerPopup()
        {
            BattlePopWindow popup = null;
            // The popup is captured inside the condition so the OK button is pressed on the same
            // instance the wait found, and only once input is no longer blocked.
            WaitFor(() => (popup = UnityEngine.Object.FindObjectOfType<BattlePopWindow>()) != null && !Host.InputBlocked);
            popup.okButton.onClick.Invoke();
        }

        /// <summary>Ends the turn with cards still in hand: the button asks first.</summary>
        static void EndMyTurn()
        {
            Assert.True(Host.Tap("Canvas/TurnEndButton"));
            AnswerPopup();
        }

        static ResultDataContainer WaitResult()
        {
            // The result container exists only after the battle has finished, so its appearance
            // marks the end of the battle.
            WaitFor(() => ResultDataContainer.Instance != null);
            return ResultDataContainer.Instance;
        }

        [Fact]
        public void ATestBattleStartsWithTwoDecksAndReachesTheFirstTurn()
        {
            Host.Start("Battle");
            WaitMyTurn();
            Assert.Equal(BattleDataContainer.BattleModeEnum.Single, GameEngine.Instance.BattleData.BattleMode);
            // Each deck has 20 cards: player one has drawn 1, leaving 19 in the library, while
            // player two has not drawn yet; both decks together make the 40 cards under Game/Card.
            Assert.Equal(19, Data.GetObject("PlayerOne/Library").ObjectCount);
            Assert.Equal(1, Data.GetObject("PlayerOne/Hand").ObjectCount);
            Assert.Equal(20, Data.GetObject("PlayerTwo/Library").ObjectCount);
            Assert.Equal(8000, Data.GetValue("PlayerOne/Life").ValueToInteger());
            Assert.Equal(40, Data.GetObject("Game/Card").ObjectCount);
            Assert.Null(Host.Find("Canvas/LoadingCover"));
        }

        [Fact]
        public void AQuestTurnDrawsPlaysACardEndsAndTheCpuAnswers()
        {
            StartQuest(5);
            Assert.Equal(1, TurnCount);
            // The turn counter text and the hand and library counters read 1, 1 and 4 from a
            // 5-card deck after the first draw.
            Assert.Contains("1", Host.Show("Canvas/Turn/TurnCount"));
            Assert.Contains("\"1\"", Host.Show("Canvas/MineState/MineHand"));
            Assert.Contains("\"4\"", Host.Show("Canvas/MineLibrary/MineLibraryCount"));
            var key = "PlayerOne/Hand/" + Data.GetObject("PlayerOne/Hand").GetObjectKeys().Single();
            var card = Data.GetObject(key);
            // Playing with no slot given puts the card into Anima slot 1, and the same data object
            // moves there and changes its State to Field.
            UIController.Instance.PlayCard(key);
            WaitMyTurn();
            Assert.Same(card, Data.GetObject("PlayerOne/Anima/1"));
            Assert.Equal("Field", card.GetValue("State").ValueToString());
            Assert.Equal(0, Data.GetObject("PlayerOne/Hand").ObjectCount);

            // With the hand empty, the turn end button ends the turn without the confirmation
            // popup that EndMyTurn answers.
            Assert.True(Host.Tap("Canvas/TurnEndButton"));
            // Waiting for turn 3 lets the CPU's turn 2 finish; by then the CPU has placed its card
            // in slot 1 and emptied its hand, and the player has drawn one card.
            WaitFor(() => TurnCount == 3 && UIController.Instance.IsTurnWait);
            Assert.NotNull(Data.GetObject("PlayerTwo/Anima/1"));
            Assert.Equal(0, Data.GetObject("PlayerTwo/Hand").ObjectCount);
            Assert.Equal(1, Data.GetObject("PlayerOne/Hand").ObjectCount);
            Assert.Equal(GameEngine.GameResultEnum.None, GameEngine.Instance.GameResult);
        }

        [Fact]
        public void TheDeckChosenForBattleIsStillCurrentAfterARelaunchAndPlaysTheQuest()
        {
            StartQuest(5, first: () =>
            {
                Tab("CardIcon", "CardMenuWindow");
                Tap("CardMenuWindow/Menu/DeckButton");
                Wait("deckTilte \"デッキ1\"");
                // Dragging the slide 300 to the left moves the deck list from the first deck to
                // the second, which the title check then confirms.
                Assert.True(Host.Drag("CardDeckMenuWindow/Slide", -300, 0));
                Wait("deckTilte \"デッキ2\"");
                Tap("CardDeckMenuWindow/BattleSelectButton");
                WaitOpen("CardMenuWindow");
                // Going back to login and on to My Page relaunches the session, so the deck that
                // is still current afterwards is the one stored, not one kept only in memory.
                ChangeToLogin();
                WaitOpen("MypageTopWindow");
                Assert.True(Host.RunUntil(() => !Revolve.Utility.FadeSceneTransition.Instance.IsFading.Value, 10));
                // the deck list opens on the current deck
                Tab("CardIcon", "CardMenuWindow");
                Tap("CardMenuWindow/Menu/DeckButton");
                Wait("deckTilte \"デッキ2\"");
                Tab("MypageIcon", "MypageTopWindow");
            });
            // デッキ1 holds the 5 cards StartQuest gives it
            Assert.Equal(30, GameEngine.Instance.BattleData.UserDeckCardList.Count);
        }

        [Fact]
        public void GivingUpFromTheBattleMenuLosesAndLeavesTheResult()
        {
            StartQuest(5);
            Assert.True(Host.Tap("Canvas/MenuButton"));
            Assert.True(Host.Tap("Canvas/Menu/GiveupButton"));
            // Giving up asks for confirmation, and the result appears only after OK is pressed.
            AnswerPopup();
            var result = WaitResult();
            Assert.Equal(GameEngine.GameResultEnum.Lose, result.BattleResult);
            Assert.Equal(GameEngine.ButtleEndTypeEnum.Giveup, result.BattlEndType);
            Assert.Equal(BattleDataContainer.BattleModeEnum.Quest, result.BattleMode);
            Assert.Equal(1, result.BattleTurn);
            var first = new JSONCommunicateObject();
            // The first entry of the engine log is JSON whose Name is Setup; a later entry records
            // the GameSet with Lose.
            first.ConvertFromJson(result.GameEngineLog.First());
            Assert.Equal("Setup", first.GetValue("Name"));
            Assert.Contains(result.GameEngineLog, x => x.Contains("GameSet") && x.Contains("Lose"));
        }

        [Theory]
        [InlineData(GameEngine.ButtleEndTypeEnum.LibraryEmpty, GameEngine.GameResultEnum.Lose)]
        [InlineData(GameEngine.ButtleEndTypeEnum.LifeBeat, GameEngine.GameResultEnum.Win)]
        [InlineData(GameEngine.ButtleEndTypeEnum.TurnLimit, GameEngine.GameResultEnum.Draw)]
        public void TheBattleEndsWhenALibraryRunsOutALifeFallsOrTheTurnLimitComes(GameEngine.ButtleEndTypeEnum cause, GameEngine.GameResultEnum result)
        {
            // Worked cases: LibraryEmpty uses a 1-card deck, so the library is already empty after
            // the first draw; TurnLimit sets the limit to 2; the others use 5 cards and a limit of
            // 15 that is never reached.
            StartQuest(cause == GameEngine.ButtleEndTypeEnum.LibraryEmpty ? 1 : 5, cause == GameEngine.ButtleEndTypeEnum.TurnLimit ? 2 : 15);
            // For LifeBeat, player two's life is set to 0 before the turn ends, so the check at
            // the end of the turn gives player one the win.
            if (cause == GameEngine.ButtleEndTypeEnum.LifeBeat) Data.GetValue("PlayerTwo/Life").Overwrite(new Core.Data.Value.Integer(0));
            EndMyTurn();
            WaitFor(() => GameEngine.Instance.GameResult != GameEngine.GameResultEnum.None);
            Assert.Equal(result, GameEngine.Instance.GameResult);
            Assert.Equal(cause, GameEngine.Instance.ButtleEndType);
            // LibraryEmpty ends when turn 3 comes and the player cannot draw, TurnLimit ends at
            // its limit of turn 2, and LifeBeat ends during turn 1.
            Assert.Equal(cause == GameEngine.ButtleEndTypeEnum.LibraryEmpty ? 3 : cause == GameEngine.ButtleEndTypeEnum.TurnLimit ? 2 : 1, TurnCount);
        }

        /// <summary>Taps the card, then the target (a card or the opponent's face), and waits until the attack is over.</summary>
        static void AttackWith(Core.Data.Object card, string target)
        {
            // Card objects in the scene are named "Card" plus the card's DataId, so a tap on that
            // name selects the card.
            Tap("Card" + card.GetValue("DataId").ValueToString());
            Tap(target);
            // An attack can end the battle, so the wait also stops on any game result, not only
            // when the turn is waiting again.
            WaitFor(() => GameEngine.Instance.GameResult != GameEngine.GameResultEnum.None || UIController.Instance.IsTurnWait && !Host.InputBlocked);
        }

        [Fact]
        public void AQuestFromTheMyPageSlotWonByAttacksDropsTheBrokenCardAndTheServerGrantsIt()
        {
            // A deck of ten copies of one card gives every turn a known card to play.
            var account = LogIn("ミナト", a => a.Decks[0]["cards"] = string.Join(",", Enumerable.Repeat("card_009", 10)));
            Tap("MissionSlot/Mission/MissionItem/Button");
            Tap("TwoButtonDialog/PositiveButton");
            WaitOpen("MatchQuestWindow");
            Tap("MatchQuestWindow/StartButton");
            WaitMyTurn();
            Assert.Equal("見習い決闘者", Data.GetValue("PlayerTwo/Name").ValueToString());
            // The drop display shows the gold coin icon before any card has been broken.
            Assert.Equal("drop_gold_01", Host.Find("Canvas/Drop/DropCoin/Icon").GetComponent<UnityEngine.UI.RawImage>().texture.name);
            // each turn: attack once (an opponent's weaker card until one drops, then the opponent), then play a card
            string dropped = null;
            int owned = 0;
            // The lambda reads dropped when it is called, so it counts the owned copies of
            // whichever card dropped, summing num over all matching entries.
            Func<int> num = () => account.Cards.Where(c => (string)c["card_master_id"] == dropped).Sum(c => (int)c["num"]);
            while (GameEngine.Instance.GameResult == GameEngine.GameResultEnum.None)
            {
                // The attacker is the strongest own field card that still has an attack left; null
                // means no card can attack this turn.
                var attacker = Data.GetObject("PlayerOne/Anima").GetObjects().Where(x => x.GetValue("CurAtkCount").ValueToInteger() > 0)
                    .OrderByDescending(x => x.GetValue("Power").ValueToInteger()).FirstOrDefault();
                // An opponent card is a target only until the first drop and only if it is weaker
                // than the attacker; after that, attacks go to the opponent's face.
                var target = dropped != null || attacker == null ? null
                    : Data.GetObject("PlayerTwo/Anima").GetObjects().FirstOrDefault(x => x.GetValue("Power").ValueToInteger() < attacker.GetValue("Power").ValueToInteger());
                if (target != null)
                {
                    AttackWith(attacker, "Card" + target.GetValue("DataId").ValueToString());
                    // The broken card's Id is recorded as the drop, and owned keeps the count
                    // before the reward so the grant can be checked as exactly +1.
                    dropped = target.GetValue("Id").ValueToString();
                    owned = num();
                    Assert.Contains("DropCoin \"1\"", Host.Show("Canvas/Drop"));
                }
                else if (attacker != null && dropped != null) AttackWith(attacker, "Canvas/OpFace");
                if (GameEngine.Instance.GameResult != GameEngine.GameResultEnum.None) break;
                // The new card goes into the first empty slot from 1 to 5; the turn is saved so
                // the wait below knows when the player's next own turn has come (turn + 2).
                int slot = Enumerable.Range(1, 5).First(i => Data.GetObject("PlayerOne/Anima/" + i) == null), turn = TurnCount;
                Tap("Card" + Data.GetObject("PlayerOne/Hand").GetObjects().First().GetValue("DataId").ValueToString());
                Tap("PlayerOneField/" + slot + "/holder");
                WaitMyTurn();
                Tap("Canvas/TurnEndButton");
                // The CPU's turn can end the battle, so a game result also ends the wait.
                WaitFor(() => GameEngine.Instance.GameResult != GameEngine.GameResultEnum.None || TurnCount == turn + 2 && UIController.Instance.IsTurnWait && !Host.InputBlocked);
            }
            Assert.Equal(GameEngine.GameResultEnum.Win, GameEngine.Instance.GameResult);
            Assert.NotNull(dropped);
            WaitFor(() => Host.Find("ClearResult") != null && Host.Show("ClearResult").Contains("ClearQuestName \"旅立ちの朝\""));
            Host.RunSeconds(3.2f);
            Tap("TapArea");
            Assert.Contains("RewardGold \"10\"", Host.Show("DropResult"));
            Assert.Equal(1, Host.Find("DropList").transform.childCount);
            // The 10 is the RewardGold the drop result shows, added on top of the account's other
            // gold.
            Assert.Equal(1000 + 100 + 10, (int)account.User["gold"]);
            Assert.Equal(owned + 1, num());
            Assert.Contains("story/1", account.ClearedQuests);
        }

        [Fact]
        public void ALostQuestOffersAContinueForStonesThatRestartsTheBattleAndGivingUpThenGoesToTheResult()
        {
            StartQuest(5);
            var account = server.Accounts.Single();
            // The account's free stones are read before losing, so both the dialog's count and the
            // cost of the continue can be checked.
            int stones = (int)account.User["gem_free"];
            // Player two's life is set to 700 so it can be checked later that the continue keeps
            // the opponent's life as it was.
            Data.GetValue("PlayerTwo/Life").Overwrite(new Core.Data.Value.Integer(700));
            Data.GetValue("PlayerOne/Life").Overwrite(new Core.Data.Value.Integer(0));
            EndMyTurn();
            WaitFor(() => Host.Find("GameContinueDialog") != null);
            Assert.Contains("StoneNum \"" + stones + "\"", Host.Show("GameContinueDialog"));
            var lost = UIController.Instance;
            Tap("GameContinueDialog/PositiveButton");
            // The continue reloads the battle with a new UIController, so the wait looks for an
            // instance other than the lost one that is waiting on a turn.
            WaitFor(() => UIController.Instance != lost && UIController.Instance != null && UIController.Instance.IsTurnWait && !Host.InputBlocked);
            Assert.Equal(1, GameEngine.Instance.BattleData.ContinueCount);
            // The continue costs 10 free stones, raises the continue count to 1, and restarts
            // player one at 4000 life.
            Assert.Equal(stones - 10, (int)account.User["gem_free"]);
            Assert.Equal(4000, Data.GetValue("PlayerOne/Life").ValueToInteger());
            Assert.Equal(700, Data.GetValue("PlayerTwo/Life").ValueToInteger());

            // A second loss offers the continue again; declining it goes to the result, which
            // still records the one continue used.
            Data.GetValue("PlayerOne/Life").Overwrite(new Core.Data.Value.Integer(0));
            EndMyTurn();
            WaitFor(() => Host.Find("GameContinueDialog") != null);
            Tap("GameContinueDialog/NegativeButton");
            Assert.Equal(1, WaitResult().ContinueCount);
        }

        [Fact]
        public void AFaultInTheEngineEndsTheBattleAsADisconnectedLoss()
        {
            StartQuest(5);
            // Removing player two's library makes the engine fail when the turn passes to the CPU,
            // which the game reports in a dialog as a disconnect loss.
            Data.RemoveObject("PlayerTwo/Library");
            EndMyTurn();
            WaitFor(() => TransitionSystem.GetDialogObject() != null);
            Assert.Equal(GameEngine.GameResultEnum.Lose, GameEngine.Instance.GameResult);
            Assert.Equal(GameEngine.ButtleEndTypeEnum.Disconnect, GameEngine.Instance.ButtleEndType);
            Assert.True(Host.Tap("SingleButtonDialog/PositiveButton"));
            Assert.Equal(GameEngine.ButtleEndTypeEnum.Disconnect, WaitResult().BattlEndType);
        }
    }
}
