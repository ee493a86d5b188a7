using System;
using System.IO;
using StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>Each test starts from a reset world with its own data folder.</summary>
    public abstract class GameTest : IDisposable
    {
        protected readonly string DataDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

        protected GameTest()
        {
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
            World.Reset();
            // a window's arguments are kept in a static, which a new launch of the program starts without
            LANLEDOR.TransitionSystem.TransitionSystem.ClearArguments();
        }

        public virtual void Dispose()
        {
            World.Reset();
            try { Directory.Delete(DataDir, true); } catch (IOException) { }
        }
    }

    /// <summary>A test with a game server stand-in of its own on a free port, which the game's start-up files point at.</summary>
    public abstract class ServerTest : GameTest
    {
        protected readonly GameServer.Server server = new GameServer.Server();

        protected ServerTest()
        {
            server.Start();
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.BaseUrl);
        }

        public override void Dispose()
        {
            base.Dispose();
            server.Stop();
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
        }
    }
}
