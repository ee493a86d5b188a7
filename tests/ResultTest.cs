using System;
using System.Linq;
using Assets.Revolve.Scripts.Battle.View;
using Core.Data;
using Core.Utility;
using LANLEDOR.TransitionSystem;
using Revolve.Utility;
using SPFX;
using StandIn;
using UniRx;
using Xunit;

namespace Game.Tests
{
    /// <summary>The result window after a quest the player plays from My Page, and the debug rank-up preview.</summary>
    public class ResultTest : OutGameTest
    {
        static void WaitMyTurn()
        {
            Assert.True(Host.RunUntil(() => UIController.Instance != null && UIController.Instance.IsTurnWait && !Host.InputBlocked, 20), Host.Show());
        }

        /// <summary>Logs in with the account as prepare leaves it on the server and starts the My Page slot's quest (story 1).</summary>
        GameServer.Account StartQuest(Action<GameServer.Account> prepare = null)
        {
            var account = LogIn("ミナト", prepare);
            Tap("MissionSlot/Mission/MissionItem/Button");
            Tap("TwoButtonDialog/PositiveButton");
            WaitOpen("MatchQuestWindow");
            Tap("MatchQuestWindow/StartButton");
            WaitMyTurn();
            return account;
        }

        static void BackOnMyPage()
        {
            Assert.True(Host.RunUntil(() => Host.Find("ResultWindow") == null && !FadeSceneTransition.Instance.IsFading.Value
                && TransitionSystem.getInstance("MainTransition").overlapped("MypageTopWindow"), 10), Host.Show());
        }

        [Fact]
        public void AQuestWonOnTheThirdTurnShowsTheClearRewardsWithBothBonusesTheExpThenTheExQuestAndReturnsToMyPage()
        {
            server.ExQuests["1"] = "ex_001";
            var account = StartQuest(a => a.Decks[0]["cards"] = string.Join(",", Enumerable.Repeat("card_009", 10)));
            // a 1300 giant played on the first turn takes the CPU's 1000 life on the third
            var data = Singleton<Manager>.Instance;
            Tap("Card" + data.GetObject("PlayerOne/Hand").GetObjects().Single().GetValue("DataId").ValueToString());
            Tap("PlayerOneField/1/holder");
            WaitMyTurn();
            Tap("Canvas/TurnEndButton");
            Assert.True(Host.RunUntil(() => data.GetValue("Game/TurnCount").ValueToInteger() == 3 && UIController.Instance.IsTurnWait && !Host.InputBlocked, 20), Host.Show());
            Tap("Card" + data.GetObject("PlayerOne/Anima/1").GetValue("DataId").ValueToString());
            Tap("Canvas/OpFace");

            WaitOpen("ResultWindow");
            var clear = Host.Show("ClearResult");
            Assert.Contains("ClearQuestNo \"1-1\"", clear);
            Assert.Contains("ClearExp \"60\"", clear);
            Assert.Contains("FirstClearRewardName \"無償ジェム\"", clear);
            // the first-clear reward is open at once, the other three open one a second
            Assert.Contains("Num \"×10\"", Host.Show("FirstClearRewardIcon"));
            Assert.Null(Host.Find("ClearRewardIcon/EffectOpenIcon/Content"));
            Host.RunSeconds(3.2f);
            Assert.Contains("Num \"×100\"", Host.Show("ClearRewardIcon"));
            Assert.Contains("Num \"×1\"", Host.Show("SpeedClearRewardIcon"));
            Assert.Contains("Num \"×5\"", Host.Show("NoContinueRewardIcon"));

            Tap("TapArea");
            Assert.Contains("RewardGold \"0\"", Host.Show("DropResult"));
            Tap("TapArea");
            Host.RunSeconds(2.2f);
            Tap("TapArea");
            Wait("NextExp \"40\"");
            Host.RunFrames(2);
            Tap("TapArea");
            // the EX quest's effect plays, then its panel replaces the tap area until its button is pressed
            Assert.True(Host.RunUntil(() => Host.Find("ExResult") != null, 5));
            Assert.Null(Host.Find("TapArea"));
            Tap("ExResult/NextButton");
            BackOnMyPage();
            Assert.Equal(60, (int)account.User["exp"]);
            Assert.Equal(50 + 10 + 5, (int)account.User["gem_free"]);
            Assert.Contains("story/1", account.ClearedQuests);
            Assert.Empty(World.Errors);
        }

