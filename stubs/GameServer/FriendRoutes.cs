// Friend routes of the game server stand-in: each account follows other players by player id;
// lists, search and follow/unfollow are answered from those follows.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class Account
    {
        /// <summary>Player ids this player follows, in the order followed.</summary>
        public List<string> Follows = new List<string>();
        public DateTime LastLogin;
    }

    public partial class Server
    {
        /// <summary>Another player as this one sees them: state 0 none, 1 followed, 2 mutual, 3 follower.</summary>
        JObject Profile(Account me, Account other)
        {
            bool follows = me.Follows.Contains(other.PlayerId), followed = other.Follows.Contains(me.PlayerId);
            var deck = other.Decks.FirstOrDefault(d => (int)d["id"] == other.CurrentDeckId);
            return new JObject
            {
                ["player_id"] = other.PlayerId, ["name"] = other.User["name"], ["title_id"] = other.Titles.FirstOrDefault(), ["rank"] = other.User["rank"],
                ["main_card_id"] = deck?["leader_card_id"], ["partner_id"] = other.User["partner_id"], ["costume_id"] = "001",
                ["login_at"] = other.LastLogin.ToString("yyyy/MM/dd HH:mm"), ["state"] = follows && followed ? 2 : follows ? 1 : followed ? 3 : 0,
                ["rank_match_rank"] = 0,
            };
        }

        IEnumerable<Account> Followers(Account me) { return accounts.Values.Where(a => a.Follows.Contains(me.PlayerId)); }

        [Route("friend/follow_list")]
        object FollowList(Account a, Dictionary<string, string> form)
        {
            return new { follow_list = a.Follows.Select(id => Profile(a, accounts[id])) };
        }

        [Route("friend/follower_list")]
        object FollowerList(Account a, Dictionary<string, string> form)
        {
            var followers = Followers(a).ToList();
            return new { follower_list = followers.Select(f => Profile(a, f)), follower_count = followers.Count };
        }

        [Route("friend/mutual_follower_list")]
        object MutualFollowerList(Account a, Dictionary<string, string> form)
        {
            return new { each_follow_list = Followers(a).Where(f => a.Follows.Contains(f.PlayerId)).Select(f => Profile(a, f)) };
        }

        /// <summary>State 1: no such player (or oneself), 2: already followed, 0: can be followed.</summary>
        [Route("friend/follow_search")]
        object FollowSearch(Account a, Dictionary<string, string> form)
        {
            form.TryGetValue("player_id", out var id);
            if (id == null || id == a.PlayerId || !accounts.TryGetValue(id, out var other)) return new { state = 1 };
            return new { state = a.Follows.Contains(id) ? 2 : 0, profile_data = Profile(a, other) };
        }

        /// <summary>Follows up to the account's max_follow_num players.</summary>
        [Route("friend/follow")]
        object Follow(Account a, Dictionary<string, string> form)
        {
            form.TryGetValue("player_id", out var id);
            if (id == null || id == a.PlayerId || !accounts.ContainsKey(id)) throw new ArgumentException("player_id");
            if (!a.Follows.Contains(id))
            {
                if (a.Follows.Count >= (int)a.User["max_follow_num"]) return new { success = false, follow_count = a.Follows.Count };
                a.Follows.Add(id);
            }
            a.User["follow_count"] = a.Follows.Count;
            return new { success = true, follow_count = a.Follows.Count };
        }

        [Route("friend/unfollow")]
        object Unfollow(Account a, Dictionary<string, string> form)
        {
            form.TryGetValue("player_id", out var id);
            a.Follows.Remove(id);
            a.User["follow_count"] = a.Follows.Count;
            return new { success = true, follow_count = a.Follows.Count };
        }
    }
}
