using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using LANLEDOR.TransitionSystem;
using Newtonsoft.Json.Linq;
using Revolve.DataContainer;
using Revolve.Utility;
using StandIn;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>A player on My Page, logged in to a game server stand-in of the test's own.</summary>
    public abstract class OutGameTest : LoggedOutTest
    {
        /// <summary>Another player's account, made on their own device.</summary>
        protected GameServer.Account CreateAccount(string name, string device)
        {
            var form = new FormUrlEncodedContent(new Dictionary<string, string> { { "name", name }, { "uuid", device }, { "device", "android" } });
            var res = JObject.Parse(new HttpClient().PostAsync(server.BaseUrl + "api/account/create", form).Result.Content.ReadAsStringAsync().Result);
            return server.Accounts.Single(a => a.PlayerId == (string)res["player_id"]);
        }

        /// <summary>Signs up on this device, lets prepare change the new account, and logs in until My Page is open (its tutorial seen).</summary>
        protected GameServer.Account LogIn(string name = "ミナト", System.Action<GameServer.Account> prepare = null)
        {
            var playerId = CreateAccount(name);
            var account = server.Accounts.Single(a => a.PlayerId == playerId);
            prepare?.Invoke(account);
            PlayerPrefsManager.FirstMypageTransition = 1;
            ChangeToLogin();
            WaitOpen("MypageTopWindow");
            Assert.True(Host.RunUntil(() => !FadeSceneTransition.Instance.IsFading.Value, 10));
            return account;
        }

        /// <summary>Taps that footer tab, which leaves only its window open.</summary>
        protected static void Tab(string icon, string window)
        {
            Tap("Footer/" + icon + "/Button");
            WaitOpen(window);
        }

        protected static void Open(string window)
        {
            TransitionSystem.getInstance("MainTransition").asyncAdvance(window);
            WaitOpen(window);
        }

        /// <summary>Waits until the window is open on top (its data loaded) and drawn.</summary>
        protected static void WaitOpen(string window)
        {
            Assert.True(Host.RunUntil(() => Object.FindObjectsOfType<TransitionSystem>().Any(t => t.name == "MainTransition" && t.overlapped(window)), 20),
                "not opened: " + window + "\n" + Host.Show());
            Host.RunFrames(2);
        }

        protected static void Wait(string text) { Assert.True(Host.RunUntil(() => Host.Show().Contains(text), 10), "never shown: " + text + "\n" + Host.Show()); }

        /// <summary>Taps once the screen takes input again, as a player waits for it.</summary>
        protected static void Tap(string path)
        {
            Assert.True(Host.RunUntil(() => !Host.InputBlocked && Host.Find(path) != null, 5), "nothing to tap at " + path + " blocked=" + Host.InputBlocked + string.Join("\n", World.Errors) + "\n" + Host.Show());
            Assert.True(Host.Tap(path), "blocked: " + path);
        }
    }
}