        [Fact]
        public void AGivenUpQuestShowsTheExpAloneWithARowForEachLimitThatRoseStopsAtTheTopRankAndMyPageKeepsIt()
        {
            server.LoseExp = 1400;
            var account = StartQuest(a => a.User["exp"] = 1890);
            Tap("Canvas/MenuButton");
            Tap("Canvas/Menu/GiveupButton");
            BattlePopWindow popup = null;
            Assert.True(Host.RunUntil(() => (popup = UnityEngine.Object.FindObjectOfType<BattlePopWindow>()) != null && !Host.InputBlocked, 5));
            popup.okButton.onClick.Invoke();

            WaitOpen("ResultWindow");
            Wait("NextExp \"MAX\"");
            Assert.Null(Host.Find("ClearResult"));
            Assert.Null(Host.Find("RankResult"));
            var status = Host.Show("StatusResult");
            Assert.Contains("RANK UP!", status);
            Assert.Contains("Prev \"7\"", status);
            Assert.Contains("Now \"10\"", status);
            Assert.Contains("Title \"最大デッキ数\"", status);
            Assert.Contains("Title \"フォロー数上限\"", status);
            Tap("TapArea");
            BackOnMyPage();
            Assert.Equal(3290, (int)account.User["exp"]);
            Assert.Empty(World.Errors);
            // 上がったランクは次の起動のマイページにも出る
            Host.Start("Init");
            Assert.True(Host.RunUntil(() => Host.Find("TapArea") != null && !FadeSceneTransition.Instance.IsFading.Value, 10));
            Tap("TapArea");
            Wait("Rank \"10\"");
        }

        /// <summary>Types the points into the debug input's dialogs and opens the preview on them (closing the one open before);
        /// gives the effect it plays, once it plays one, or null if it plays none within 5 s.</summary>
        static SPFXInstance Preview(int prev, int now)
        {
            if (Host.Find("DebugRankUpWindow") != null)
            {
                Tap("DebugRankUpWindow/CloseButton");
                WaitOpen("DebugRankInput");
            }
            var before = UnityEngine.Object.FindObjectsOfType<SPFXInstance>();
            Tap("DebugRankInput/PrevButton");
            Host.Type("InputFieldDialog/InputField", prev.ToString());
            Tap("InputFieldDialog/PositiveButton");
            Tap("DebugRankInput/NowButton");
            Host.Type("InputFieldDialog/InputField", now.ToString());
            Tap("InputFieldDialog/PositiveButton");
            Tap("DebugRankInput/OpenButton");
            SPFXInstance effect = null;
            Host.RunUntil(() => (effect = UnityEngine.Object.FindObjectsOfType<SPFXInstance>().Except(before).FirstOrDefault()) != null, 5);
            return effect;
        }

        static string Points() { return Host.Show("DebugRankUpWindow/BattleRank/NextPoint"); }

        [Fact]
        public void TheDebugPreviewTakesItsPointsFromDialogsAndPlaysTheEffectOfTheRankReached()
        {
            Open("DebugRankInput");
            // across rank groups: the new rank's icon, until a tap skips the effect; the next tap removes the tap area
            var effect = Preview(250, 350);
            Assert.Contains("\"250\"", Points());
            Assert.Equal("rank_3", effect.SwappedTextures[BattleRankStateController.SwapTextureName].name);
            Assert.Equal(new[] { 2 }, effect.KickedTriggers);
            Host.RunSeconds(1.1f);
            Tap("DebugRankUpWindow/TapArea");
            Assert.Equal(new[] { 2, 4 }, effect.KickedTriggers);
            Assert.True(effect.PlayEnded);
            Host.RunFrames(2);
            Tap("DebugRankUpWindow/TapArea");
            Host.RunFrames(1);
            Assert.Null(Host.Find("DebugRankUpWindow/TapArea"));

            // within a group; to the top, where the gauge stops at MAX; and no rank change, with no effect
            Assert.Equal(new[] { 1 }, Preview(0, 150).KickedTriggers);
            var top = Preview(1450, 1600);
            Assert.Equal(new[] { 3 }, top.KickedTriggers);
            Assert.Equal("rank_6", top.SwappedTextures[BattleRankStateController.SwapTextureName].name);
            Assert.Contains("\"MAX\"", Points());
            Assert.Null(Preview(120, 120));
            Assert.Contains("\"180\"", Points());
            Tap("DebugRankUpWindow/CloseButton");
            WaitOpen("DebugRankInput");
            Assert.Empty(World.Errors);
        }

        /// <summary>Both screens stop the points at the top rank's threshold, so the gauge is driven past it directly.</summary>
        [Fact]
        public void TheGaugeCarriedPastTheTopRanksThresholdStillSaysItHasFinished()
        {
            Open("DebugRankInput");
            Preview(1450, 1500);
            var gauge = Host.Find("DebugRankUpWindow/BattleRank").GetComponent<BattleRankStateController>();
            int finished = 0;
            gauge.ExpUpAnimationAsObservable(1450, 1600).Subscribe(_ => finished++);
            Assert.True(Host.RunUntil(() => finished == 1, 5));
        }
    }
}
