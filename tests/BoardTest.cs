/*
 * Plays the local test battle against the CPU through taps on the board and through UIController
 * calls, then checks both the engine's data tree and what the scene shows. The constructor turns
 * the debug option off so the CPU does not attack, and Dispose turns it back on. PlayAndEndTurn
 * puts a hand card into a field slot and passes the turn, repeating when the CPU's turn breaks the
 * card, so attack tests start with their own card on the field in its second turn. The tests cover
 * playing into slots, card battles by power, direct attacks, moves the rules refuse, the detail
 * shown on a long tap, and the turn timer.
 */
using System;
using System.Linq;
using Assets.Revolve.Scripts.Battle.View;
using Core.Data;
using Core.Utility;
using SQLiteTool;
using StandIn;
using Xunit;

namespace Game.Tests
{
    /// <summary>The test battle against the CPU played from the board: cards, moves, attacks.</summary>
    public class BoardTest : GameTest
    {
        /// <summary>The CPU does not attack, as the debug option says, so the player's cards stay on the field (its own test turns it on).</summary>
        public BoardTest()
        {
            SQLiteStartUp.SetUpDb();
            SROptions.Current.AIが攻撃を行うか = false;
        }

        public override void Dispose()
        {
            // Turns the debug option back on before the base cleanup.
            SROptions.Current.AIが攻撃を行うか = true;
            base.Dispose();
        }

        internal static Manager Data { get { return Singleton<Manager>.Instance; } }

        /// <summary>
        /// The default wait is 60 seconds, since a single wait here can include a whole CPU turn.
        /// </summary>
        internal static void WaitFor(Func<bool> condition, float seconds = 60)
        {
            Assert.True(Host.RunUntil(condition, seconds), Host.Show());
        }

        internal static void WaitMyTurn()
        {
            WaitFor(() => UIController.Instance != null && UIController.Instance.IsTurnWait && !Host.InputBlocked);
        }

        static string HandCard()
        {
            // Returns the scene name of the first hand card, "Card" plus its DataId, which is what
            // Host.Tap looks for.
            return "Card" + Data.GetObject("PlayerOne/Hand").GetObjects().First().GetValue("DataId").ValueToString();
        }

        [Fact]
        public void APlayerPlaysAHandCardIntoTheTappedSlot()
        {
            Host.Start("Battle");
            WaitMyTurn();
            var card = HandCard();
            Assert.Contains(card, Host.Show("ObjectController/MineHandCards"));
            Assert.True(Host.Tap(card));
            Assert.True(Host.Tap("PlayerOneField/3/holder"));
            WaitMyTurn();
            Assert.NotNull(Data.GetObject("PlayerOne/Anima/3"));
            Assert.Contains(card, Host.Show("PlayerOneField/3"));
        }

        /// <summary>Plays the first hand card into that slot by tapping, then ends the turn and waits for the next own turn;
        /// again while the CPU's answer (an attack or a card's skill) breaks the card.</summary>
        static string PlayAndEndTurn(int slot)
        {
            var path = "PlayerOne/Anima/" + slot;
            // The first pass always runs; later passes run only while the slot is empty after the
            // CPU's turn, with at most 4 plays in all, and the assertion after the loop fails if
            // the slot is still empty.
            for (int i = 0; i < 4 && (i == 0 || Data.GetObject(path) == null); i++)
            {
                Assert.True(Host.Tap(HandCard()));
                Assert.True(Host.Tap("PlayerOneField/" + slot + "/holder"));
                WaitMyTurn();
                int turn = Data.GetValue("Game/TurnCount").ValueToInteger();
                Assert.True(Host.Tap("Canvas/TurnEndButton"));
                // The count rising by 2 means the CPU's turn is over and the player's next turn is
                // waiting.
                WaitFor(() => Data.GetValue("Game/TurnCount").ValueToInteger() == turn + 2 && UIController.Instance.IsTurnWait && !Host.InputBlocked);
            }
            Assert.NotNull(Data.GetObject(path));
            return path;
        }

        /// <summary>The path of the CPU's first field card.</summary>
        static string CpuCard() { return "PlayerTwo/Anima/" + Data.GetObject("PlayerTwo/Anima").GetObjectKeys().First(); }

        static int Power(string path) { return Data.GetValue(path + "/Power").ValueToInteger(); }

