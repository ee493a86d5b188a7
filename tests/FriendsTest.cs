/*
 * UI tests of the friend screens. Each test first creates the accounts and sets follow relations
 * directly on the account objects. It then drives the client by tapping named screen objects and
 * checks both the displayed text and the account's Follows list. Players must run at the start of
 * every test so all three player ids exist before they are linked. Menu gets back to the friend
 * window from any state, and Plates reads a list's display so a test can assert that a player's
 * row is present or absent.
 */
using System.Linq;
using LANLEDOR.TransitionSystem;
using StandIn;
using Xunit;

namespace Game.Tests
{
    public class FriendsTest : OutGameTest
    {
        /// <summary>
        /// Server-side account records: me is the one the client logs in as, while hikari and souma
        /// exist only as followed players and followers.
        /// </summary>
        GameServer.Account me, hikari, souma;

        /// <summary>
        /// Creates the two other accounts before logging in, so their player ids are already valid
        /// when a test adds them to a Follows list.
        /// </summary>
        void Players()
        {
            hikari = CreateAccount("ヒカリ", "device-hikari");
            souma = CreateAccount("ソウマ", "device-souma");
            me = LogIn("ミナト");
        }

        /// <summary>Opens that friend window from the friend tab, as a player does.</summary>
        static void Menu(string button, string window)
        {
            // Taps the tab only when the friend window is absent; after a sub-window's back button
            // it is still present, so the tab is not tapped a second time.
            if (Host.Find("FriendWindow") == null) Tab("FriendIcon", "FriendWindow");
            WaitOpen("FriendWindow");
            Tap("FriendWindow/" + button);
            WaitOpen(window);
        }

        /// <summary>
        /// Returns the display of the window's List child, which holds one profile plate per
        /// player, so a name in the text means that player has a row.
        /// </summary>
        static string Plates(string window) { return Host.Show(window + "/List"); }

        [Fact]
        public void TheFollowFollowerAndMutualListsShowWhoFollowsWhom()
        {
            Players();
            // Me follows both players and only hikari follows back, so the follow list has two
            // rows while the follower and mutual lists each have one.
            me.Follows.AddRange(new[] { hikari.PlayerId, souma.PlayerId });
            hikari.Follows.Add(me.PlayerId);
            Tab("FriendIcon", "FriendWindow");
            Assert.Contains("\"フレンド\"", Host.Show("FriendWindow/Header"));

            Tap("FriendWindow/FollowButton");
            // Waiting for the second followed name means the follow list has finished filling
            // before the row and count assertions read it.
            Wait("ソウマ");
            Assert.Contains("ヒカリ", Plates("FriendFollowWindow"));
            // Only hikari follows back, so the mutual count reads 1; the limit label reads 2／20
            // because two players are followed.
            Assert.Contains("Value \"1\"", Host.Show("FriendFollowWindow/EachFollowNum"));
            Assert.Contains("\"2／20\"", Host.Show("FriendFollowWindow/FollowAbleNum"));
            Tap("FriendFollowWindow/Header/WindowHeader/BackButton");

            Tap("FriendWindow/FollowerButton");
            WaitOpen("FriendFollowerWindow");
            Assert.Contains("ヒカリ", Plates("FriendFollowerWindow"));
            // Souma is followed by me but does not follow me, so souma must not appear among the
            // followers.
            Assert.DoesNotContain("ソウマ", Plates("FriendFollowerWindow"));
            Assert.Contains("Value \"1\"", Host.Show("FriendFollowerWindow/FollowerNum"));
            Tap("FriendFollowerWindow/Header/WindowHeader/BackButton");

            Tap("FriendWindow/EachFollowButton");
            WaitOpen("FriendEachFollowWindow");
            Assert.Contains("ヒカリ", Plates("FriendEachFollowWindow"));
            Assert.DoesNotContain("ソウマ", Plates("FriendEachFollowWindow"));
            Assert.Empty(World.Errors);
        }

