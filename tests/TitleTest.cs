/*
 * Runs the title flow from the Init scene the way a player goes through it, against the test's
 * server object: terms, naming, tutorial, maintenance and version checks, server choice, account
 * transfer and cache clearing. Server flags set before Launch decide which dialog the title shows.
 * Launch starts Init and returns once the title takes a tap. Tap waits for input, Wait polls the
 * screen text, and SignUp goes through the terms and name dialogs. PlayTutorial finishes the first
 * battle that a new account enters.
 */
using System;
using System.IO;
using System.Linq;
using LANLEDOR.TransitionSystem;
using Revolve.Utility;
using StandIn;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The title screens against a game server stand-in of the test's own, as a player goes through them.</summary>
    public class TitleTest : ServerTest
    {
        /// <summary>
        /// Host.Show without a path dumps the whole screen's text, so Shown matches text anywhere.
        /// </summary>
        static bool Shown(string text) { return Host.Show().Contains(text); }

        static void Launch()
        {
            Host.Start("Init");
            // The title takes a tap only once the tap area exists and the fade has ended; up to 10
            // seconds are allowed.
            Assert.True(Host.RunUntil(() => Host.Find("TapArea") != null && !FadeSceneTransition.Instance.IsFading.Value, 10));
        }

        /// <summary>Taps once the screen takes input again, as a player waits for it.</summary>
        static void Tap(string path)
        {
            Assert.True(Host.RunUntil(() => !Host.InputBlocked, 5));
            Assert.True(Host.Tap(path));
        }

        /// <summary>
        /// On failure, the message includes the full screen dump.
        /// </summary>
        static void Wait(string text) { Assert.True(Host.RunUntil(() => Shown(text), 10), "never shown: " + text + "\n" + Host.Show()); }

        /// <summary>
        /// Passes the name as given, even empty, so the first test can reach the empty-name error.
        /// </summary>
        static void SignUp(string name)
        {
            Tap("TapArea");
            Wait("利用規約");
            Tap("UserPolicyDialog/PositiveButton");
            Wait("ユーザー名を入力してください。");
            Host.Type("InputFieldDialog/InputField", name);
            Tap("InputFieldDialog/PositiveButton");
        }

        /// <summary>Plays the tutorial battle a first login starts, tapping where each guide points, until it is won.</summary>
        internal static void PlayTutorial()
        {
            // Each pair taps where the guide points, then waits up to 20 seconds for the next
            // guide text.
            Assert.True(Host.RunUntil(() => Shown("手札のカードをタップ"), 20), Host.Show());
            foreach (var (path, next) in new[] {
                ("Canvas/ObjectController/MineHandCards/Card0", "空いている枠をタップ"),
                ("Canvas/ObjectController/PlayerOneField/3/holder", "ターンエンドしましょう"),
                ("Canvas/TurnEndButton", "場のカードをタップ"),
                ("Canvas/ObjectController/PlayerOneField/3/Card/Card0", "相手をタップして攻撃"),
            })
            {
                Tap(path);
                Assert.True(Host.RunUntil(() => Shown(next), 20), next + "\n" + Host.Show());
            }
            // The last tap attacks the opponent's face, and the battle ends when its life reaches
            // 0.
            Tap("Canvas/OpFace");
            Assert.True(Host.RunUntil(() => Shown("ライフが0になりました"), 20), Host.Show());
        }

        [Fact]
        public void FirstLaunchAgreesToTheTermsNamesThePlayerPlaysTheTutorialOnceAndASecondLaunchLogsStraightIn()
        {
            Launch();
            SignUp("");
            Wait("ユーザー名が入力されていません。");
            Tap("SingleButtonDialog/PositiveButton");
            Host.Type("InputFieldDialog/InputField", "<script>");
            Tap("InputFieldDialog/PositiveButton");
            Wait("使用できない文字が含まれています。");
            // An empty name and "<script>" are both refused with messages, and the server has
            // created no account.
            Assert.Empty(server.Accounts);
            Tap("SingleButtonDialog/PositiveButton");
            Host.Type("InputFieldDialog/InputField", "テスト");
            Tap("InputFieldDialog/PositiveButton");
            Assert.True(Host.RunUntil(() => Shown("手札のカードをタップ"), 20), Host.Show());
            Assert.Equal("Battle", World.ActiveScene);
            // A valid name starts the tutorial battle, where the log button is disabled and the
            // tutorial's collision plane and focus marker appear.
            Assert.False(Host.Find("Canvas/LogButton").GetComponent<UnityEngine.UI.Button>().enabled);
            Assert.NotNull(Host.Find("Canvas/BattleTutorial/PlaneCollision"));
            Assert.True(Host.RunUntil(() => Host.Find("focus02") != null, 5));
            // 案内を待つ間、その文は出たままで、持ち時間はターンを終えない
            Host.RunSeconds(100);
            Assert.True(Shown("手札のカードをタップ"));
            PlayTutorial();
            Assert.True(Host.RunUntil(() => World.ActiveScene == "Mypage" && !FadeSceneTransition.Instance.IsFading.Value, 20), Host.Show());
            Assert.Contains("\"テスト\"", Host.Show());
            // The player id saved on the device is the one the server issued, and the result data
            // records a tutorial battle.
            Assert.Equal(server.Accounts.Single().PlayerId, PlayerPrefsManager.PlayerId);
            Assert.Equal(Revolve.DataContainer.BattleDataContainer.BattleModeEnum.Tutorial, Revolve.DataContainer.ResultDataContainer.Instance.BattleMode);

            // Loading Init again acts as a second launch: the saved player id shows on the title,
            // and a tap logs straight in with no second account.
            UnityEngine.SceneManagement.SceneManager.LoadScene("Init");
            Assert.True(Host.RunUntil(() => Host.Find("TapArea") != null && !FadeSceneTransition.Instance.IsFading.Value, 10));
            Assert.Contains(PlayerPrefsManager.PlayerId, Host.Show("TitleTopWindow/PlayerId"));
            Tap("TapArea");
            // 読み込み待ちの画面は、タイトルがサーバーから入れたヒントも持つ表からヒントを見せる
            var tips = Revolve.Models.MasterTipsModel.GetAllModel();
            Assert.Contains(tips, t => t.ModelData.Title == server.Tips[0]["title"]);
            Assert.True(Host.RunUntil(() => tips.Any(t => Shown(t.ModelData.Description)), 10), Host.Show());
            Assert.True(Host.RunUntil(() => World.ActiveScene == "Mypage" && !FadeSceneTransition.Instance.IsFading.Value, 20), Host.Show());
            Assert.Single(server.Accounts);
            // プッシュの管理は場面を越えて残り、起動のイベントは一日に一度
            Assert.NotNull(Host.Find("GrowthBeatManager"));
            Assert.Single(GrowthPush.GetInstance().Events, e => e.Key == "Launch");
            Assert.Empty(World.Errors);
        }

        [Fact]
        public void MaintenanceOnTheServerShowsTheMaintenanceDialog()
        {
            server.Maintenance = true;
            Launch();
            Wait("メンテナンス中");
            // Line breaks in the server's message appear as "\n" in the screen dump, hence the
            // Replace.
            Assert.Contains(server.MaintenanceMessage.Replace("\n", "\\n"), Host.Show("FlexibleTitleSingleButtonDialog"));
            Tap("FlexibleTitleSingleButtonDialog/PositiveButton");
            Assert.True(Host.RunUntil(() => World.ActiveScene == "Init", 5));
        }

        [Fact]
        public void AnAppOlderThanTheServersMinimumShowsTheUpdateDialog()
        {
            // A minimum above the app's version makes the title show the update dialog, whose OK
            // opens the server's store link.
            server.MinimumVersion = "2.0.0";
            Launch();
            Wait("新しいバージョンの\\nアプリケーションがあります。");
            Tap("SingleButtonDialog/PositiveButton");
            Assert.Equal(server.StoreUrl, Application.LastOpenedUrl);
        }

        [Fact]
        public void AVersionWithoutAVersionFileAsksADebugBuildWhichServerToUse()
        {
            // With no version entries on the server, a debug build asks which server to use;
            // choosing Release closes the dialog, and sign-up follows as usual.
            server.VersionEnvironments.Clear();
            Launch();
            Wait("接続先を選んでください");
            Tap("AccessDialog/Release");
            Assert.Null(Host.Find("AccessDialog"));
            Tap("TapArea");
            Wait("利用規約");
        }

        [Fact]
        public void ATransferCodeIsIssuedShownWithThePlayerIdAndMovesTheAccountToAnotherDevice()
        {
            Launch();
            SignUp("ミナト");
            PlayTutorial();
            Assert.True(Host.RunUntil(() => World.ActiveScene == "Mypage" && !FadeSceneTransition.Instance.IsFading.Value, 20));
            var main = TransitionSystem.getInstance("MainTransition");
            // asyncAdvance opens a window directly on the main transition, without menu taps.
            main.asyncAdvance("TransferCodeViewWindow");
            Wait("引継ぎコードが発行されていません。");
            Tap("SingleButtonDialog/PositiveButton");

            main.asyncAdvance("TransferIssueWindow");
            Wait("発行する");
            Tap("TransferIssueWindow/IssueButton");
            Assert.True(Host.RunUntil(() => Host.Find("TransferCodeViewWindow") != null, 5));
            // Two frames let the view fill in the issued code before its text is read.
            Host.RunFrames(2);
            var account = server.Accounts.Single();
            var view = Host.Show("TransferCodeViewWindow");
            Assert.Contains(account.PlayerId, view);
            Assert.Contains(account.PassCode, view);

            // Wiping PlayerPrefs and setting a new DeviceID makes the next launch act as another
            // device.
            PlayerPrefs.DeleteAll();
            PlayerPrefs.SetString("DeviceID", "new-device");
            // Enters the player id and then the code, each in its own input dialog.
            void Transfer(string code)
            {
                Tap("TransferButton");
                Host.Type("InputFieldDialog/InputField", account.PlayerId);
                Tap("InputFieldDialog/PositiveButton");
                Host.Type("InputFieldDialog/InputField", code);
                Tap("InputFieldDialog/PositiveButton");
            }
            Launch();
            Transfer("WRONG");
            Wait("プレイヤーIDまたは引継ぎコードが正しくありません。");
            Tap("SingleButtonDialog/PositiveButton");
            Transfer(account.PassCode);
            Wait("引継ぎが完了しました。");
            Tap("SingleButtonDialog/PositiveButton");
            Assert.True(Host.RunUntil(() => Shown(account.PlayerId) && !FadeSceneTransition.Instance.IsFading.Value, 10));
            // The server now holds the new device id for the account.
            Assert.Equal("new-device", account.Uuid);
            Tap("TapArea");
            Assert.True(Host.RunUntil(() => World.ActiveScene == "Mypage" && Shown("\"ミナト\""), 20), Host.Show());
        }

        [Fact]
        public void TheCacheClearDeletesItsFilesAndRestartsAtInit()
        {
            Launch();
            // Plants a cache file, an AssetBundles folder, an HTTPCache folder and a LoginId of 7.
            File.WriteAllText(Path.Combine(DataDir, "cached.bin"), "x");
            Directory.CreateDirectory(Path.Combine(DataDir, "AssetBundles"));
            Directory.CreateDirectory(Path.Combine(DataDir, "HTTPCache"));
            PlayerPrefs.SetInt("LoginId", 7);
            Tap("CacheClearButton");
            Wait("キャッシュを削除しますか？");
            Tap("TwoButtonDialog/PositiveButton");
            Wait("キャッシュを削除しました。");
            Tap("SingleButtonDialog/PositiveButton");
            Assert.True(Host.RunUntil(() => World.ActiveScene == "Init", 5));
            // The file and the AssetBundles folder are deleted, while the HTTPCache folder and the
            // LoginId are kept.
            Assert.False(File.Exists(Path.Combine(DataDir, "cached.bin")));
            Assert.False(Directory.Exists(Path.Combine(DataDir, "AssetBundles")));
            Assert.True(Directory.Exists(Path.Combine(DataDir, "HTTPCache")));
            Assert.Equal(7, PlayerPrefsManager.LoginId);
            Assert.True(Host.RunUntil(() => Host.Find("TapArea") != null, 10));
        }
    }
}