        [Fact]
        public void AFieldCardAttacksAnOpponentCardAndTheLowerPowerBreaks()
        {
            Host.Start("Battle");
            WaitMyTurn();
            var mine = PlayAndEndTurn(1);
            var attacker = Data.GetObject(mine);
            var target = CpuCard();
            var defender = Data.GetObject(target);
            // Powers are read before the attack, because a broken card may leave its slot.
            int a = Power(mine), d = Power(target);
            var attackerName = "Card" + attacker.GetValue("DataId").ValueToString();
            var defenderName = "Card" + defender.GetValue("DataId").ValueToString();
            Assert.True(Host.Tap(attackerName));
            Assert.True(Host.Tap(defenderName));
            WaitMyTurn();
            // Worked case: with 3000 against 2000 only the defender breaks; with equal powers both
            // go to their graves, so each check is the comparison that would break that side.
            Assert.Equal(a <= d, Data.GetObject("PlayerOne/Grave").GetObjects().Contains(attacker));
            Assert.Equal(d <= a, Data.GetObject("PlayerTwo/Grave").GetObjects().Contains(defender));
            Assert.Equal(a > d, Host.Show("PlayerOneField/1").Contains(attackerName));
            Assert.Equal(d > a, Host.Show("PlayerTwoField/" + target.Split('/')[2]).Contains(defenderName));
            // An attack on a card leaves the opponent's life at 8000, and no BattleTemp object
            // remains once the attack is over.
            Assert.Equal(8000, Data.GetValue("PlayerTwo/Life").ValueToInteger());
            Assert.Null(Data.GetObject("BattleTemp"));
            Assert.True(Host.Tap("Canvas/LogButton"));
            Assert.Contains("攻撃！", Host.Show("BattleLogUI/LogPanel"));
        }

        [Fact]
        public void ADirectAttackLowersTheOpponentsLifeByThePowerAndZeroLifeWins()
        {
            Host.Start("Battle");
            WaitMyTurn();
            var mine = PlayAndEndTurn(2);
            int power = Power(mine);
            Assert.True(Host.Tap("Card" + Data.GetValue(mine + "/DataId").ValueToString()));
            Assert.True(Host.Tap("Canvas/OpFace"));
            // The opponent's damage text shows minus the attacker's power before life drops by the
            // same amount.
            WaitFor(() => Host.Show("OpDamageText").Contains("-" + power));
            WaitMyTurn();
            Assert.Equal(8000 - power, Data.GetValue("PlayerTwo/Life").ValueToInteger());
            Assert.Contains((8000 - power).ToString(), Host.Show("ObjectController/OpLife"));

            Assert.True(Host.Tap("Canvas/TurnEndButton"));
            // With cards still in hand, ending the turn asks first, so OK is tapped.
            Assert.True(Host.Tap("BattlePopWindow/okButton"));
            WaitMyTurn();
            // The CPU's turn may have broken the card, so it is played again into slot 2 before
            // the second attack.
            if (Data.GetObject(mine) == null) PlayAndEndTurn(2);
            power = Power(mine);
            // Setting the opponent's life to exactly the attacker's power makes this attack bring
            // it to 0, which must end the game as a LifeBeat win.
            Data.GetValue("PlayerTwo/Life").Overwrite(new Core.Data.Value.Integer(power));
            Assert.True(Host.Tap("Card" + Data.GetValue(mine + "/DataId").ValueToString()));
            Assert.True(Host.Tap("Canvas/OpFace"));
            WaitFor(() => GameEngine.Instance.GameResult != GameEngine.GameResultEnum.None);
            Assert.Equal(GameEngine.GameResultEnum.Win, GameEngine.Instance.GameResult);
            Assert.Equal(GameEngine.ButtleEndTypeEnum.LifeBeat, GameEngine.Instance.ButtleEndType);
            Assert.True(Host.Tap("Canvas/LogButton"));
            Assert.Contains("GAME SET", Host.Show("BattleLogUI/LogPanel"));
            // Player one's life stays at 8000 because the CPU does not attack in this class's
            // tests.
            Assert.Equal(8000, Data.GetValue("PlayerOne/Life").ValueToInteger());
        }

        [Fact]
        public void TheCpuPlaysACardAndAttacksWithItWhenItIsReady()
        {
            // Only this test lets the CPU attack; Dispose sets the option back to true afterwards.
            SROptions.Current.AIが攻撃を行うか = true;
            Host.Start("Battle");
            WaitMyTurn();
            Assert.True(Host.Tap("Canvas/TurnEndButton"));
            Assert.True(Host.Tap("BattlePopWindow/okButton"));
            WaitMyTurn();
            var cpuCard = Data.GetObject("PlayerTwo/Anima/1");
            Assert.NotNull(cpuCard);
            // The CPU's card does not attack in the turn it was played, so player one's life is
            // unchanged after the CPU's first turn.
            Assert.Equal(8000, Data.GetValue("PlayerOne/Life").ValueToInteger());
            Assert.True(Host.Tap("Canvas/TurnEndButton"));
            Assert.True(Host.Tap("BattlePopWindow/okButton"));
            WaitMyTurn();
            // In the CPU's next turn the card attacks directly, lowering player one's life by its
            // power, and the CPU's attack count for that turn is 1.
            Assert.Equal(8000 - cpuCard.GetValue("Power").ValueToInteger(), Data.GetValue("PlayerOne/Life").ValueToInteger());
            Assert.Equal(1, Data.GetValue("PlayerTwo/System/TurnAttackCount").ValueToInteger());
        }
    
