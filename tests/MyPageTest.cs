using System;
using System.Linq;
using LANLEDOR.TransitionSystem;
using Newtonsoft.Json.Linq;
using Revolve.DataContainer;
using Revolve.Utility;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The my page and the windows it opens, for a new player of the test's own server stand-in.</summary>
    public class MyPageTest : LoggedOutTest
    {
        /// <summary>
        /// Server record of the player logged in last, by Enter or by the session test; compared
        /// with client data to prove that an action was stored on the server.
        /// </summary>
        GameServer.Account account;

        /// <summary>
        /// The client's singleton data container, read to see what the client holds after each
        /// action.
        /// </summary>
        static OutGameDataContainer Data { get { return OutGameDataContainer.Instance; } }

        /// <summary>Logs in as a new player whose server data prepare may change, and waits for the my page's buttons to come in.</summary>
        void Enter(Action<GameServer.Account> prepare = null, bool tutorialSeen = true)
        {
            // Every call creates a new account, and the server record is looked up by the returned
            // id, so prepare edits the same player who then logs in.
            var playerId = CreateAccount("たろう");
            account = server.Accounts.First(a => a.PlayerId == playerId);
            // prepare runs before login, so its edits are part of the data the client loads for
            // the my page.
            prepare?.Invoke(account);
            // Marking the tutorial as seen keeps its six-page dialog away; only the first test
            // passes false to see it.
            if (tutorialSeen) PlayerPrefsManager.FirstMypageTransition = 1;
            ChangeToLogin();
            // First waits up to 20 for the scene and its fade to finish, then up to 5 for the
            // count area, which arrives after the scene is active.
            Assert.True(Host.RunUntil(() => World.ActiveScene == "Mypage" && !FadeSceneTransition.Instance.IsFading.Value, 20));
            Assert.True(Host.RunUntil(() => Host.Find("MypageTopWindow/CountArea") != null, 5));
        }

        static void Tap(string path)
        {
            // The first failure message carries the whole screen dump; the second assert fails
            // when the control is found but the tap is refused.
            Assert.True(Host.RunUntil(() => !Host.InputBlocked && Host.Find(path) != null, 5), "cannot tap " + path + "\n" + Host.Show());
            Assert.True(Host.Tap(path), "blocked: " + path);
        }

        /// <summary>Taps the list row at that index, as a finger picks one of several rows of the same name.</summary>
        static void TapRow(string list, int index)
        {
            Assert.True(Host.RunUntil(() => !Host.InputBlocked, 5));
            // Invokes onClick directly instead of hit testing by path, because several rows share
            // one name and only the child index tells them apart.
            Host.Find(list).transform.GetChild(index).GetComponentInChildren<Button>().onClick.Invoke();
            // One frame lets the click handler's changes appear before the caller looks.
            Host.RunFrames(1);
        }

        static void Wait(string text)
        {
            // Matches the text anywhere in the full dump, so it waits on content rather than on a
            // path.
            Assert.True(Host.RunUntil(() => Host.Show().Contains(text), 5), "never shown: " + text + "\n" + Host.Show());
        }

        /// <summary>
        /// Does not wait; callers use it to assert the state of the current frame.
        /// </summary>
        static bool Shown(string path) { return Host.Find(path) != null; }

        /// <summary>
        /// Asks the main transition, not the scene tree, whether that window is the one open on
        /// top.
        /// </summary>
        static bool MainShows(string window) { return TransitionSystem.getInstance("MainTransition").overlapped(window); }

        /// <summary>Opens another window over the my page and goes back to it, so the my page opens again.</summary>
        static void Reopen()
        {
            var main = TransitionSystem.getInstance("MainTransition");
            // Going to another window and back makes the my page run its open hook again; each
            // step waits until the transition reports it.
            main.asyncAdvance("OtherMenuWindow");
            Assert.True(Host.RunUntil(() => main.overlapped("OtherMenuWindow"), 5));
            main.back();
            Assert.True(Host.RunUntil(() => main.overlapped("MypageTopWindow"), 5));
        }

        [Fact]
        public void MyPageShowsThePartnerBadgesAndForcedMissionAndTheTutorialUntilItIsClosed()
        {
            // A partner medal count and an unclaimed rank match point give every count badge a
            // reason to show "!".
            Enter(a =>
            {
                ((JObject)a.Partners[0])["medal"] = 5;
                a.RankMatches.Add(new JObject { ["rank_match_id"] = "rank_002", ["point"] = 150, ["gain_point"] = 150, ["receive_reward_ids"] = new JArray() });
            }, tutorialSeen: false);
            var top = Host.Find("MypageTopWindow").transform;
            // The default partner and background sprites are shown for a new player.
            Assert.Equal("partner_001_001", top.Find("Partner").GetComponent<Image>().sprite.name);
            Assert.Equal("bg_007", top.Find("Bg").GetComponent<Image>().sprite.name);
            foreach (var badge in new[] { "Mission", "Present", "Notice", "Partner", "RPReward" })
                Assert.Contains("\"!\"", Host.Show("CountArea/" + badge + "Count"));
            // With presents waiting, the badge variant of the present button replaces the plain
            // one.
            Assert.True(Shown("PresentButtonBadge") && !Shown("Buttons/PresentButton"));
            Assert.Contains("クエストに挑戦しよう", Host.Show("MissionSlot"));
            // A forced mission fills the slot, so the banner is absent.
            Assert.False(Shown("MissionSlot/Banner"));
            Assert.True(Revolve.Utility.IAP.IAPManager.Instance.IsInitialized);

            // The tutorial starts on page 1 of 6; six Next taps step through every page and close
            // it, and the preference then holds 1.
            Wait("1/6");
            for (int i = 0; i < 6; i++) Tap("TextureDialog/NextButton");
            Assert.Null(TransitionSystem.GetDialogObject());
            Assert.Equal(1, PlayerPrefsManager.FirstMypageTransition);
            // After the my page opens again and 2.5 passes, still no dialog shows, so the tutorial
            // appears only once.
            Reopen();
            Host.RunSeconds(2.5f);
            Assert.Null(TransitionSystem.GetDialogObject());
            Assert.Empty(World.Errors);
        }

        [Fact]
        public void ButtonsSlideOutAndBackAndDuelModeOpensThePartnerPanel()
        {
            Enter();
            // The first toggle hides the buttons at once; a second toggle 1.1 later still leaves
            // them hidden until the slide back finishes within another 1.1.
            Tap("VisibleToggleButton");
            Assert.False(Shown("MypageTopWindow/CountArea"));
            Host.RunSeconds(1.1f);
            Tap("VisibleToggleButton");
            Assert.False(Shown("MypageTopWindow/CountArea"));
            Host.RunSeconds(1.1f);
            Assert.True(Shown("MypageTopWindow/CountArea"));

            var battle = Host.Find("Mode/BattleButton").GetComponent<Button>();
            // In normal mode the battle button is disabled and the partner panel is hidden; duel
            // mode enables the button and opens the panel.
            Assert.False(battle.enabled || Shown("PartnerData/Panel"));
            Tap("DuelButton");
            Assert.True(battle.enabled && Shown("PartnerData/Panel"));
            var panel = Host.Find("PartnerData/Panel").GetComponent<Animator>();
            Assert.True(panel.GetCurrentAnimatorStateInfo(0).IsName("open"));
            // The partner button switches the panel's animator from the open state to the close
            // state.
            Tap("Buttons/PartnerButton");
            Assert.True(panel.GetCurrentAnimatorStateInfo(0).IsName("close"));
            Tap("NormalButton");
            Assert.False(battle.enabled || Shown("PartnerData/Panel"));
        }

        /// <summary>Logs in as a new player who has only these missions (id:state) on the server.</summary>
        void EnterWithMissions(params string[] missions)
        {
            Enter(a =>
            {
                // Clearing first removes the new player's default missions, so only the listed
                // ones exist.
                a.Missions.Clear();
                // Each entry splits on the colon into id and state; a state that is not a number
                // makes int.Parse throw, and an entry without a colon fails on m[1].
                foreach (var m in missions.Select(x => x.Split(':')))
                    a.Missions.Add(new JObject { ["mission_id"] = m[0], ["state"] = int.Parse(m[1]), ["open_at"] = "2020-01-01T00:00:00" });
            });
        }

        [Fact]
        public void MissionSlotShowsAReadyForcedAchievementElseAReadyOrTheFirstOpenNormalMissionElseTheTopBanner()
        {
            // By the numbering shown below, state 2 is ready to claim, 1 is open and 3 is
            // received; a ready forced achievement takes the slot ahead of any normal mission.
            EnterWithMissions("achieve_001:1", "achieve_002:2");
            Assert.Contains("カードを進化させよう", Host.Show("MissionSlot"));

            // with no forced achievement: a normal mission ready to claim opens the mission list
            EnterWithMissions("normal_001:1", "normal_002:2");
            // normal_002 is ready, so it is shown instead of normal_001, which is only open.
            Assert.Contains("デッキを編集しよう", Host.Show("MissionSlot"));
            Tap("MissionSlot/Mission/MissionItem/Button");
            // Tapping a ready mission leads to the mission list.
            Assert.True(Host.RunUntil(() => MainShows("MissionWindow"), 5));

            // else the first open one, which offers its window
            EnterWithMissions("normal_001:1", "normal_002:3");
            // With normal_002 received, the open normal_001 is shown; tapping it asks in a
            // two-button dialog, and the negative answer dismisses it.
            Assert.Contains("クエストを1回クリアしよう", Host.Show("MissionSlot"));
            Tap("MissionSlot/Mission/MissionItem/Button");
            Wait("クエストを1回クリアしよう\\n今すぐ挑戦しますか？");
            Tap("TwoButtonDialog/NegativeButton");

            EnterWithMissions("normal_002:3");
            // With only a received mission there is nothing to show, and the slot falls back to
            // the event banner; two frames let its sprite load.
            Host.RunFrames(2);
            Assert.False(Shown("MissionSlot/Mission"));
            Assert.Equal("banner_event_01", Host.Find("MissionSlot/Banner").GetComponent<Image>().sprite.name);
        }

        [Fact]
        public void PendingStorePurchaseIsSentToTheServerAndFinishedWithTheStonesItGives()
        {
            // The receipt is nested JSON: the inner object is stringified into "json", and the
            // whole payload is stringified again into "Payload".
            var payload = new JObject { ["json"] = new JObject { ["productId"] = "gem_002", ["orderId"] = "GPA.0001" }.ToString(), ["signature"] = "c2ln" };
            // Set before login, so the my page finds the purchase pending as it opens.
            Store.SetPendingPurchase("gem_002", new JObject { ["Payload"] = payload.ToString() }.ToString(), "GPA.0001");
            Enter();
            Wait("購入が完了しました。");
            // The product gives 250 paid stones; added to the new player's 100 free stones, the
            // display reads 350.
            Assert.Equal(250, Data.UserModel.ModelData.StonePayment);
            Assert.Equal(100, Data.UserModel.ModelData.StoneFree);
            Assert.Contains("Stone \"350\"", Host.Show("UserData"));
            Assert.Equal(250, (int)account.User["gem_payment"]);
            Assert.Empty(Store.Pending);
            Assert.Equal(490, Data.GetTotalPurchase());
            Assert.Contains(AppsFlyer.SentEvents, e => e.Value["af_content_id"] == "gem_002" && e.Value["af_revenue"] == "490");
            Tap("SingleButtonDialog/PositiveButton");
            Assert.Null(TransitionSystem.GetDialogObject());
        }

        [Fact]
        public void PendingStorePurchaseTheServerDoesNotTakeIsReportedAndKept()
        {
            var payload = new JObject { ["json"] = new JObject { ["productId"] = "gem_002", ["orderId"] = "GPA.0001" }.ToString(), ["signature"] = "c2ln" };
            Store.SetPendingPurchase("gem_002", new JObject { ["Payload"] = payload.ToString() }.ToString(), "GPA.0001");
            // Logs in by hand instead of through Enter, so the session can be cut between the
            // scene switch and the purchase request.
            var playerId = CreateAccount("たろう");
            account = server.Accounts.First(a => a.PlayerId == playerId);
            PlayerPrefsManager.FirstMypageTransition = 1;
            ChangeToLogin();
            // the session ends on the server as My Page opens
            Assert.True(Host.RunUntil(() => World.ActiveScene == "Mypage", 20));
            // With the session id cleared, the server refuses the purchase request.
            account.SessionId = null;
            Wait("購入できませんでした。");
            // The refused purchase is not finished, so it stays pending in the store.
            Assert.Single(Store.Pending);
            Tap("SingleButtonDialog/PositiveButton");
            Assert.Null(TransitionSystem.GetDialogObject());
        }

        [Fact]
        public void InformationListFetchesNewEntriesOpensTheDialogAndIsReadAfterwards()
        {
            Enter();
            Assert.True(Shown("NoticeButtonBadge"));
            // Added after login, so it only appears if the window fetches the list when it opens.
            server.Information.Add(GameServer.Server.InformationEntry("4", "新カード追加", "新しいカードが追加されました。", 3, "", "2020-01-04 00:00:00"));
            Tap("NoticeButtonBadge");
            Wait("新カード追加");
            var list = Host.Show("InformationWindow/Scroll/List");
            // All four entries are unread and marked NEW; older entries come before newer ones.
            Assert.Equal(4, list.Split('\n').Count(l => l.Contains("NEW")));
            Assert.True(list.IndexOf("サービス開始のお知らせ") < list.IndexOf("イベント開催中！"));

            TapRow("InformationWindow/Scroll/List", 2);
            Wait("イベントクエストを遊んでメダルを集めよう。");
            var dialog = Host.Show("InformationDialog");
            Assert.Contains("Category \"イベント\"", dialog);
            // The dialog shows the entry's category and its time in slash form.
            Assert.Contains("2020/01/03 00:00", dialog);
            // Two frames let the banner sprite load before its name is read.
            Host.RunFrames(2);
            Assert.Equal("banner_event_01", Host.Find("InformationDialog/Frame/Scroll/Contents/InfoBanner").GetComponent<Image>().sprite.name);
            Tap("InformationDialog/Frame/PositiveButton");

            Tap("InformationWindow/Header/WindowHeader/BackButton");
            Assert.True(Host.RunUntil(() => MainShows("MypageTopWindow"), 5));
            // Reading an entry clears the badge, and the plain notice button returns.
            Assert.True(Shown("Buttons/NoticeButton") && !Shown("NoticeButtonBadge"));
            Tap("Buttons/NoticeButton");
            Wait("新カード追加");
            // On the next visit no entry is marked NEW.
            Assert.DoesNotContain("NEW", Host.Show("InformationWindow/Scroll/List"));
        }

        [Fact]
        public void PresentsAreReceivedLockedAndDeletedOnTheServerAndHere()
        {
            Enter();
            Tap("PresentButtonBadge");
            Wait("ようこそ！");
            // Row 0 is the welcome present; receiving it adds 100 free stones, 50 to 150, on both
            // client and server.
            TapRow("PresentWindow/Scroll/List", 0);
            Wait("ゲームを始めてくれてありがとう！");
            Tap("ReceiveButton");
            Wait("プレゼントを受け取りました。");
            Assert.Contains("Num \"100\"", Host.Show("ReceivedItemDialog"));
            Assert.Equal(150, Data.UserModel.ModelData.StoneFree);
            Assert.Equal(150, (int)account.User["gem_free"]);
            Tap("ReceivedItemDialog/PositiveButton");
            var rows = "PresentWindow/Scroll/List";
            Assert.Contains("受取済み", Host.Show(rows));
            // Row 2 is present id 1 on the server; locking it sets lock_flag to 1 there and marks
            // the row as protected.
            TapRow(rows, 2);
            Tap("LockButton");
            Assert.True(Host.RunUntil(() => TransitionSystem.GetDialogObject() == null, 5));
            Assert.Equal(1, (int)account.Presents.First(p => (string)p["present_id"] == "1")["lock_flag"]);
            Assert.Contains("保護中", Host.Show(rows));
            TapRow(rows, 2);
            Wait("保護解除");
            // While locked, the present offers unlocking and its delete button is disabled.
            Assert.False(Host.Find("DeleteButton").GetComponent<Button>().interactable);
            Tap("LockButton");
            Assert.True(Host.RunUntil(() => TransitionSystem.GetDialogObject() == null, 5));
            TapRow(rows, 2);
            Tap("DeleteButton");
            Assert.True(Host.RunUntil(() => TransitionSystem.GetDialogObject() == null, 5));
            // Deleting removes it on both sides, leaving 2 presents; the welcome title vanishes,
            // so the deleted row was the received welcome present.
            Assert.Equal(2, Data.UserPresentMap.Count);
            Assert.Equal(2, account.Presents.Count);
            Assert.DoesNotContain("ようこそ！", Host.Show(rows));
        }

        [Fact]
        public void MissionWindowReceivesADoneMissionsReward()
        {
            Enter();
            Assert.True(Shown("CountArea/MissionCount"));
            Tap("Buttons/MissionButton");
            Wait("デッキを編集しよう");
            // Row 2 is normal_002, ready to claim, so its button offers to receive.
            var row = Host.Find("MissionWindow/Scroll/List").transform.GetChild(2);
            Assert.Equal("デッキを編集しよう", row.Find("Description").GetComponent<Text>().text);
            Assert.Equal("受け取る", row.Find("Button/Text").GetComponent<Text>().text);
            TapRow("MissionWindow/Scroll/List", 2);
            Wait("ミッション報酬を受け取りました。");
            // The reward is 10 free stones, 50 to 60, and the server moves the mission to state 3,
            // received.
            Assert.Contains("Num \"10\"", Host.Show("ReceivedItemDialog"));
            Assert.Equal(60, Data.UserModel.ModelData.StoneFree);
            Assert.Equal(3, (int)account.Missions.First(m => (string)m["mission_id"] == "normal_002")["state"]);
            Tap("ReceivedItemDialog/PositiveButton");
            Assert.Contains("受取済み", Host.Show("MissionWindow/Scroll/List"));
            Tap("MissionWindow/Header/WindowHeader/BackButton");
            Assert.True(Host.RunUntil(() => MainShows("MypageTopWindow"), 5));
            // With nothing left to claim, the mission count badge is gone on return.
            Assert.False(Shown("CountArea/MissionCount"));
        }

        [Fact]
        public void FooterTabsAndTheOtherMenuReachTheSoundOfficialSiteAndTransferWindows()
        {
            Enter();
            Assert.Contains("Active", Host.Show("MypageIcon"));
            Tap("OtherIcon/Button");
            Assert.True(Host.RunUntil(() => MainShows("OtherMenuWindow"), 5));
            Assert.Contains("Active", Host.Show("OtherIcon"));

            Tap("SoundOptionButton");
            Assert.True(Host.RunUntil(() => MainShows("SoundOptionWindow"), 5));
            // Dragging the BGM slider 75 to the left leaves volume 0.25; EnterButton keeps it.
            Assert.True(Host.Drag("SoundOptionWindow/Bgm/Slider", -75, 0));
            Assert.Equal(0.25f, BattleExtrasTest.Player("bgmPlayer").Volume, 3);
            Tap("EnterButton");
            Assert.True(Host.RunUntil(() => MainShows("OtherMenuWindow"), 5));

            Tap("OfficialSiteButton");
            Wait("公式サイト/wiki");
            Tap("OfficialWikiButton");
            // The wiki and website buttons each open their own address.
            Assert.Equal("https://example.com/wiki/", Application.LastOpenedUrl);
            Tap("OfficialWebsiteButton");
            Assert.Equal("https://example.com/", Application.LastOpenedUrl);
            Tap("OfficialSiteWindow/Header/WindowHeader/BackButton");
            Assert.True(Host.RunUntil(() => MainShows("OtherMenuWindow"), 5));

            Tap("TransferButton");
            Wait("引継ぎコード発行");
            Tap("MypageIcon/Button");
            Assert.True(Host.RunUntil(() => MainShows("MypageTopWindow"), 5));
            Host.RunFrames(1);
            // After the jump from the transfer window straight to the my page, the main transition
            // holds a single child, so the windows in between were removed.
            Assert.Equal(1, TransitionSystem.getInstance("MainTransition").transform.childCount);
            Assert.Empty(World.Errors);
            // 音量は次の起動でも同じ
            Host.Start("Init");
            Assert.True(Host.RunUntil(() => Assets.CRISoundPlayer.Instance.isInit, 5));
            Assert.Equal(0.25f, BattleExtrasTest.Player("bgmPlayer").Volume, 3);
        }

        [Fact]
        public void ReceiveManagerGrantsEachKindOfItemByItsId()
        {
            Enter();
            // RecieveItem dispatches on the id's prefix or name; called without a count, it grants
            // one.
            ReceiveManager.RecieveItem("gold", 100);
            ReceiveManager.RecieveItem("ether", 5);
            ReceiveManager.RecieveItem("card_011", 2);
            ReceiveManager.RecieveItem("item_001", 3);
            ReceiveManager.RecieveItem("costume_002");
            ReceiveManager.RecieveItem("partner_002");
            ReceiveManager.RecieveItem("title_002");
            ReceiveManager.RecieveItem("medal", 4);
            ReceiveManager.RecieveItem("scenario_001");
            // Gold goes from 1000 to 1100, and item_001 from 2 to 5, so the amounts add to
            // existing holdings.
            Assert.Equal(1100, Data.UserModel.ModelData.Gold);
            Assert.Equal(5, Data.UserModel.ModelData.CraftPoint);
            Assert.Equal(2, Data.UserCardMap["card_011"].ModelData.Num);
            Assert.Equal(5, Data.UserItems["item_001"]);
            Assert.Equal(1, Data.UserCostumeItems["costume_002"]);
            Assert.NotNull(Data.GetUserPartner("partner_002"));
            Assert.Contains("title_002", Data.UserTitleIdList);
            // Medals go to the currently selected partner.
            Assert.Equal(4, Data.GetCurrentUserPartnerModel().ModelData.Medal);
            Assert.Contains("Gold \"1100\"", Host.Show("UserData"));
        }
    }
}
