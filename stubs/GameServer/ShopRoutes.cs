// Shop routes of the game server stand-in beside the store purchase: packs bought with stones,
// their cards drawn from the pack's pool.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class Server
    {
        /// <summary>Packs on sale: price of one pack, of the half-price pack (0: none), of a box, and packs in a box; each pack holds PackSize cards.</summary>
        public Dictionary<string, (int price, int half, int box, int amount)> Packs = new Dictionary<string, (int, int, int, int)>
        {
            { "pack_001", (100, 0, 1000, 5) }, { "pack_002", (150, 75, 1500, 5) },
        };
        public int PackSize = 5;
        /// <summary>The cards a pack can hold, by pack id, each with its weight in the draw.</summary>
        public Dictionary<string, Dictionary<string, int>> PackPools = new Dictionary<string, Dictionary<string, int>>
        {
            { "pack_001", Enumerable.Range(1, 24).ToDictionary(i => "card_" + i.ToString("000"), i => 1) },
            { "pack_002", Enumerable.Range(1, 24).ToDictionary(i => "card_" + i.ToString("000"), i => 1) },
        };
        /// <summary>A pack or a box bought with free ("Free…") or paid ("Share…") stones: the stones are taken and the drawn cards added.</summary>
        [Route("pack/buy")]
        object PackBuy(Account a, Dictionary<string, string> form)
        {
            form.TryGetValue("pack_id", out var packId);
            form.TryGetValue("type", out var type);
            if (packId == null || !Packs.TryGetValue(packId, out var pack)) throw new ArgumentException("pack");
            var cost = type == "FreePack" || type == "SharePack" ? pack.price : type == "FreeBox" || type == "ShareBox" ? pack.box : type == "ShareHalf" ? pack.half : 0;
            if (cost <= 0) throw new ArgumentException("type");
            var stone = type.StartsWith("Free") ? "gem_free" : "gem_payment";
            if ((int)a.User[stone] < cost) return new { success = false };
            a.User[stone] = (int)a.User[stone] - cost;
            var pool = PackPools[packId];
            var cards = new List<string>();
            for (int i = 0; i < (type.EndsWith("Box") ? pack.amount : 1) * PackSize; i++)
            {
                var n = random.Next(pool.Values.Sum());
                var card = pool.First(c => (n -= c.Value) < 0).Key;
                cards.Add(card);
                var owned = a.Cards.FirstOrDefault(c => (string)c["card_master_id"] == card);
                if (owned != null) owned["num"] = (int)owned["num"] + 1;
                else a.Cards.Add(new JObject { ["card_master_id"] = card, ["num"] = 1 });
            }
            return new { success = true, cards, gem_free = a.User["gem_free"], gem_payment = a.User["gem_payment"] };
        }
    }
}
