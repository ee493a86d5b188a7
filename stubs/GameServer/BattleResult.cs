// The game server stand-in's battle-result route: the result screen sends how a battle ended, and the
// server answers with the experience, gold, rewards and rank match points it gives for it, and keeps
// them on the account, with the player's record (battles, wins, the rank match's winning streaks).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class Account
    {
        public HashSet<string> ClearedQuests = new HashSet<string>();
        /// <summary>The record the action data carries: battles, wins, the rank match's wins and winning streaks.</summary>
        public JObject Actions = new JObject();

        public int Action(string key) { return (int?)Actions[key] ?? 0; }
        public void Count(string key) { Actions[key] = Action(key) + 1; }
    }

    public partial class Server
    {
        /// <summary>What a quest win gives; the speed-clear reward needs at most SpeedClearTurn turns, the no-continue one no continue.</summary>
        public int QuestExp = 60, QuestGold = 300, QuestMedal = 3, SpeedClearTurn = 10;
        public JObject ClearReward = Reward("gold", "gold", 100), SpeedClearReward = Reward("item_001", "item", 1), NoContinueReward = Reward("gem_free", "gem", 5);
        public List<JObject> QuestDrops = new List<JObject> { Reward("card_001", "card", 1), Reward("item_001", "item", 2) };
        public List<JObject> QuestRareDrops = new List<JObject> { Reward("card_009", "card", 1) };
        /// <summary>The EX quest a quest's first clear brings out.</summary>
        public Dictionary<string, string> ExQuests = new Dictionary<string, string> { { "story_002", "ex_001" } };
        /// <summary>Experience for any other battle, and the rank match points a win adds and a loss takes (not below 0).</summary>
        public int WinExp = 30, LoseExp = 10, RankWinPoint = 100, RankLosePoint = 50;

        public static JObject Reward(string item, string type, int num) { return new JObject { ["item"] = item, ["type"] = type, ["num"] = num }; }

        [Route("battle/result")]
        object BattleResult(Account a, Dictionary<string, string> form)
        {
            string Arg(string key) { return form.TryGetValue(key, out var v) ? v : ""; }
            bool win = Arg("result") == "Win";
            int prevExp = (int)a.User["exp"], exp = win ? WinExp : LoseExp;
            a.Count("play_count");
            if (win) a.Count("win_count");
            var res = new JObject { ["prev_exp"] = prevExp };
            if (Arg("battle_mode") == "Quest" && win)
            {
                exp = QuestExp;
                var quest = Arg("quest_id");
                bool first = a.ClearedQuests.Add(quest);
                int.TryParse(Arg("turn"), out var turn);
                var speed = turn <= SpeedClearTurn ? SpeedClearReward : null;
                var noContinue = Arg("continue_count") == "0" ? NoContinueReward : null;
                foreach (var r in new[] { ClearReward, speed, noContinue }.Where(r => r != null).Concat(QuestDrops).Concat(QuestRareDrops)) Give(a, r);
                a.User["gold"] = (int)a.User["gold"] + QuestGold;
                var partner = a.Partners.FirstOrDefault(p => (string)p["partner_id"] == (string)a.User["partner_id"]);
                if (partner != null) partner["medal"] = (int)partner["medal"] + QuestMedal;
                res["gold"] = QuestGold;
                res["medal"] = QuestMedal;
                res["clear_reward"] = ClearReward;
                res["speed_clear_reward"] = speed;
                res["no_continue_reward"] = noContinue;
                res["first_clear"] = first;
                res["drop_rewards"] = new JArray(QuestDrops);
                res["rare_drop_rewards"] = new JArray(QuestRareDrops);
                res["ex_quest_id"] = first && ExQuests.TryGetValue(quest, out var ex) ? ex : "";
            }
            else if (Arg("battle_mode") == "RankMatch")
            {
                var id = Arg("rank_match_id");
                var entry = a.RankMatches.OfType<JObject>().FirstOrDefault(m => (string)m["rank_match_id"] == id);
                if (entry == null)
                {
                    entry = new JObject { ["rank_match_id"] = id, ["point"] = 0, ["gain_point"] = 0, ["receive_reward_ids"] = new JArray() };
                    a.RankMatches.Add(entry);
                }
                int point = (int)entry["point"], get = win ? RankWinPoint : Arg("result") == "Lose" ? -Math.Min(RankLosePoint, point) : 0;
                entry["point"] = point + get;
                entry["gain_point"] = (int)entry["gain_point"] + Math.Max(get, 0);
                a.Count("rank_play_count");
                if (win)
                {
                    a.Count("rank_win_count");
                    a.Count("rank_succession");
                }
                else a.Actions["rank_succession"] = 0;
                a.Actions["highest_rank_succession"] = Math.Max(a.Action("rank_succession"), a.Action("highest_rank_succession"));
                res["prev_point"] = point;
                res["get_point"] = get;
            }
            a.User["exp"] = prevExp + exp;
            res["get_exp"] = exp;
            return res;
        }

        /// <summary>Adds the reward to the account by its type: gold, free gems, a card or an item.</summary>
        static void Give(Account a, JObject reward)
        {
            string item = (string)reward["item"], type = (string)reward["type"];
            int num = (int)reward["num"];
            if (type == "gold") a.User["gold"] = (int)a.User["gold"] + num;
            else if (type == "gem") a.User["gem_free"] = (int)a.User["gem_free"] + num;
            else if (type == "card")
            {
                var card = a.Cards.OfType<JObject>().FirstOrDefault(c => (string)c["card_master_id"] == item);
                if (card == null) a.Cards.Add(new JObject { ["card_master_id"] = item, ["num"] = num });
                else card["num"] = (int)card["num"] + num;
            }
            else a.Items[item] = (a.Items[item] == null ? 0 : (int)a.Items[item]) + num;
        }
    }
}
