// Friend and room routes of the game server stand-in: each account follows other players by player
// id, and lists, search and follow/unfollow are answered from those follows; room match ids, rank
// match point rewards and the partner shown to others.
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

        /// <summary>The rank match point rewards: reward id → points needed, item and amount.</summary>
        public Dictionary<string, (int point, string item, int num)> RankMatchRewards = new Dictionary<string, (int, string, int)>
        {
            { "rp_001", (100, "gold", 1000) }, { "rp_002", (300, "gem_free", 50) }, { "rp_003", (600, "item_003", 1) },
            { "rp_101", (100, "gold", 500) }, { "rp_102", (300, "gem_free", 30) },
        };
        readonly HashSet<string> roomIds = new HashSet<string>();

        /// <summary>A new five-digit room id for a room match.</summary>
        [Route("room/create_room")]
        object CreateRoom(Account a, Dictionary<string, string> form)
        {
            string id;
            do id = random.Next(100000).ToString("00000"); while (!roomIds.Add(id));
            return new { success = true, room_id = id };
        }

        /// <summary>A reward the player's gained points reach, not taken before.</summary>
        [Route("room/reward_receive")]
        object RewardReceive(Account a, Dictionary<string, string> form)
        {
            form.TryGetValue("reward_ids", out var rewardId);
            form.TryGetValue("rank_match_id", out var rankMatchId);
            var entry = a.RankMatches.OfType<JObject>().FirstOrDefault(m => (string)m["rank_match_id"] == rankMatchId);
            if (rewardId == null || entry == null || !RankMatchRewards.TryGetValue(rewardId, out var reward) || (int)entry["gain_point"] < reward.point
                || entry["receive_reward_ids"].Any(r => (string)r == rewardId))
                throw new ArgumentException("reward");
            ((JArray)entry["receive_reward_ids"]).Add(rewardId);
            Give(a, reward.item, reward.num);
            return new { success = true };
        }

        [Route("user/partner_change")]
        object PartnerChange(Account a, Dictionary<string, string> form)
        {
            form.TryGetValue("partner_id", out var id);
            if (!a.Partners.Any(p => (string)p["partner_id"] == id)) return new { success = false };
            a.User["partner_id"] = id;
            return new { success = true };
        }
    }
}
