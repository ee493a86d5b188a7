using System;
using System.Collections.Generic;
using System.Linq;
using LANLEDOR.TransitionSystem;
using Newtonsoft.Json.Linq;
using Revolve.DataContainer;
using Revolve.Utility;
using SPFX;
using StandIn;
using UnityEngine;
using Xunit;
using Mode = Revolve.DataContainer.BattleDataContainer.BattleModeEnum;
using Result = GameEngine.GameResultEnum;

namespace Game.Tests
{
    /// <summary>The result window after a battle, as the battle leaves its outcome in ResultDataContainer, and the debug rank-up preview.</summary>
    public class ResultTest : ServerTest
    {
        static void Wait(string text, string path = null)
        {
            Assert.True(Host.RunUntil(() => Host.Show(path).Contains(text), 10), "never shown: " + text + "\n" + Host.Show(path) + string.Join("\n", World.Errors));
        }

        static void Tap(string path)
        {
            Assert.True(Host.RunUntil(() => !Host.InputBlocked, 5));
            Assert.True(Host.Tap(path));
        }

        /// <summary>Launches, signs up and reaches My Page, as a first launch does.</summary>
        GameServer.Account SignUp()
        {
            Host.Start("Init");
            Assert.True(Host.RunUntil(() => Host.Find("TapArea") != null && !FadeSceneTransition.Instance.IsFading.Value, 10));
            Tap("TapArea");
            Wait("利用規約");
            Tap("UserPolicyDialog/PositiveButton");
            Wait("ユーザー名を入力してください。");
            Host.Type("InputFieldDialog/InputField", "ミナト");
            Tap("InputFieldDialog/PositiveButton");
            TitleTest.PlayTutorial();
            Assert.True(Host.RunUntil(() => World.ActiveScene == "Mypage" && !FadeSceneTransition.Instance.IsFading.Value, 20));
            return server.Accounts.Single();
        }

        /// <summary>Leaves a battle's outcome as the battle does, then opens the result window.</summary>
        static void ShowResult(Mode mode, Result result, int turn = 8, int continues = 0)
        {
            var container = ResultDataContainer.Instance ?? new GameObject("ResultDataContainer").AddComponent<ResultDataContainer>();
            container.BattleMode = mode;
            container.BattleResult = result;
            container.BattleTurn = turn;
            container.ContinueCount = continues;
            container.GameEngineLog = new List<string> { "GameSet" };
            container.DropCoin = 30;
            container.DropNormalCards = new List<string> { "card_001", "card_002", "card_002" };
            container.DropRareCards = new List<string> { "card_009" };
            TransitionSystem.getInstance("MainTransition").asyncAdvance("ResultWindow");
            Wait("リザルト");
        }

        static void BackOnMyPage()
        {
            Assert.True(Host.RunUntil(() => Host.Find("ResultWindow") == null && !FadeSceneTransition.Instance.IsFading.Value
                && TransitionSystem.getInstance("MainTransition").overlapped("MypageTopWindow"), 10), Host.Show());
        }

        static void Quest(string type, string id)
        {
            TransitionSystem.SetArgument("quest_type", type);
            TransitionSystem.SetArgument("quest_id", id);
        }

        [Fact]
        public void AQuestWinShowsClearRewardsDropsAndExpThenTheExQuestAndReturnsToMyPage()
        {
            var account = SignUp();
            Quest("story", "2");
            ShowResult(Mode.Quest, Result.Win);
            var clear = Host.Show("ClearResult");
            Assert.Contains("ClearQuestNo \"1-2\"", clear);
            Assert.Contains("ClearQuestName \"炎の試練\"", clear);
            Assert.Contains("ClearExp \"60\"", clear);
            Assert.Contains("ClearMedal \"3\"", clear);
            Assert.Contains("FirstClearRewardName \"紅蓮の竜\"", clear);
            Assert.DoesNotContain("獲得済み", clear);
            // the first-clear reward is open at once, the other three open one a second
            Assert.Contains("Num \"×1\"", Host.Show("FirstClearRewardIcon"));
            Assert.Null(Host.Find("ClearRewardIcon/EffectOpenIcon/Content"));
            Host.RunSeconds(3.2f);
            Assert.Contains("Num \"×100\"", Host.Show("ClearRewardIcon"));
            Assert.Contains("Num \"×1\"", Host.Show("SpeedClearRewardIcon"));
            Assert.Contains("Num \"×5\"", Host.Show("NoContinueRewardIcon"));

            Tap("TapArea");
            Assert.Null(Host.Find("ClearResult"));
            Assert.Contains("RewardGold \"300\"", Host.Show("DropResult"));
            Assert.Equal(3, Host.Find("DropList").transform.childCount);
            Tap("TapArea");
            Assert.Equal(3, Host.Find("DropList").GetComponentsInChildren<UnityEngine.UI.Text>().Count(t => t.name == "Num"));
            Host.RunSeconds(2.2f);
            Tap("TapArea");

            Wait("NextExp \"40\"", "StatusResult");
            Host.RunFrames(2);
            Tap("TapArea");
            // the EX quest's effect plays, then its panel replaces the tap area until its button is pressed
            Assert.True(Host.RunUntil(() => Host.Find("ExResult") != null, 5));
            Assert.Null(Host.Find("TapArea"));
            Tap("ExResult/NextButton");
            BackOnMyPage();
            Assert.Equal(60, (int)account.User["exp"]);
            Assert.Equal(1000 + 100 + 300, (int)account.User["gold"]);
            Assert.Contains("story/2", account.ClearedQuests);
            Assert.Contains(account.Cards, c => (string)c["card_master_id"] == "card_009");
            Assert.Empty(World.Errors);
        }

