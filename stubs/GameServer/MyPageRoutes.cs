// The my page's routes of the game server stand-in: information list, presents (delete, lock,
// receipt), mission rewards and the store purchase; and what a new account starts with there.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class Server
    {
        /// <summary>The presents a new account finds in its box.</summary>
        public List<JObject> StartingPresents = new List<JObject>
        {
            Present("1", "ようこそ！", "ゲームを始めてくれてありがとう！\nジェムをプレゼントします。", "gem_free", 100),
            Present("2", "スタートダッシュ", "ゴールドをプレゼントします。", "gold", 1000),
            Present("3", "カードプレゼント", "新しいカードをプレゼントします。", "card_011", 1),
        };

        /// <summary>The missions a new account has: open ones in progress (1), one done and not yet received (2).</summary>
        public List<JObject> StartingMissions = new List<JObject>
        {
            Mission("achieve_001", 1), Mission("normal_001", 1), Mission("normal_002", 2), Mission("event_001", 1),
        };

        /// <summary>Each mission's reward (id, amount), as the master data has it.</summary>
        public Dictionary<string, KeyValuePair<string, int>> MissionRewards = new Dictionary<string, KeyValuePair<string, int>>
        {
            { "normal_001", new KeyValuePair<string, int>("gold", 500) }, { "normal_002", new KeyValuePair<string, int>("gem_free", 10) },
            { "normal_003", new KeyValuePair<string, int>("item_003", 1) }, { "achieve_001", new KeyValuePair<string, int>("gem_free", 50) },
            { "achieve_002", new KeyValuePair<string, int>("gold", 1000) }, { "achieve_003", new KeyValuePair<string, int>("ether", 100) },
            { "event_001", new KeyValuePair<string, int>("medal", 10) }, { "event_002", new KeyValuePair<string, int>("gem_free", 30) },
        };

        /// <summary>The store products: stones paid for and given free with each.</summary>
        public Dictionary<string, KeyValuePair<int, int>> StoreProducts = new Dictionary<string, KeyValuePair<int, int>>
        {
            { "gem_001", new KeyValuePair<int, int>(60, 0) }, { "gem_002", new KeyValuePair<int, int>(250, 50) },
            { "gem_003", new KeyValuePair<int, int>(1000, 200) },
        };

        readonly HashSet<string> purchaseTransactions = new HashSet<string>();

        static JObject Present(string id, string title, string description, string itemId, int num)
        {
            return new JObject
            {
                ["present_id"] = id, ["title"] = title, ["description"] = description, ["item_id"] = itemId, ["num"] = num,
                ["lock_flag"] = 0, ["receive_flag"] = 0,
            };
        }

        static JObject Mission(string id, int state)
        {
            return new JObject { ["mission_id"] = id, ["state"] = state, ["open_at"] = "2020-01-01T00:00:00" };
        }

        static List<JObject> DefaultInformation()
        {
            return new List<JObject>
            {
                InformationEntry("1", "サービス開始のお知らせ", "本日よりサービスを開始しました。", 1, "", "2020-01-01 00:00:00"),
                InformationEntry("2", "定期メンテナンスのお知らせ", "毎週水曜日の15時から17時までメンテナンスを行います。", 2, "", "2020-01-02 00:00:00"),
                InformationEntry("3", "イベント開催中！", "イベントクエストを遊んでメダルを集めよう。", 4, "banner_event_01", "2020-01-03 00:00:00"),
            };
        }

        /// <summary>An information entry shown from its start until 2099.</summary>
        public static JObject InformationEntry(string id, string title, string description, int category, string image, string updatedAt)
        {
            return new JObject
            {
                ["information_id"] = id, ["title"] = title, ["title_img"] = image, ["description"] = description, ["num"] = int.Parse(id),
                ["category"] = category, ["created_at"] = updatedAt, ["update_at"] = updatedAt, ["start_at"] = updatedAt, ["end_at"] = "2099-12-31 23:59:59",
            };
        }

        /// <summary>The entries updated after the given one (all of them for "0" or an unknown id).</summary>
        [Route("user/information_list")]
        object InformationList(Account a, Dictionary<string, string> form)
        {
            form.TryGetValue("information_id", out var id);
            var known = Information.FirstOrDefault(x => (string)x["information_id"] == id);
            var after = known == null ? "" : (string)known["update_at"];
            return new { success = true, information_list = Information.Where(x => string.CompareOrdinal((string)x["update_at"], after) > 0) };
        }

        IEnumerable<JObject> PresentsOf(Account a, string ids)
        {
            var wanted = (ids ?? "").Split(',');
            return a.Presents.Cast<JObject>().Where(p => wanted.Contains((string)p["present_id"])).ToList();
        }

        /// <summary>Deletes received, unlocked presents.</summary>
        [Route("user/present_delete")]
        object PresentDelete(Account a, Dictionary<string, string> form)
        {
            form.TryGetValue("present_ids", out var ids);
            var deleted = PresentsOf(a, ids).Where(p => (int)p["receive_flag"] == 1 && (int)p["lock_flag"] == 0).ToList();
            foreach (var p in deleted) p.Remove();
            return new { success = deleted.Count > 0 };
        }

        /// <summary>Locks a present, or unlocks a locked one.</summary>
        [Route("user/present_lock")]
        object PresentLock(Account a, Dictionary<string, string> form)
        {
            form.TryGetValue("present_id", out var id);
            var present = PresentsOf(a, id).FirstOrDefault();
            if (present == null) return new { success = false };
            present["lock_flag"] = (int)present["lock_flag"] > 0 ? 0 : 1;
            return new { success = true };
        }

        /// <summary>Receives unreceived presents and gives their items.</summary>
        [Route("user/present_receipt")]
        object PresentReceipt(Account a, Dictionary<string, string> form)
        {
            form.TryGetValue("present_ids", out var ids);
            var received = PresentsOf(a, ids).Where(p => (int)p["receive_flag"] == 0).ToList();
            foreach (var p in received)
            {
                p["receive_flag"] = 1;
                Give(a, (string)p["item_id"], (int)p["num"]);
            }
            return new { success = received.Count > 0 };
        }

        /// <summary>Receives a done mission's reward.</summary>
        [Route("user/mission_receipt")]
        object MissionReceipt(Account a, Dictionary<string, string> form)
        {
            form.TryGetValue("mission_id", out var id);
            var mission = a.Missions.Cast<JObject>().FirstOrDefault(m => (string)m["mission_id"] == id);
            if (mission == null || (int)mission["state"] != 2 || !MissionRewards.TryGetValue(id, out var reward)) return new { success = false };
            mission["state"] = 3;
            Give(a, reward.Key, reward.Value);
            return new { success = true };
        }

        /// <summary>Checks a store receipt ({"json": {"productId", "orderId"...}, "signature"}) once and gives its stones.</summary>
        [Route("shop/purchase")]
        object ShopPurchase(Account a, Dictionary<string, string> form)
        {
            form.TryGetValue("receipt", out var receipt);
            form.TryGetValue("signature", out var signature);
            form.TryGetValue("transaction_id", out var transaction);
            JObject json;
            try { json = JObject.Parse(receipt ?? ""); }
            catch (Newtonsoft.Json.JsonReaderException) { return new { success = false }; }
            var productId = (string)json["productId"];
            if (string.IsNullOrEmpty(signature) || string.IsNullOrEmpty(transaction) || productId == null
                || !StoreProducts.TryGetValue(productId, out var stones) || !purchaseTransactions.Add(transaction))
                return new { success = false };
            a.User["gem_payment"] = (int)a.User["gem_payment"] + stones.Key;
            a.User["gem_free"] = (int)a.User["gem_free"] + stones.Value;
            return new { success = true, gem_free = (int)a.User["gem_free"], gem_payment = (int)a.User["gem_payment"] };
        }

        /// <summary>Gives an item by its id, as the client's ReceiveManager does.</summary>
        static void Give(Account a, string itemId, int num)
        {
            if (itemId == "gold" || itemId == "ether" || itemId == "gem_free" || itemId == "gem_payment")
                a.User[itemId] = (int)a.User[itemId] + num;
            else if (itemId.StartsWith("medal"))
            {
                var partner = a.Partners.Cast<JObject>().First(p => (string)p["partner_id"] == (string)a.User["partner_id"]);
                partner["medal"] = (int)partner["medal"] + num;
            }
            else if (itemId.StartsWith("card"))
            {
                var card = a.Cards.Cast<JObject>().FirstOrDefault(c => (string)c["card_master_id"] == itemId);
                if (card == null) a.Cards.Add(new JObject { ["card_master_id"] = itemId, ["num"] = num });
                else card["num"] = (int)card["num"] + num;
            }
            else if (itemId.StartsWith("partner"))
            {
                if (!a.Partners.Any(p => (string)p["partner_id"] == itemId))
                    a.Partners.Add(new JObject { ["partner_id"] = itemId, ["costume_id"] = "001", ["medal"] = 0 });
            }
            else if (itemId.StartsWith("costume")) a.CostumeItems[itemId] = ((int?)a.CostumeItems[itemId] ?? 0) + num;
            else if (itemId.StartsWith("item")) a.Items[itemId] = ((int?)a.Items[itemId] ?? 0) + num;
            else if (itemId.StartsWith("title")) a.Titles.Add(itemId);
        }
    }
}
