// Card and deck routes of the game server stand-in: evolution, conversion to craft points, sale,
// crafting, and deck name, ace and card changes. Prices, points and recipes come from the same
// master data the client has (Resources/Master/master.sql beside the program).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Data.Sqlite;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class Server
    {
        /// <summary>The master data file the server reads its card prices and recipes from.</summary>
        public string MasterSqlPath = Path.Combine(AppContext.BaseDirectory, "Resources", "Master", "master.sql");
        SqliteConnection master;

        /// <summary>The rows of a query on the master data, each as column → value.</summary>
        List<Dictionary<string, object>> Master(string sql, params (string name, object value)[] args)
        {
            if (master == null)
            {
                master = new SqliteConnection("Data Source=:memory:");
                master.Open();
                using (var create = master.CreateCommand())
                {
                    create.CommandText = File.ReadAllText(MasterSqlPath);
                    create.ExecuteNonQuery();
                }
            }
            using (var cmd = master.CreateCommand())
            {
                cmd.CommandText = sql;
                foreach (var (name, value) in args) cmd.Parameters.AddWithValue(name, value);
                var rows = new List<Dictionary<string, object>>();
                using (var r = cmd.ExecuteReader())
                    while (r.Read()) rows.Add(Enumerable.Range(0, r.FieldCount).ToDictionary(r.GetName, r.GetValue));
                return rows;
            }
        }

        /// <summary>The card's sell group row (price, ether, craft), or null for an unknown card.</summary>
        Dictionary<string, object> SellGroup(string cardId)
        {
            return Master("SELECT s.* FROM card c JOIN sell_group s ON s.sell_group = c.sell_group AND s.rarity = c.rarity WHERE c.card_id = $id", ("$id", cardId)).FirstOrDefault();
        }

        static JObject Card(Account a, string cardId) { return a.Cards.Children<JObject>().FirstOrDefault(c => (string)c["card_master_id"] == cardId); }
        static int CardNum(Account a, string cardId) { var c = Card(a, cardId); return c == null ? 0 : (int)c["num"]; }

        static void AddCard(Account a, string cardId, int n)
        {
            var c = Card(a, cardId);
            if (c == null) a.Cards.Add(c = new JObject { ["card_master_id"] = cardId, ["num"] = 0 });
            c["num"] = (int)c["num"] + n;
            if ((int)c["num"] <= 0) c.Remove();
        }

        static JObject Deck(Account a, string deckId) { return a.Decks.Children<JObject>().FirstOrDefault(d => d["id"].ToString() == deckId); }
        static List<string> DeckCards(JObject deck) { return ((string)deck["cards"]).Split(',').Where(x => x != "").ToList(); }

        /// <summary>The most copies of the card that any one deck holds: those copies cannot be spent.</summary>
        static int InDecks(Account a, string cardId)
        {
            return a.Decks.Children<JObject>().Select(d => DeckCards(d).Count(x => x == cardId)).DefaultIfEmpty(0).Max();
        }

        /// <summary>Takes the cards listed one id a copy, if each keeps one copy and the copies its decks hold; false otherwise.</summary>
        static bool TakeSpareCards(Account a, string cards)
        {
            var counts = (cards ?? "").Split(',').Where(x => x != "").GroupBy(x => x).ToList();
            if (counts.Count == 0 || counts.Any(g => CardNum(a, g.Key) - g.Count() < Math.Max(1, InDecks(a, g.Key)))) return false;
            foreach (var g in counts) AddCard(a, g.Key, -g.Count());
            return true;
        }

        static void AddUser(Account a, string key, int n) { a.User[key] = (int)a.User[key] + n; }

        /// <summary>Cards into craft points (ether), by the sell group of each card.</summary>
        [Route("card/analysis")]
        object CardAnalysis(Account a, Dictionary<string, string> form)
        {
            form.TryGetValue("cards", out var cards);
            var ids = (cards ?? "").Split(',').Where(x => x != "").ToList();
            if (ids.Any(id => SellGroup(id) == null) || !TakeSpareCards(a, cards)) return new { success = false };
            var ether = ids.Sum(id => Convert.ToInt32(SellGroup(id)["ether"]));
            AddUser(a, "ether", ether);
            return new { success = true, ether = (int)a.User["ether"] };
        }

        /// <summary>Cards into gold, by the sell group's price.</summary>
        [Route("card/sell")]
        object CardSell(Account a, Dictionary<string, string> form)
        {
            form.TryGetValue("cards", out var cards);
            var ids = (cards ?? "").Split(',').Where(x => x != "").ToList();
            if (ids.Any(id => SellGroup(id) == null || Convert.ToInt32(SellGroup(id)["price"]) <= 0) || !TakeSpareCards(a, cards)) return new { success = false };
            AddUser(a, "gold", ids.Sum(id => Convert.ToInt32(SellGroup(id)["price"])));
            return new { success = true, gold = (int)a.User["gold"] };
        }

        /// <summary>One card for the craft points its sell group asks.</summary>
        [Route("card/craft")]
        object CardCraft(Account a, Dictionary<string, string> form)
        {
            form.TryGetValue("card_id", out var cardId);
            var group = SellGroup(cardId);
            var need = group == null ? 0 : Convert.ToInt32(group["craft"]);
            if (need <= 0 || (int)a.User["ether"] < need) return new { success = false };
            AddUser(a, "ether", -need);
            AddCard(a, cardId, 1);
            return new { success = true };
        }

        /// <summary>A recipe: its gold and materials (cards beyond the copies in decks, or items) for one evolved card.</summary>
        [Route("card/evolution")]
        object CardEvolution(Account a, Dictionary<string, string> form)
        {
            form.TryGetValue("recipe_id", out var recipeId);
            var recipe = Master("SELECT * FROM card_alchemy WHERE recipe_id = $id", ("$id", recipeId ?? "")).FirstOrDefault();
            if (recipe == null || (int)a.User["gold"] < Convert.ToInt32(recipe["gold"])) return new { success = false };
            var materials = Enumerable.Range(1, 4).Select(i => ((string)recipe["material_id" + i], Convert.ToInt32(recipe["material_amount" + i])))
                .Where(m => m.Item1 != "").ToList();
            foreach (var (id, amount) in materials)
            {
                var have = id.Contains("card") ? CardNum(a, id) - InDecks(a, id) : (int?)a.Items[id] ?? 0;
                if (have < amount) return new { success = false };
            }
            foreach (var (id, amount) in materials)
            {
                if (id.Contains("card")) AddCard(a, id, -amount);
                else a.Items[id] = (int)a.Items[id] - amount;
            }
            AddUser(a, "gold", -Convert.ToInt32(recipe["gold"]));
            AddCard(a, (string)recipe["evolve_card_id"], 1);
            return new { success = true };
        }

        [Route("deck/name_change")]
        object DeckNameChange(Account a, Dictionary<string, string> form)
        {
            form.TryGetValue("deck_id", out var deckId);
            form.TryGetValue("name", out var name);
            var deck = Deck(a, deckId);
            if (deck == null || !ValidName(name)) return new { success = false };
            deck["deck_name"] = name;
            return new { success = true };
        }

        /// <summary>The ace must be one of the deck's cards.</summary>
        [Route("deck/leader_card_change")]
        object DeckLeaderCardChange(Account a, Dictionary<string, string> form)
        {
            form.TryGetValue("deck_id", out var deckId);
            form.TryGetValue("card_id", out var cardId);
            var deck = Deck(a, deckId);
            if (deck == null || !DeckCards(deck).Contains(cardId)) return new { success = false };
            deck["leader_card_id"] = cardId;
            return new { success = true };
        }

        /// <summary>The deck chosen for battle, one of the account's, becomes its current deck (sent at login and on its profile plate).</summary>
        [Route("deck/current_change")]
        object DeckCurrentChange(Account a, Dictionary<string, string> form)
        {
            form.TryGetValue("deck_id", out var deckId);
            var deck = Deck(a, deckId);
            if (deck == null) return new { success = false };
            a.CurrentDeckId = (int)deck["id"];
            return new { success = true };
        }

        /// <summary>New cards for a deck, as many as it had, each owned and within its limit a deck; an ace that left becomes the first card.</summary>
        [Route("deck/save")]
        object DeckSave(Account a, Dictionary<string, string> form)
        {
            form.TryGetValue("deck_id", out var deckId);
            form.TryGetValue("cards", out var cards);
            var deck = Deck(a, deckId);
            var ids = (cards ?? "").Split(',').Where(x => x != "").ToList();
            if (deck == null || ids.Count != DeckCards(deck).Count) return new { success = false };
            foreach (var g in ids.GroupBy(x => x))
            {
                var limit = Master("SELECT card_limit FROM card WHERE card_id = $id", ("$id", g.Key)).FirstOrDefault();
                if (limit == null || CardNum(a, g.Key) < g.Count() || Convert.ToInt32(limit["card_limit"]) < g.Count()) return new { success = false };
            }
            deck["cards"] = string.Join(",", ids);
            if (!ids.Contains((string)deck["leader_card_id"])) deck["leader_card_id"] = ids[0];
            return new { success = true };
        }
    }
}