        [Fact]
        public void AQuestClearedBeforeGraysItsFirstClearRewardAndASlowContinuedWinGetsNeitherBonus()
        {
            var account = SignUp();
            account.ClearedQuests.Add("story/1");
            Quest("story", "1");
            ShowResult(Mode.Quest, Result.Win, turn: 11, continues: 1);
            Tap("TapArea");
            var clear = Host.Show("ClearResult");
            Assert.Contains("FirstClearRewardName \"無償ジェム\"", clear);
            Assert.Contains("獲得済み", clear);
            Assert.Contains("Num \"×100\"", Host.Show("ClearRewardIcon"));
            Assert.Null(Host.Find("SpeedClearRewardIcon/EffectOpenIcon"));
            Assert.Null(Host.Find("NoContinueRewardIcon/EffectOpenIcon"));
            // to the drops, skip them, to the exp, and on to My Page with no EX quest
            Tap("TapArea");
            Tap("TapArea");
            Host.RunSeconds(2.2f);
            Tap("TapArea");
            Host.RunSeconds(1.5f);
            Tap("TapArea");
            BackOnMyPage();
            Assert.Equal(1000 + 100 + 300, (int)account.User["gold"]);
            Assert.Empty(World.Errors);
        }

        static SPFXInstance Effect() { return UnityEngine.Object.FindObjectOfType<SPFXInstance>(); }

        [Fact]
        public void ARankMatchWinFillsThePointGaugeAndPlaysTheRankUpEffectThenTheExp()
        {
            var account = SignUp();
            account.RankMatches.Add(new JObject { ["rank_match_id"] = "rank_002", ["point"] = 250, ["gain_point"] = 250, ["receive_reward_ids"] = new JArray() });
            OutGameDataContainer.Instance.LastBattleRankMatchId = "rank_002";
            ShowResult(Mode.RankMatch, Result.Win);
            Assert.Contains("NextPoint \"50\"", Host.Show("RankResult"));
            Assert.Null(Host.Find("ClearResult"));
            Assert.True(Host.RunUntil(() => Effect() != null, 5));
            Assert.Contains("NextPoint \"250\"", Host.Show("RankResult"));
            var effect = Effect();
            Assert.Equal("rank_3", effect.SwappedTextures[BattleRankStateController.SwapTextureName].name);
            Assert.Equal(new[] { 2 }, effect.KickedTriggers);
            // once the effect allows it a tap skips it, and the next tap goes on to the exp
            Host.RunSeconds(1.1f);
            Tap("TapArea");
            Assert.Equal(new[] { 2, 4 }, effect.KickedTriggers);
            Assert.True(effect.PlayEnded);
            Host.RunFrames(2);
            Tap("TapArea");
            Assert.Null(Host.Find("RankResult"));
            Wait("NextExp \"70\"", "StatusResult");
            Host.RunFrames(2);
            Tap("TapArea");
            BackOnMyPage();
            Assert.Equal(350, (int)account.RankMatches[0]["point"]);
            Assert.Empty(World.Errors);
        }

        [Fact]
        public void OtherBattlesShowTheExpAloneWithARowForEachLimitThatRoseAndStopAtTheTopRank()
        {
            var account = SignUp();
            account.User["exp"] = 1890;
            server.WinExp = 1400;
            ShowResult(Mode.FreeMatch, Result.Win);
            Assert.Null(Host.Find("ClearResult"));
            Assert.Null(Host.Find("RankResult"));
            Assert.Null(Host.Find("ResultWindow/StatusResult/PlayerRank/RankUp"));
            Wait("NextExp \"MAX\"", "StatusResult");
            var status = Host.Show("StatusResult");
            Assert.Contains("RANK UP!", status);
            Assert.Contains("Title \"RANK\"", status);
            Assert.Contains("Prev \"7\"", status);
            Assert.Contains("Now \"10\"", status);
            Assert.Contains("Title \"最大デッキ数\"", status);
            Assert.Contains("Title \"フォロー数上限\"", status);
            Tap("TapArea");
            BackOnMyPage();
            Assert.Equal(3290, (int)account.User["exp"]);
            Assert.Empty(World.Errors);
        }

