/*
 * Plays the test battle scene through its UI and checks game state read from the Data object tree,
 * under paths such as "PlayerOne/Hand" and "Game/TurnCount". Each skill test needs a particular
 * card in hand. Hand looks for that card, and when it is missing, DrawNext moves it to the top of
 * the debug library and passes a turn so it is drawn. EndTurn passes a full turn cycle and returns
 * once the own turn takes input again. Dispose turns the AI gimmick option back on for tests that
 * switch it off.
 */
using System;
using System.Linq;
using Assets.Revolve.Scripts.Battle.View;
using Core.Data;
using Core.Utility;
using SQLiteTool;
using StandIn;
using UnityEngine;
using Xunit;
using static Game.Tests.BoardTest;

namespace Game.Tests
{
    /// <summary>The test battle: charge, gimmick set and sprung, anima skill on play, played from the board.</summary>
    public class SkillTest : GameTest
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so the database is set up before every test.
        /// </summary>
        public SkillTest() { SQLiteStartUp.SetUpDb(); }

        public override void Dispose()
        {
            SROptions.Current.AIがギミックセットを行うか = true;
            base.Dispose();
        }

        /// <summary>
        /// A card's view object is named "Card" plus its DataId, which is how Host.Tap and
        /// Host.Show reach it.
        /// </summary>
        static string Name(Core.Data.Object card) { return "Card" + card.GetValue("DataId").ValueToString(); }

        static Core.Data.Object Hand(string id)
        {
            // Returns null when no card in hand has this Id, so callers can chain lookups with ??.
            return Data.GetObject("PlayerOne/Hand").GetObjects().FirstOrDefault(c => c.GetValue("Id").ValueToString() == id);
        }

        /// <summary>Drags the library row of the first of these cards to the top in the debug library list, ends the turn and waits for the next own turn, where it is drawn.</summary>
        static Core.Data.Object DrawNext(params string[] ids)
        {
            var list = Host.Find("Canvas/DebugLibrary/DebugCardList").transform;
            // Takes the first row that holds any of the given ids.
            var row = list.GetComponentsInChildren<DebugCardContent>().First(r => ids.Contains(r.Card.GetValue("Id").ValueToString()));
            var handle = row.transform.Find("Handle").gameObject;
            // Drops the handle a quarter of a row height below the list's position, which places
            // the row first.
            var drag = new UnityEngine.EventSystems.PointerEventData(null) { position = new Vector2(0, list.position.y - row.rectTransform.sizeDelta.y / 4) };
            // Fires begin, drag and end in that order, as a real drag would.
            handle.GetComponent<UniRx.Triggers.ObservableBeginDragTrigger>().OnBeginDrag(drag);
            handle.GetComponent<UniRx.Triggers.ObservableDragTrigger>().OnDrag(drag);
            handle.GetComponent<UniRx.Triggers.ObservableEndDragTrigger>().OnEndDrag(drag);
            EndTurn();
            Assert.NotNull(Hand(row.Card.GetValue("Id").ValueToString()));
            return row.Card;
        }

        static void EndTurn()
        {
            // The own turn comes back at turn + 2, after the opponent's turn.
            int turn = Data.GetValue("Game/TurnCount").ValueToInteger();
            Assert.True(Host.Tap("Canvas/TurnEndButton"));
            // A confirmation popup may ask before the turn ends; it is confirmed when present.
            if (Host.Find("BattlePopWindow/okButton") != null)
            {
                Assert.True(Host.Tap("BattlePopWindow/okButton"));
            }
            // Also waits for the UI's turn wait and for unblocked input, so the caller's next tap
            // is taken.
            WaitFor(() => Data.GetValue("Game/TurnCount").ValueToInteger() == turn + 2 && UIController.Instance.IsTurnWait && !Host.InputBlocked);
        }

        [Fact]
        public void APlayerChargesAHandCardOncePerTurn()
        {
            Host.Start("Battle");
            WaitMyTurn();
            var card = Data.GetObject("PlayerOne/Hand").GetObjects().First();
            Assert.True(Host.Tap(Name(card)));
            Assert.True(Host.Tap("Canvas/ChargeButton"));
            WaitMyTurn();
            Assert.Contains(card, Data.GetObject("PlayerOne/Grave").GetObjects());
            Assert.Contains("\"1\"", Host.Show("Canvas/MineGrave"));
            // CurDiscardSetCnt reads 0 here and 1 after the next turn cycle.
            Assert.Equal(0, Data.GetValue("PlayerOne/CurDiscardSetCnt").ValueToInteger());
            EndTurn();
            Assert.Equal(1, Data.GetValue("PlayerOne/CurDiscardSetCnt").ValueToInteger());
        }