        [Fact]
        public void UnfollowingRemovesTheRowAndAnEmptyListClosesTheWindow()
        {
            Players();
            me.Follows.Add(souma.PlayerId);
            Menu("FollowButton", "FriendFollowWindow");
            // Taps the only plate, which asks to confirm the unfollow; the negative button must
            // leave the single follow in place.
            Tap("FriendFollowWindow/List/FriendUserProfilePlate(Clone)");
            Wait("フォローを解除しますか？");
            Tap("UserProfileTwoButtonDialog/NegativeButton");
            Assert.Single(me.Follows);

            // The second attempt confirms the unfollow, so the follow list is left empty and the
            // no-follows message appears.
            Tap("FriendFollowWindow/List/FriendUserProfilePlate(Clone)");
            Tap("UserProfileTwoButtonDialog/PositiveButton");
            Wait("フォローしているプレイヤーはいません。");
            Assert.Empty(me.Follows);
            Assert.DoesNotContain("ソウマ", Plates("FriendFollowWindow"));
            Tap("SingleButtonDialog/PositiveButton");
            // Dismissing that message closes the follow window itself, which must happen within
            // RunUntil's limit of 5.
            Assert.True(Host.RunUntil(() => Host.Find("FriendFollowWindow") == null, 5));

            // no followers at all: the message, then the window closes
            Menu("FollowerButton", "FriendFollowerWindow");
            Wait("フォロワーはいません。");
            Tap("SingleButtonDialog/PositiveButton");
            Assert.True(Host.RunUntil(() => Host.Find("FriendFollowerWindow") == null, 5));
        }

        [Fact]
        public void FollowingBackAFollowerStopsAtTheFollowLimit()
        {
            Players();
            hikari.Follows.Add(me.PlayerId);
            souma.Follows.Add(me.PlayerId);
            // A limit of 1 lets the first follow-back succeed and makes the second one fail.
            me.User["max_follow_num"] = 1;
            Menu("FollowerButton", "FriendFollowerWindow");
            Tap("FriendFollowerWindow/List/FriendUserProfilePlate(Clone)");
            Tap("UserProfileTwoButtonDialog/PositiveButton");
            Assert.True(Host.RunUntil(() => me.Follows.Count == 1, 5));
            Host.RunFrames(3);
            // Counts the List's direct children after a few frames: one plate remains out of the
            // two followers.
            Assert.Single(Host.Find("FriendFollowerWindow/List").transform.Cast<UnityEngine.Transform>());

            Tap("FriendFollowerWindow/List/FriendUserProfilePlate(Clone)");
            Tap("UserProfileTwoButtonDialog/PositiveButton");
            // The second follow-back would exceed the limit of 1, so the limit message is shown
            // and Follows keeps its single id.
            Wait("フォローできる人数の上限に達しています。");
            Assert.Single(me.Follows);
        }

        [Fact]
        public void SearchingByIdOffersToFollowAFoundPlayer()
        {
            Players();
            Menu("IdSearchButton", "FriendIdSearchWindow");
            // The search window displays the logged-in player's own id.
            Assert.Contains(me.PlayerId, Host.Show("FriendIdSearchWindow/PlayerId"));

            // Types an id into the input, presses search and waits for the expected text, which is
            // either a message or the follow prompt.
            void Search(string id, string shown)
            {
                Host.Type("FriendIdSearchWindow/Input", id);
                Tap("FriendIdSearchWindow/SearchButton");
                Wait(shown);
            }
            // A 5-digit id fails the 9-digit length check. Both the player's own id and an unknown
            // 9-digit id are reported as not found.
            Search("12345", "プレイヤーIDは9桁で入力してください。");
            Tap("SingleButtonDialog/PositiveButton");
            Search(me.PlayerId, "プレイヤーが見つかりません。");
            Tap("SingleButtonDialog/PositiveButton");
            Search("999999999", "プレイヤーが見つかりません。");
            Tap("SingleButtonDialog/PositiveButton");

            // A found player who is not yet followed gets a follow prompt; accepting adds exactly
            // that id and closes the search window.
            Search(souma.PlayerId, "フォローしますか？");
            Assert.Contains("ソウマ", Host.Show("UserProfileTwoButtonDialog"));
            Tap("UserProfileTwoButtonDialog/PositiveButton");
            Assert.True(Host.RunUntil(() => Host.Find("FriendIdSearchWindow") == null, 5));
            Assert.Equal(new[] { souma.PlayerId }, me.Follows);

            Menu("IdSearchButton", "FriendIdSearchWindow");
            // Searching the same player again shows the already-followed message in a
            // single-button profile dialog instead of a prompt.
            Search(souma.PlayerId, "すでにフォローしているプレイヤーです。");
            Assert.Contains("ソウマ", Host.Show("UserProfileSingleButtonDialog"));
        }
    }
}