        [Fact]
        public void ARankUpIsKeptAndMyPageShowsTheNewRankAfterARelaunch()
        {
            var account = SignUp();
            account.User["exp"] = 90;
            ShowResult(Mode.FreeMatch, Result.Win);
            Wait("NextExp \"130\"", "StatusResult");
            Host.RunFrames(2);
            Tap("TapArea");
            BackOnMyPage();
            Host.Start("Init");
            Assert.True(Host.RunUntil(() => Host.Find("TapArea") != null && !FadeSceneTransition.Instance.IsFading.Value, 10));
            Tap("TapArea");
            Assert.True(Host.RunUntil(() => World.ActiveScene == "Mypage" && !FadeSceneTransition.Instance.IsFading.Value, 20));
            Wait("Rank \"2\"", "UserData");
        }

        /// <summary>Opens the debug preview on those points, as its input window passes them, and runs it until the gauge and
        /// any effect end; gives the effect it played, if any.</summary>
        static SPFXInstance Preview(int prev, int now)
        {
            World.Reset();
            new GameObject("CRISoundPlayer").AddComponent<Assets.CRISoundPlayer>();
            TransitionSystem.SetArgument("prev", prev);
            TransitionSystem.SetArgument("now", now);
            TransitionSystem.getInstance("MainTransition").asyncAdvance("DebugRankUpWindow");
            Host.RunSeconds(6);
            Assert.Empty(World.Errors);
            return UnityEngine.Object.FindObjectOfType<SPFXInstance>();
        }

        static string Points() { return Host.Show("DebugRankUpWindow/BattleRank/NextPoint"); }

        [Fact]
        public void TheRankGaugeTellsARankUpInAGroupAcrossGroupsAndToTheTopAndSnapsARankDownOrNoChange()
        {
            SQLiteStartUp.SetUpDb();
            var inGroup = Preview(0, 150);
            Assert.Equal(new[] { 1 }, inGroup.KickedTriggers);
            Assert.Equal("rank_2", inGroup.SwappedTextures[BattleRankStateController.SwapTextureName].name);
            Assert.Contains("\"150\"", Points());
            // points past the top rank stop at its 1500
            var top = Preview(1450, 1600);
            Assert.Equal(new[] { 3 }, top.KickedTriggers);
            Assert.Equal("rank_6", top.SwappedTextures[BattleRankStateController.SwapTextureName].name);
            Assert.Contains("\"MAX\"", Points());
            // a lower rank plays the same effect with the lower rank's icon
            var down = Preview(320, 270);
            Assert.Equal(new[] { 2 }, down.KickedTriggers);
            Assert.Equal("rank_2", down.SwappedTextures[BattleRankStateController.SwapTextureName].name);
            Assert.Contains("\"30\"", Points());
            Assert.Null(Preview(1600, 1550));
            Assert.Contains("\"MAX\"", Points());
            Assert.Null(Preview(120, 120));
            Assert.Contains("\"180\"", Points());
        }

        [Fact]
        public void TheDebugPreviewTakesItsPointsFromDialogsAndPlaysTheRankUpUntilTapped()
        {
            SQLiteStartUp.SetUpDb();
            new GameObject("CRISoundPlayer").AddComponent<Assets.CRISoundPlayer>();
            TransitionSystem.getInstance("MainTransition").asyncAdvance("DebugRankInput");
            Host.RunFrames(2);
            Tap("DebugRankInput/PrevButton");
            Host.Type("InputFieldDialog/InputField", "250");
            Tap("InputFieldDialog/PositiveButton");
            Tap("DebugRankInput/NowButton");
            Host.Type("InputFieldDialog/InputField", "350");
            Tap("InputFieldDialog/PositiveButton");
            Tap("DebugRankInput/OpenButton");
            Host.RunFrames(2);
            Assert.True(Host.RunUntil(() => Effect() != null, 5), Host.Show() + string.Join("\n", World.Errors));
            Assert.Contains("NextPoint \"250\"", Host.Show("DebugRankUpWindow"));
            Assert.True(Host.RunUntil(() => Effect().PlayEnded, 5));
            Host.RunFrames(1);
            Tap("DebugRankUpWindow/TapArea");
            Host.RunFrames(1);
            Assert.Null(Host.Find("DebugRankUpWindow/TapArea"));
            Tap("DebugRankUpWindow/CloseButton");
            Host.RunFrames(3);
            Assert.True(TransitionSystem.getInstance("MainTransition").overlapped("DebugRankInput"));
            Assert.Empty(World.Errors);
        }
    }
}
