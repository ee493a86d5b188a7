// The host: plays Unity's part and no more. It starts the game server stand-in on this machine (unless
// a first copy already serves its address), loads scene Init as a Unity player loads its first scene,
// and runs frames at the clock's pace. Commands on standard input, one a line, stand in for the finger
// on the screen (frames run on while none is waiting):
//   frames N | wait S | tap PATH | longpress PATH [S] | drag PATH DX DY | type PATH TEXT | show [PATH] | scene NAME | quit
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Linq;
using StandIn;

public static class Program
{
    public static int Main(string[] args)
    {
        var url = new Uri(Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? System.IO.File.ReadAllText(System.IO.Path.Combine(Prefabs.ResourcesRoot, "Settings/server.txt")).Trim());
        var server = new GameServer.Server();
        try { server.Start(url.Port); }
        catch (System.Net.HttpListenerException) { Console.WriteLine("using the game server at " + url); }
        var lines = new BlockingCollection<string>();
        new System.Threading.Thread(() =>
        {
            string read;
            while ((read = Console.ReadLine()) != null) lines.Add(read);
            lines.CompleteAdding();
        }) { IsBackground = true }.Start();
        Host.Paced = true;
        Host.Start("Init");
        FillStorePrices();
        World.Frame();
        string line;
        while ((line = NextLine(lines)) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            var parts = line.Split(new[] { ' ' }, 2);
            var rest = parts.Length > 1 ? parts[1].Trim() : "";
            try
            {
                switch (parts[0])
                {
                    case "frames": Host.RunFrames(int.Parse(rest)); break;
                    case "wait": Host.RunSeconds(float.Parse(rest, CultureInfo.InvariantCulture)); break;
                    case "tap": if (!Host.Tap(rest)) Console.WriteLine("(input blocked: " + rest + ")"); break;
                    case "longpress":
                    case "drag":
                        var a = rest.Split(' ');
                        var n = a.Skip(1).Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray();
                        var done = parts[0] == "drag" ? Host.Drag(a[0], n[0], n[1]) : Host.LongPress(a[0], n.Length > 0 ? n[0] : 1f);
                        if (!done) Console.WriteLine("(input blocked: " + a[0] + ")");
                        break;
                    case "type":
                        var p = rest.Split(new[] { ' ' }, 2);
                        Host.Type(p[0], p.Length > 1 ? p[1] : "");
                        break;
                    case "show": Console.Write(Host.Show(rest)); break;
                    case "scene": UnityEngine.SceneManagement.SceneManager.LoadScene(rest); break;
                    case "quit": server.Stop(); return 0;
                    default: Console.WriteLine("unknown command: " + parts[0]); break;
                }
            }
            catch (Exception e) { Console.WriteLine("error: " + e.Message); }
        }
        server.Stop();
        return 0;
    }

    /// <summary>The store's prices for the shop's products, as the store holds them: the master data's shop table.</summary>
    static void FillStorePrices()
    {
        using (var db = new Microsoft.Data.Sqlite.SqliteConnection("Data Source=:memory:"))
        {
            db.Open();
            var cmd = db.CreateCommand();
            cmd.CommandText = System.IO.File.ReadAllText(System.IO.Path.Combine(Prefabs.ResourcesRoot, "Master/master.sql"));
            cmd.ExecuteNonQuery();
            cmd.CommandText = "SELECT purchase_id, price FROM shop";
            using (var r = cmd.ExecuteReader())
                while (r.Read()) Store.Prices[r.GetString(0)] = r.GetDecimal(1);
        }
    }

    /// <summary>The next command; frames run on until one comes. Null at the end of the input.</summary>
    static string NextLine(BlockingCollection<string> lines)
    {
        string line;
        while (!lines.TryTake(out line))
        {
            if (lines.IsCompleted) return null;
            Host.RunFrames(1);
        }
        return line;
    }
}
