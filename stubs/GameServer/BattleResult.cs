// The game server stand-in's battle-result route: the result screen sends how a battle ended, and the
// server answers with the experience, gold, rewards and rank match points it gives for it, and keeps
// them (and the rank the experience reaches) on the account, with the player's record (battles, wins,
// the rank match's winning streaks).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class Account
    {
        /// <summary>Quests cleared, as type/id.</summary>
        public HashSet<string> ClearedQuests = new HashSet<string>();
        /// <summary>The record the action data carries: battles, wins, the rank match's wins and winning streaks.</summary>
        public JObject Actions = new JObject();

        public int Action(string key) { return (int?)Actions[key] ?? 0; }
        public void Count(string key) { Actions[key] = Action(key) + 1; }
    }

    public partial class Server
    {
        /// <summary>What a quest win gives besides its master rows: exp, medals, the main reward's amount, the speed-clear reward (within the difficulty's speed_clear_turn) and the no-continue reward.</summary>
        public int QuestExp = 60, QuestMedal = 3, MainRewardNum = 100;
        public JObject SpeedClearReward = Reward("item_001", "item", 1), NoContinueReward = Reward("gem_free", "gem", 5);
        /// <summary>The master table of each quest type.</summary>
        static readonly Dictionary<string, string> QuestTables = new Dictionary<string, string> { { "story", "story_quest" }, { "partner", "partner_quest" },
            { "event", "event_quest" }, { "daily", "daily_quest" }, { "ex", "ex_quest" }, { "scenario", "scenario_quest" } };
        /// <summary>The EX quest a quest's first clear brings out.</summary>
        public Dictionary<string, string> ExQuests = new Dictionary<string, string> { { "2", "ex_001" } };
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
                var row = QuestTables.TryGetValue(Arg("quest_type"), out var table)
                    ? Master("SELECT q.*, d.speed_clear_turn FROM " + table + " q JOIN quest_difficult d ON d.difficult_id = q.difficult_id WHERE q.quest_id = $id", ("$id", quest)).FirstOrDefault() : null;
                if (row == null) throw new ArgumentException("no quest " + quest);
                bool first = a.ClearedQuests.Add(Arg("quest_type") + "/" + quest);
                int.TryParse(Arg("turn"), out var turn);
                var main = RewardOf((string)row["main_reward"], MainRewardNum);
                var speed = turn <= Convert.ToInt32(row["speed_clear_turn"]) ? SpeedClearReward : null;
                var noContinue = Arg("continue_count") == "0" ? NoContinueReward : null;
                var firstReward = first && !string.IsNullOrEmpty((string)row["first_clear_reward"]) ? RewardOf((string)row["first_clear_reward"], Convert.ToInt32(row["first_clear_amount"])) : null;
                int.TryParse(Arg("drop_coin"), out var coins);
                int gold = coins * Convert.ToInt32(Master("SELECT amount FROM gold_type ORDER BY id LIMIT 1").First()["amount"]);
                List<JObject> Drops(string key) { return Arg(key).Split(',').Where(c => c != "").GroupBy(c => c).Select(c => Reward(c.Key, "card", c.Count())).ToList(); }
                var drops = Drops("drop_cards");
                var rareDrops = Drops("rare_drop_cards");
                foreach (var r in new[] { main, speed, noContinue, firstReward }.Where(r => r != null).Concat(drops).Concat(rareDrops)) Give(a, r);
                a.User["gold"] = (int)a.User["gold"] + gold;
                var partner = a.Partners.FirstOrDefault(p => (string)p["partner_id"] == (string)a.User["partner_id"]);
                if (partner != null) partner["medal"] = (int)partner["medal"] + QuestMedal;
                res["gold"] = gold;
                res["medal"] = QuestMedal;
                res["clear_reward"] = main;
                res["speed_clear_reward"] = speed;
                res["no_continue_reward"] = noContinue;
                res["first_clear"] = first;
                res["drop_rewards"] = new JArray(drops);
                res["rare_drop_rewards"] = new JArray(rareDrops);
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
            // the rank the new exp reaches (the last master row within it, as the client's result finds it) and its follow limit
            var rank = Master("SELECT rank, max_follow_num FROM user_rank WHERE total_exp <= $exp ORDER BY rank DESC LIMIT 1", ("$exp", prevExp + exp)).First();
            a.User["rank"] = Convert.ToInt32(rank["rank"]);
            a.User["max_follow_num"] = Convert.ToInt32(rank["max_follow_num"]);
            res["get_exp"] = exp;
            return res;
        }

        /// <summary>Free gems a quest's continue costs.</summary>
        public int ContinueCost = 10;

        [Route("battle/continue")]
        object BattleContinue(Account a, Dictionary<string, string> form)
        {
            int stones = (int)a.User["gem_free"];
            if (stones < ContinueCost) return new { success = false };
            a.User["gem_free"] = stones - ContinueCost;
            return new { success = true };
        }

        /// <summary>A master reward id as a reward: gold, gems, medals and tickets by their category, cards, else an item.</summary>
        static JObject RewardOf(string item, int num)
        {
            string type = item == "gold" || item == "medal" ? item : item.StartsWith("gem") ? "gem" : item.StartsWith("card_") ? "card" : "item";
            return Reward(item, type, num);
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