        [Fact]
        public void TheEngineRefusesMovesTheRulesDoNotAllowAndEqualPowersBreakBoth()
        {
            Host.Start("Battle");
            WaitMyTurn();
            var ui = UIController.Instance;
            var mine = PlayAndEndTurn(1);
            var hand = "PlayerOne/Hand/" + Data.GetObject("PlayerOne/Hand").GetObjectKeys().First();
            // Slot 1 is already taken, so the engine refuses the play and the card stays in the
            // hand.
            ui.PlayCard(hand, "1");
            WaitMyTurn();
            Assert.NotNull(Data.GetObject(hand));

            var target = CpuCard();
            var attacker = Data.GetObject(mine);
            var defender = Data.GetObject(target);
            // The defender's power is set equal to the attacker's, so the rule that equal powers
            // break both cards is tested.
            defender.GetValue("Power").Overwrite(new Core.Data.Value.Integer(Power(mine)));
            ui.Attack(mine, target);
            WaitMyTurn();
            Assert.Contains(attacker, Data.GetObject("PlayerOne/Grave").GetObjects());
            Assert.Contains(defender, Data.GetObject("PlayerTwo/Grave").GetObjects());

            int life = Data.GetValue("PlayerTwo/Life").ValueToInteger();
            // Slot 2 is empty after the first card broke, so this play goes through.
            ui.PlayCard(hand, "2");
            WaitMyTurn();
            // a card played this turn may not attack, even with attacks left in the turn
            Data.GetValue("PlayerOne/System/TurnAttackCount").Overwrite(new Core.Data.Value.Integer(0));
            ui.Attack("PlayerOne/Anima/2", null);
            WaitMyTurn();
            Assert.Equal(life, Data.GetValue("PlayerTwo/Life").ValueToInteger());

            // a ready card may not attack once the turn's attacks are used up
            Data.GetValue("PlayerOne/System/TurnAttackCount").Overwrite(new Core.Data.Value.Integer(1));
            Data.GetValue("PlayerOne/Anima/2/CurAtkCount").Overwrite(new Core.Data.Value.Integer(1));
            ui.Attack("PlayerOne/Anima/2", null);
            WaitMyTurn();
            Assert.Equal(life, Data.GetValue("PlayerTwo/Life").ValueToInteger());
        }
    
        [Fact]
        public void ALongTapOnACardShowsItsDetail()
        {
            Host.Start("Battle");
            WaitMyTurn();
            var card = HandCard();
            var name = Data.GetObject("PlayerOne/Hand").GetObjects().First().GetValue("Name").ValueToString();
            // 枠の番号の名のカードが別の物である枠に出す
            int slot = Enumerable.Range(1, 5).First(n => Data.GetValue("Game/Card/" + n + "/Name").ValueToString() != name);
            Assert.True(Host.Tap(card));
            Assert.True(Host.Tap("PlayerOneField/" + slot + "/holder"));
            WaitMyTurn();
            // A long press opens both the mini detail and the card detail dialog; the positive
            // button closes both within a second.
            Assert.True(Host.LongPress(card));
            Assert.Contains(name, Host.Show("MiniCardDetail"));
            Assert.Contains(name, Host.Show("CardDetailDialog"));
            Assert.True(Host.Tap("CardDetailDialog/PositiveButton"));
            Host.RunSeconds(1);
            Assert.Null(Host.Find("CardDetailDialog"));
            Assert.Null(Host.Find("MiniCardDetail"));
        }

        [Fact]
        public void TheTurnTimerEndsTheOwnTurnAtItsLimit()
        {
            Host.Start("Battle");
            WaitMyTurn();
            // After 85 seconds the first turn is still running; the following wait of up to 12
            // seconds expects the timer to pass the turn to turn 2.
            Host.RunSeconds(85);
            Assert.Equal(1, Data.GetValue("Game/TurnCount").ValueToInteger());
            // 残り9秒を切ると残りの秒数を見せる
            Assert.Matches("TurnTimerText \"[1-9]\"", Host.Show("Canvas/TurnTimer/TurnTimerText"));
            WaitFor(() => Data.GetValue("Game/TurnCount").ValueToInteger() == 2, 12);
        }
    }
}
