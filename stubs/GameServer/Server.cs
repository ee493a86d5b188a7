// Plain stand-in for the game's server: an HttpListener on 127.0.0.1 with its state in memory.
// It serves the start-up files the title screen fetches (initialize, version, environment, tips)
// and the API routes the client calls, each answered from the request and the state.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    /// <summary>One player's account and data.</summary>
    public partial class Account
    {
        public string PlayerId, Name, Uuid, PassCode, SessionId;
        public int UserId, LoginId, LoginCount, CurrentDeckId;
        public JObject User;
        public JArray Cards = new JArray(), Decks = new JArray(), Partners = new JArray(), Presents = new JArray();
        public JArray Titles = new JArray(), Exchanges = new JArray(), Missions = new JArray(), RankMatches = new JArray();
        public JObject Items = new JObject(), CostumeItems = new JObject();
    }

    /// <summary>Marks a Server method (Account, form) → answer as the handler of an api/ path that needs a session.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class RouteAttribute : Attribute
    {
        public readonly string Path;
        public RouteAttribute(string path) { Path = path; }
    }

    public partial class Server : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>();
        readonly Random random = new Random();
        Thread thread;
        int nextUserId = 1;

        public int Port { get; private set; }
        public string BaseUrl { get { return "http://127.0.0.1:" + Port + "/"; } }
        /// <summary>The maintenance switch and its message, as the initialize file carries them.</summary>
        public bool Maintenance;
        public string MaintenanceMessage = "ただいまメンテナンス中です。\nしばらくお待ちください。";
        /// <summary>The oldest app version the server accepts.</summary>
        public string MinimumVersion = "1.0.0";
        public string StoreUrl = "market://details?id=com.example.game";
        /// <summary>The environment each released app version connects to; any other version has no version file.</summary>
        public Dictionary<string, string> VersionEnvironments = new Dictionary<string, string> { { "1.0.0", "prd" } };
        /// <summary>The tips the title screen loads into the master database.</summary>
        public List<Dictionary<string, string>> Tips = new List<Dictionary<string, string>>
        {
            new Dictionary<string, string> { { "title", "デッキ編成" }, { "description", "カードメニューからデッキを編成できます。" } },
            new Dictionary<string, string> { { "title", "ショップ" }, { "description", "ショップではカードパックを購入できます。" } },
            new Dictionary<string, string> { { "title", "フレンド" }, { "description", "フレンドとルームマッチで対戦できます。" } },
        };
        /// <summary>What a new account starts with: card ids and counts, the deck, the partner and items.</summary>
        public Dictionary<string, int> StartingCards = Enumerable.Range(1, 10).ToDictionary(i => "card_" + i.ToString("000"), i => 3);
        public string StartingPartnerId = "partner_001";
        public Dictionary<string, int> StartingItems = new Dictionary<string, int> { { "item_001", 2 }, { "item_003", 1 } };
        public Dictionary<string, int> StartingCostumeItems = new Dictionary<string, int> { { "costume_001", 1 } };
        public List<string> StartingTitles = new List<string> { "title_001" };
        /// <summary>The information entries every player's data carries (information_id, title, category, start_at...).</summary>
        public List<JObject> Information = DefaultInformation();

        public IEnumerable<Account> Accounts { get { lock (accounts) return accounts.Values.ToList(); } }

        /// <summary>Listens on 127.0.0.1 at that port, or at a free one for 0.</summary>
        public void Start(int port = 0)
        {
            Port = port != 0 ? port : FreePort();
            listener.Prefixes.Add(BaseUrl);
            listener.Start();
            thread = new Thread(Loop) { IsBackground = true, Name = "GameServer" };
            thread.Start();
        }

        static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            var port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        public void Stop()
        {
            if (listener.IsListening) listener.Stop();
            listener.Close();
        }
        public void Dispose() { Stop(); }

        void Loop()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = listener.GetContext(); }
                catch (Exception) { return; }
                ThreadPool.QueueUserWorkItem(_ => Handle(ctx));
            }
        }

        void Handle(HttpListenerContext ctx)
        {
            int status = 200;
            object body;
            try
            {
                var form = ReadForm(ctx.Request);
                lock (accounts) body = Route(ctx.Request.Url.AbsolutePath.TrimStart('/'), form, ctx.Request.Headers, ref status);
            }
            catch (Exception e)
            {
                status = 500;
                body = new { error = e.Message };
            }
            var bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(body));
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = "application/json; charset=utf-8";
            // one write with its length, not chunks: a trailing chunk would wait for the client's delayed ACK
            ctx.Response.ContentLength64 = bytes.Length;
            try { ctx.Response.OutputStream.Write(bytes, 0, bytes.Length); ctx.Response.Close(); }
            catch (Exception) { }
        }

        static Dictionary<string, string> ReadForm(HttpListenerRequest req)
        {
            var form = new Dictionary<string, string>();
            void Add(string query)
            {
                foreach (var pair in query.TrimStart('?').Split('&').Where(p => p.Length > 0))
                {
                    var kv = pair.Split(new[] { '=' }, 2);
                    form[Uri.UnescapeDataString(kv[0].Replace('+', ' '))] = kv.Length > 1 ? Uri.UnescapeDataString(kv[1].Replace('+', ' ')) : "";
                }
            }
            Add(req.Url.Query);
            if (req.HasEntityBody)
                using (var r = new StreamReader(req.InputStream, Encoding.UTF8)) Add(r.ReadToEnd());
            return form;
        }

        object Route(string path, Dictionary<string, string> form, System.Collections.Specialized.NameValueCollection headers, ref int status)
        {
            if (path == "initialize.json")
            {
                return new { min_version = MinimumVersion, store_url = StoreUrl, maintenance = Maintenance, maintenance_message = MaintenanceMessage };
            }
            if (path.StartsWith("version/"))
            {
                var version = Path.GetFileNameWithoutExtension(path);
                if (!VersionEnvironments.TryGetValue(version, out var env)) { status = 404; return new { }; }
                return new { environment = env };
            }
            if (path.StartsWith("environment/"))
                return new { url_api = BaseUrl + "api/", url_resource = BaseUrl + "resource/" };
            if (path == "resource/tips.json") return Tips;
            if (path.StartsWith("photon/")) return Photon(path.Substring(7), form);
            if (!path.StartsWith("api/")) { status = 404; return new { }; }

            switch (path.Substring(4))
            {
                case "main/ping":
                    return new { success = true };
                case "account/create":
                    return Create(form);
                case "account/login":
                    return Login(form, ref status);
                case "account/transfer":
                    return Transfer(form);
            }
            var account = accounts.Values.FirstOrDefault(a => a.SessionId != null && a.SessionId == headers["X-Session-Id"]);
            if (account == null) { status = 401; return new { error = "session" }; }
            switch (path.Substring(4))
            {
                case "user/data":
                    return UserData(account);
                case "user/transfer_code_issue":
                    account.PassCode = Code(12);
                    return new { success = true, pass_code = account.PassCode };
            }
            var handler = GetType().GetMethods(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public)
                .FirstOrDefault(m => m.GetCustomAttributes(typeof(RouteAttribute), false).Cast<RouteAttribute>().Any(r => r.Path == path.Substring(4)));
            if (handler != null) return handler.Invoke(this, new object[] { account, form });
            status = 404;
            return new { error = "no route " + path };
        }

        string Code(int length)
        {
            const string chars = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";
            return new string(Enumerable.Range(0, length).Select(_ => chars[random.Next(chars.Length)]).ToArray());
        }

        /// <summary>A name must have 1 to 12 characters, none of them markup or control characters.</summary>
        static bool ValidName(string name)
        {
            return !string.IsNullOrEmpty(name) && name.Length <= 12
                && !name.Any(c => "<>&\"'\\".IndexOf(c) >= 0 || char.IsControl(c) || char.IsSurrogate(c));
        }

        object Session(Account a)
        {
            a.SessionId = Guid.NewGuid().ToString("N");
            a.LastLogin = DateTime.Now;
            return new { user_id = a.UserId, login_id = a.LoginId, device_type = 1, expire_at = 0, session_id = a.SessionId };
        }

        object Create(Dictionary<string, string> form)
        {
            form.TryGetValue("name", out var name);
            if (!ValidName(name)) return new { success = false };
            var id = nextUserId++;
            var a = new Account
            {
                UserId = id,
                LoginId = id,
                PlayerId = (100000000 + id * 7919 % 100000000).ToString(),
                Name = name,
                Uuid = form.TryGetValue("uuid", out var uuid) ? uuid : "",
                PassCode = "",
            };
            a.User = new JObject
            {
                ["uid"] = id, ["player_id"] = a.PlayerId, ["name"] = name, ["rank"] = 1, ["exp"] = 0, ["partner_id"] = StartingPartnerId,
                ["gold"] = 1000, ["ether"] = 0, ["gem_free"] = 50, ["gem_payment"] = 0, ["follow_count"] = 0, ["max_follow_num"] = 20,
            };
            foreach (var c in StartingCards) a.Cards.Add(new JObject { ["card_master_id"] = c.Key, ["num"] = c.Value });
            var deck = StartingCards.SelectMany(c => Enumerable.Repeat(c.Key, c.Value)).Take(30).ToList();
            // as many decks as the first rank allows, each holding the starting cards
            var decks = Convert.ToInt32(Master("SELECT max_deck_num FROM user_rank WHERE rank = 1").Single()["max_deck_num"]);
            for (int d = 1; d <= decks; d++)
                a.Decks.Add(new JObject
                {
                    ["id"] = d, ["deck_name"] = "デッキ" + d, ["cards"] = string.Join(",", deck), ["leader_card_id"] = deck.FirstOrDefault() ?? "",
                });
            a.CurrentDeckId = 1;
            a.Partners.Add(new JObject { ["partner_id"] = StartingPartnerId, ["costume_id"] = "001", ["medal"] = 0 });
            foreach (var i in StartingItems) a.Items[i.Key] = i.Value;
            foreach (var i in StartingCostumeItems) a.CostumeItems[i.Key] = i.Value;
            foreach (var t in StartingTitles) a.Titles.Add(t);
            foreach (var p in StartingPresents) a.Presents.Add(p.DeepClone());
            foreach (var m in StartingMissions) a.Missions.Add(m.DeepClone());
            accounts[a.PlayerId] = a;
            return new { success = true, pass_code = a.PassCode, player_id = a.PlayerId, session = Session(a) };
        }

        object Login(Dictionary<string, string> form, ref int status)
        {
            form.TryGetValue("login_id", out var loginId);
            form.TryGetValue("uuid", out var uuid);
            var a = accounts.Values.FirstOrDefault(x => x.LoginId.ToString() == loginId && x.Uuid == uuid);
            if (a == null) return new { success = false };
            a.LoginCount++;
            return new { success = true, player_id = a.PlayerId, session = Session(a) };
        }

        object Transfer(Dictionary<string, string> form)
        {
            form.TryGetValue("player_id", out var playerId);
            form.TryGetValue("pass_code", out var code);
            if (playerId == null || !accounts.TryGetValue(playerId, out var a) || a.PassCode == "" || a.PassCode != code)
                return new { success = false };
            a.PassCode = "";
            a.Uuid = form.TryGetValue("uuid", out var uuid) ? uuid : a.Uuid;
            return new { success = true, pass_code = a.PassCode, player_id = a.PlayerId, session = Session(a) };
        }

        object UserData(Account a)
        {
            return new JObject
            {
                ["user"] = a.User, ["cards"] = a.Cards, ["decks"] = a.Decks, ["current_deck_id"] = a.CurrentDeckId, ["partners"] = a.Partners,
                ["items"] = a.Items, ["costume_items"] = a.CostumeItems, ["titles"] = a.Titles, ["presents"] = a.Presents,
                ["information"] = new JArray(Information), ["exchanges"] = a.Exchanges, ["missions"] = a.Missions,
                ["action_data"] = new JObject(a.Actions.Properties()) { ["login_count"] = a.LoginCount }, ["rank_matches"] = a.RankMatches,
            };
        }
    }

    public static class Program
    {
        /// <summary>Runs the server alone: `GameServer [port]`, until Enter.</summary>
        public static void Main(string[] args)
        {
            var server = new Server();
            server.Start(args.Length > 0 ? int.Parse(args[0]) : 0);
            Console.WriteLine("game server at " + server.BaseUrl);
            Console.ReadLine();
            server.Stop();
        }
    }
}
