using System;
using System.Linq;
using System.Reflection;
using Assets;
using Assets.Revolve.Scripts.Battle.View;
using Core.Command.Communication;
using Core.Data;
using Core.Utility;
using DataContainer;
using LANLEDOR.TransitionSystem;
using Revolve.DataContainer;
using Revolve.Models;
using Revolve.Utility;
using SQLiteTool;
using StandIn;
using UniRx;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The battle's extras: sound commands, emotes, the debug library list, the tutorial, and the debug panel.</summary>
    public class BattleExtrasTest : GameTest
    {
        public BattleExtrasTest() { SQLiteStartUp.SetUpDb(); }

        static Manager Data { get { return Singleton<Manager>.Instance; } }

        static void WaitFor(Func<bool> condition, float seconds = 20)
        {
            // On timeout the assertion message is Host.Show(), so a failure prints what the screen
            // held at that moment.
            Assert.True(Host.RunUntil(condition, seconds), Host.Show());
        }

        static void Battle()
        {
            Host.Start("Battle");
            // A battle counts as ready only once the controller waits for a turn and the host no
            // longer blocks input; taps made earlier would be refused.
            WaitFor(() => UIController.Instance != null && UIController.Instance.IsTurnWait && !Host.InputBlocked);
        }

        internal static CriAtomExPlayer Player(string name)
        {
            // GetField returns null for an unknown name, so a misspelt player name fails with a
            // NullReferenceException rather than a clear assertion.
            return (CriAtomExPlayer)typeof(CRISoundPlayer).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(CRISoundPlayer.Instance);
        }

        /// <summary>An endpoint on the engine's line, as the engine's own steps talk to the view.</summary>
        static Communicator EngineLine()
        {
            var c = Communicator.CreateLocalCommunicator();
            c.Connect("UI-Engine");
            return c;
        }

        static void Send(Communicator c, string name, params string[] kv)
        {
            var jco = new JSONCommunicateObject();
            jco.SetName(name);
            // The arguments alternate key and value: ("Type","Voice","Name","CommuNormal") sets
            // Type=Voice and Name=CommuNormal. An odd count throws at kv[i + 1].
            for (int i = 0; i < kv.Length; i += 2) jco.SetValue(kv[i], kv[i + 1]);
            c.Send(jco.ConvertToJson());
        }

        static bool GotContinue(Communicator c)
        {
            while (c.HasCommand) if (c.GetCommand().Contains("Continue")) return true;
            return false;
        }

        [Fact]
        public void TheBattleStartsItsBgmAndASoundCommandPlaysAVoiceThenContinues()
        {
            Battle();
            Assert.Equal(GameEngine.Instance.BattleData.BattleFieldData.Bgm, Player("bgmPlayer").CueName);
            var line = EngineLine();
            Send(line, "Play", "Prefab", "Sound", "Type", "Voice", "Name", "CommuNormal", "Player", "PlayerTwo");
            Host.RunFrames(2);
            Assert.Equal("CommuNormal", Player("voicePlayer").CueName);
            Assert.Equal(Data.GetValue("PlayerTwo/Voice").ValueToString(), Player("voicePlayer").CueSheet);
            // The reply must not come within the first two frames but must come within 3 seconds,
            // so it waits on the voice instead of being sent at once.
            Assert.False(GotContinue(line));
            WaitFor(() => GotContinue(line), 3);
        }

        [Fact]
        public void ACommandOnTheEngineLineWhileTheBattleLoadsDoesNotLoadItAgain()
        {
            Host.Start("Battle");
            // The command is sent as soon as an ImagePool exists, that is, while the battle is
            // still loading.
            WaitFor(() => UnityEngine.Object.FindObjectOfType<ImagePool>() != null, 10);
            Send(EngineLine(), "TurnEnd", "Player", "PlayerOne");
            WaitFor(() => UIController.Instance != null && UIController.Instance.IsTurnWait && !Host.InputBlocked);
            Assert.Single(UnityEngine.Object.FindObjectsOfType<ImagePool>());
            Assert.Equal(40, Data.GetObject("Game/Card").ObjectCount);
            Assert.True(World.Errors.Count == 0, string.Join("\n", World.Errors));
        }

        [Fact]
        public void AnEmoteChosenOnThePaletteShowsAndPlaysItsVoice()
        {
            Battle();
            Assert.True(Host.Tap("Canvas/EmotionButton"));
            var buttons = Host.Find("Canvas/EmotionPalet/EmotionButtons").transform;
            Assert.Equal(5, buttons.childCount);
            // Button index 2 maps to cue "Emotion_03" and to EmotionIcons[2]: cue names count from
            // 1, indices from 0.
            Assert.True(Host.Tap(buttons.GetChild(2).gameObject));
            WaitFor(() => Host.Find("Canvas/MineEmotion") != null, 3);
            Assert.Null(Host.Find("Canvas/EmotionPalet"));
            Assert.Equal("Emotion_03", Player("voicePlayer").CueName);
            Assert.Same(UIController.Instance.EmotionIcons[2], Host.Find("Canvas/MineEmotion/MineEmotionIcon").GetComponent<UnityEngine.UI.Image>().sprite);
            WaitFor(() => Host.Find("Canvas/MineEmotion") == null, 5);
        }

        [Fact]
        public void EachSideShowsThreeEmotesATurnAndTheEnemysOnlyWhenAllowed()
        {
            Battle();
            // Indices 0, 1 and 2 leave "Emotion_03" as the last cue. The fourth send, index 4,
            // would play "Emotion_05", so an unchanged cue shows that the per-turn limit of three
            // held.
            for (int i = 0; i < 3; i++) UIController.Instance.SendEmotion(GameEngine.ControllerType.PlayerOne, i);
            Host.RunFrames(2);
            Assert.Equal("Emotion_03", Player("voicePlayer").CueName);
            UIController.Instance.SendEmotion(GameEngine.ControllerType.PlayerOne, 4);
            Host.RunFrames(2);
            Assert.Equal("Emotion_03", Player("voicePlayer").CueName);

            // With the setting off, the enemy's emote must not appear at all; turning it back on
            // lets the same emote show.
            PlayerPrefsManager.BattleShowEmotion = false;
            UIController.Instance.SendEmotion(GameEngine.ControllerType.PlayerTwo, 1);
            Host.RunFrames(2);
            Assert.Null(Host.Find("Canvas/OpEmotion"));
            PlayerPrefsManager.BattleShowEmotion = true;
            UIController.Instance.SendEmotion(GameEngine.ControllerType.PlayerTwo, 1);
            Host.RunFrames(2);
            Assert.NotNull(Host.Find("Canvas/OpEmotion"));
        }

        [Fact]
        public void TheDebugLibraryListWritesADraggedOrderBackToTheLibrary()
        {
            Battle();
            var list = Host.Find("Canvas/DebugLibrary/DebugCardList").transform;
            var library = Data.GetObject("PlayerOne/Library");
            Assert.Equal(library.ObjectCount, list.childCount);
            var last = list.GetChild(list.childCount - 1).GetComponent<DebugCardContent>();
            Assert.Equal(library.GetObjects().Last().GetValue("Name").ValueToString(), last.GetComponentInChildren<UnityEngine.UI.Text>().text);
            var handle = last.transform.Find("Handle").gameObject;
            // Moves the handle up by its distance to the list's top, which should drop the last
            // row into index 0 and reorder the library to match.
            Assert.True(Host.Drag(handle, 0, list.position.y - handle.transform.position.y));
            Assert.Equal(0, last.transform.GetSiblingIndex());
            Assert.Same(last.Card, library.GetObjects().First());
            Host.RunSeconds(2);
            // After two seconds the rows have settled: the first sits at y 0 and the next at -70.
            Assert.Equal(0f, last.rectTransform.anchoredPosition.y, 1);
            Assert.Equal(-70f, list.GetChild(1).GetComponent<RectTransform>().anchoredPosition.y, 1);
        }

        static void Launch()
        {
            Host.Start("Init");
            WaitFor(() => Host.Find("TapArea") != null && !FadeSceneTransition.Instance.IsFading.Value);
        }

        static void Tap(string path)
        {
            WaitFor(() => !Host.InputBlocked && Host.Find(path) != null, 5);
            Assert.True(Host.Tap(path));
        }

        static void Wait(string text) { WaitFor(() => Host.Show().Contains(text), 10); }

        /// <summary>Three taps on the debugger's corner trigger, as in a debug build.</summary>
        static void OpenDebugPanel()
        {
            // Each Tap first waits for input to unblock, so the three taps land as separate
            // presses.
            for (int i = 0; i < 3; i++) Tap("SRDebugger/Trigger");
            Assert.NotNull(Host.Find("SRDebugger/Panel"));
        }

        [Fact]
        public void TheDebugPanelDeletesDataAfterAskingAndOpensTheRankUpDemo()
        {
            Launch();
            // The login id is stored beforehand so the test can check that the question alone
            // deletes nothing and that confirming it does.
            PlayerPrefs.SetInt("LoginId", 7);
            OpenDebugPanel();
            Tap("SRDebugger/Panel/Debug/DeleteData");
            Assert.False(SRDebug.Instance.IsDebugPanelVisible);
            Wait("データを削除しますか？");
            Assert.Equal(7, PlayerPrefs.GetInt("LoginId"));
            Tap("TwoButtonDialog/PositiveButton");
            Wait("キャッシュを削除しました。");
            Assert.False(PlayerPrefs.HasKey("LoginId"));

            Tap("SingleButtonDialog/PositiveButton");
            // Acknowledging the result sends the game back to the title, where the panel must open
            // again.
            WaitFor(() => World.ActiveScene == "Title" && Host.Find("TapArea") != null);
            OpenDebugPanel();
            Tap("SRDebugger/Panel/Debug/RankUpDemo");
            WaitFor(() => UnityEngine.Object.FindObjectOfType<DebugRankInputDataController>() != null, 5);
        }

        [Fact]
        public void ABugReportTheServiceDoesNotTakeSaysSoAndKeepsTheLog()
        {
            Launch();
            Debug.Log("report me");
            Assert.Contains("report me", DebugLogger.Instance.GetLogMessages());
            SROptions.Current.BugReport();
            Wait("バグレポートを送信しますか？");
            Tap("TwoButtonDialog/PositiveButton");
            Wait("送信失敗");
            Assert.Contains("report me", DebugLogger.Instance.GetLogMessages());
            Tap("SingleButtonDialog/PositiveButton");
            // A second report after a failed send must ask again, showing the failure left
            // reporting usable.
            SROptions.Current.BugReport();
            Wait("バグレポートを送信しますか？");
        }
    }
}