        [Fact]
        public void ASetGimmickHealsItsOwnerAtTheNextTurnStart()
        {
            Host.Start("Battle");
            WaitMyTurn();
            // Either gimmick card will do; when neither is in hand, one is drawn.
            var card = Hand("card_006") ?? Hand("card_014") ?? DrawNext("card_006", "card_014");
            Assert.True(Host.Tap(Name(card)));
            Assert.True(Host.Tap("Canvas/GimmickSetButton"));
            WaitMyTurn();
            Assert.Contains(Name(card), Host.Show("ObjectController/PlayerOneGimmick"));
            Assert.Equal(1, Data.GetValue("PlayerOne/CurGmkSetCnt").ValueToInteger());
            int turn = Data.GetValue("Game/TurnCount").ValueToInteger();
            // Ends the turn by hand instead of calling EndTurn, because life must be read after
            // the opponent's turn and before the heal, and EndTurn returns only once the own turn
            // is ready.
            Assert.True(Host.Tap("Canvas/TurnEndButton"));
            if (Host.Find("BattlePopWindow/okButton") != null)
            {
                Assert.True(Host.Tap("BattlePopWindow/okButton"));
            }
            // 相手のターンの攻撃の後のライフから、自分のターンの始めに200（最大まで）戻る
            WaitFor(() => Data.GetValue("Game/TurnCount").ValueToInteger() == turn + 2);
            int life = Data.GetValue("PlayerOne/Life").ValueToInteger();
            // 回復の前に、自分の顔で回復のエフェクトが再生される
            WaitFor(() => Host.Show("Canvas/MineFace").Contains("buff_heal_00"));
            WaitMyTurn();
            Assert.Contains(card, Data.GetObject("PlayerOne/Grave").GetObjects());
            // Worked: life 7,900 becomes min(8000, 8100) = 8,000; life 7,500 becomes 7,700.
            Assert.Equal(Math.Min(8000, life + 200), Data.GetValue("PlayerOne/Life").ValueToInteger());
            Assert.Contains(Math.Min(8000, life + 200).ToString(), Host.Show("ObjectController/MineLife"));
            Assert.True(Host.Tap("Canvas/LogButton"));
            Assert.Contains("自分のHPを200回復", Host.Show("BattleLogUI/LogPanel"));
        }

        [Fact]
        public void AnAnimaSkillOnPlayDamagesTheStrongestOpponentCard()
        {
            // Keeps the opponent AI from setting gimmicks in this test; Dispose restores the
            // option.
            SROptions.Current.AIがギミックセットを行うか = false;
            Host.Start("Battle");
            WaitMyTurn();
            var card = Hand("card_003") ?? Hand("card_018");
            if (card == null)
            {
                card = DrawNext("card_003", "card_018");
            }
            else
            {
                // Both branches pass one turn cycle (DrawNext through its own EndTurn), so the
                // card is played at the same point either way.
                EndTurn();
            }
            // Picks the opponent's anima with the highest Power; First throws if the opponent has
            // none.
            var target = Data.GetObject("PlayerTwo/Anima").GetObjects().OrderByDescending(c => c.GetValue("Power").ValueToInteger()).First();
            int power = target.GetValue("Power").ValueToInteger();
            Assert.True(Host.Tap(Name(card)));
            Assert.True(Host.Tap("PlayerOneField/1/holder"));
            // ダメージの前に、狙われたカードでダメージのエフェクトが再生される
            WaitFor(() => Host.Show(Name(target)).Contains("buff_damage_00"));
            WaitMyTurn();
            Assert.Equal(power - 300, target.GetValue("Power").ValueToInteger());
            // スキルが見せたカードの詳細は閉じている
            Assert.Null(Host.Find("CardDetailDialog"));
            // Worked: Power 500 leaves 200, shown on the card; Power 300 or less leaves nothing
            // and the card goes to the grave.
            Assert.Equal(power <= 300, Data.GetObject("PlayerTwo/Grave").GetObjects().Contains(target));
            if (power > 300) Assert.Contains("\"" + (power - 300) + "\"", Host.Show(Name(target)));
            Assert.True(Host.Tap("Canvas/LogButton"));
            Assert.Contains("相手のカード1枚に300ダメージ", Host.Show("BattleLogUI/LogPanel"));
        }
    }
}
