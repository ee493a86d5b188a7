/*
 * Tests the login flow. LoggedOutTest builds the objects that the title scene would otherwise
 * provide. It creates an account through the server's HTTP API, and it enters the Login scene with
 * the same transition settings the title uses. LoginTest checks two cases: a stored login reaches
 * Mypage with the account's data loaded, and a login with a changed device ID returns to Title
 * with the stored player id empty.
 */
using System.Collections.Generic;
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
    /// <summary>Past the title: a game server stand-in of the test's own, the API address, the sound player, the push manager and the master database.</summary>
    public abstract class LoggedOutTest : ServerTest
    {
        protected LoggedOutTest()
        {
            // Points the data container's API base at this test server's api/ path, so the
            // requests made by the Login scene reach it.
            var init = new GameObject("InitializeDataContainer").AddComponent<InitializeDataContainer>();
            init.urlApi = server.BaseUrl + "api/";
            init.KeepDestory();
            new GameObject("CRISoundPlayer").AddComponent<Assets.CRISoundPlayer>();
            new GameObject("GrowthBeatManager").AddComponent<GrowthBeatManager>();
            SQLiteStartUp.SetUpDb();
        }

        /// <summary>Creates an account as a first launch does and stores its login id.</summary>
        protected string CreateAccount(string name)
        {
            // Posts the name, the current device ID and the device type as a form body.
            var form = new FormUrlEncodedContent(new Dictionary<string, string> { { "name", name }, { "uuid", DeviceIDManager.GetDeviceID() }, { "device", "android" } });
            // Blocks on Result for both the post and the body read; the JSON reply carries
            // session.login_id and player_id.
            var res = JObject.Parse(new HttpClient().PostAsync(server.BaseUrl + "api/account/create", form).Result.Content.ReadAsStringAsync().Result);
            // The stored login id is what lets the next Login scene sign in to this account
            // without creating another one.
            PlayerPrefsManager.SetLoginId((int)res["session"]["login_id"]);
            return (string)res["player_id"];
        }

        /// <summary>Goes to Login as the title does: the wait screen stays until the scene ends the loading.</summary>
        protected static void ChangeToLogin()
        {
            FadeSceneTransition.Instance.ChangeScene(new SceneTransitionConfig
            {
                SceneName = "Login", inTransitionType = TransitionType.BlackFade, outTransitionType = TransitionType.BlackFade,
                waitTransitionType = TransitionWaitType.TipsProgress, LoadingWait = true, Interval = 0.3f, AsyncLoad = true,
            });
        }
    }

    public class LoginTest : LoggedOutTest
    {
        [Fact]
        public void StoredLoginLoadsThePlayerAndReachesMypage()
        {
            var playerId = CreateAccount("たろう");
            ChangeToLogin();
            // Mypage counts as reached only once the fade has also stopped, within RunUntil's
            // limit of 20.
            Assert.True(Host.RunUntil(() => World.ActiveScene == "Mypage" && !FadeSceneTransition.Instance.IsFading.Value, 20));
            Host.RunFrames(2);
            Assert.Contains("Name \"たろう\"", Host.Show("UserData"));
            Assert.Contains("Active", Host.Show("MypageIcon"));
            Assert.True(TransitionSystem.getInstance("MainTransition").overlapped("MypageTopWindow"));
            Assert.Equal(playerId, PlayerPrefsManager.PlayerId);

            var data = OutGameDataContainer.Instance;
            // A new account starts with 10 owned cards, a 30-card current deck and partner_001.
            Assert.Equal(10, data.UserCardList.Count);
            Assert.Equal(30, data.GetCurrentDeck().ToCardList().Count);
            Assert.Equal("partner_001", data.GetCurrentUserPartnerModel().ModelData.PartnerId);
            // Raising Gold by 500 and calling ChangeUserModel must refresh the UserData display,
            // here from 1000 to 1500.
            data.UserModel.ModelData.Gold += 500;
            data.ChangeUserModel();
            Assert.Contains("Gold \"1500\"", Host.Show("UserData"));
            Assert.Empty(World.Errors);
        }

        [Fact]
        public void ALoginFromAnotherDeviceShowsAnErrorWhoseOkGoesBackToTitle()
        {
            CreateAccount("はなこ");
            // Setting a different stored DeviceID after the account was created makes this login
            // come from another device.
            PlayerPrefs.SetString("DeviceID", "another-device");
            ChangeToLogin();
            // Unlike the stored-login case, this waits for a dialog after the fade rather than for
            // a scene.
            Assert.True(Host.RunUntil(() => !FadeSceneTransition.Instance.IsFading.Value && TransitionSystem.GetDialogObject() != null, 20));
            Assert.Contains("ログインに失敗しました。", Host.Show());
            Assert.True(Host.Tap("PositiveButton"));
            Assert.True(Host.RunUntil(() => World.ActiveScene == "Title", 5));
            // After returning to Title, the stored player id is the empty string.
            Assert.Equal("", PlayerPrefsManager.PlayerId);
        }
    }
}
