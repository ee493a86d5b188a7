/*
 * Checks the battle scene's view parts by speaking to them directly on the engine's communication
 * line while a test battle runs. StartBattle waits for the first own turn and then connects a
 * local communicator to "UI-Engine". Say builds a named JSON command from key/value pairs and
 * sends it, and WaitContinue reads the view's replies until a Continue arrives, which is how the
 * view signals that a step has finished. The assertions then look at scene objects through
 * Host.Show and Host.Find and at the engine's data under Manager.
 */
using System;
using System.Linq;
using Assets.Revolve.Scripts.Battle.View;
using Core.Command.Communication;
using Core.Data;
using Core.Utility;
using Revolve.DataContainer;
using Revolve.Models;
using SQLiteTool;
using StandIn;
using UniRx;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The battle scene's view parts, driven by the engine's commands in a running quest battle.</summary>
    public class BattleViewTest : GameTest
    {
        public BattleViewTest() { SQLiteStartUp.SetUpDb(); }

        static Manager Data { get { return Singleton<Manager>.Instance; } }

        /// <summary>Speaks on the engine's line to the view, as the engine's steps do.</summary>
        Communicator engine;

        static void WaitFor(Func<bool> condition, float seconds = 20)
        {
            // The host's recorded errors are added to the failure message, so a view exception
            // shows next to the scene dump.
            Assert.True(Host.RunUntil(condition, seconds), string.Join("\n", World.Errors) + Host.Show());
        }

        void StartBattle()
        {
            Host.Start("Battle");
            WaitFor(() => UIController.Instance != null && UIController.Instance.IsTurnWait && !Host.InputBlocked);
            // The communicator is created only after the scene is running, and it joins the same
            // "UI-Engine" line the view listens on.
            engine = Communicator.CreateLocalCommunicator();
            engine.Connect("UI-Engine");
        }

        void Say(string name, params string[] keyValues)
        {
            while (engine.HasCommand) engine.GetCommand();
            var jco = new JSONCommunicateObject();
            jco.SetName(name);
            // Arguments are read in pairs as key then value; an odd last argument has no value and
            // is skipped by the i + 1 bound.
            for (int i = 0; i + 1 < keyValues.Length; i += 2) jco.SetValue(keyValues[i], keyValues[i + 1]);
            engine.Send(jco.ConvertToJson());
        }

        /// <summary>Waits for the view's "Continue" on the engine's line.</summary>
        void WaitContinue(float seconds = 20)
        {
            WaitFor(() =>
            {
                while (engine.HasCommand)
                {
                    var jco = new JSONCommunicateObject();
                    jco.ConvertFromJson(engine.GetCommand());
                    // Commands other than Continue are read and dropped; a command read in one
                    // frame is not looked at again.
                    if (jco.name == "Continue") return true;
                }
                return false;
            }, seconds);
        }

        static bool Shown(string path)
        {
            var go = Host.Find(path);
            // A found object only counts as shown while it is active in the hierarchy.
            return go != null && go.activeInHierarchy;
        }

        static string HandCard(string player)
        {
            return player + "/Hand/" + Data.GetObject(player + "/Hand").GetObjectKeys().First();
        }

        /// <summary>Plays the first hand card; gives its path under Game/Card (the last segment is what views look up).</summary>
        static string PlayMyCard()
        {
            var key = HandCard("PlayerOne");
            var card = Data.GetObject(key);
            UIController.Instance.PlayCard(key);
            WaitFor(() => UIController.Instance.IsTurnWait);
            Assert.Same(card, Data.GetObject("PlayerOne/Anima/1"));
            // The hand key has the form "PlayerOne/Hand/<id>", so segment 2 is the card id, and
            // the same object is reachable under Game/Card with that id.
            var path = "Game/Card/" + key.Split('/')[2];
            Assert.Same(card, Data.GetObject(path));
            return path;
        }

        [Fact]
        public void AStartMessageOverOneStillPlayingPlaysToItsOwnEnd()
        {
            StartBattle();
            Say("Play", "Prefab", "StartMessage", "Player", "PlayerOne", "Name", "CommuNormal");
            // The second cut-in is sent one second into the first one, while it is still playing.
            Host.RunSeconds(1f);
            Say("Play", "Prefab", "StartMessage", "Player", "PlayerOne", "Name", "CommuNormal");
            float start = Time.time;
            WaitContinue();
            // the second cut-in's own 2 s (scale, voice, fade), not the rest of the first's
            Assert.True(Time.time - start > 1.9f, (Time.time - start).ToString());
        }

        [Fact]
        public void TheBattleMouseInputStillSpeaksAfterItsObjectIsSwitchedOffAndOn()
        {
            StartBattle();
            var input = Revolve.Scripts.Battle.BattleMouseInput.Instance;
            bool ended = false;
            // The completion callback sets ended; the test needs the mouse stream to stay open
            // across the object being switched off and on.
            input.MouseButtonDownAsObservable.Subscribe(_ => { }, () => ended = true);
            input.gameObject.SetActive(false);
            input.gameObject.SetActive(true);
            Host.RunFrames(1);
            Assert.False(ended);
        }

        [Fact]
        public void ACaptionWithACardShowsItsNameAndTextInTheBattleLog()
        {
            StartBattle();
            var key = HandCard("PlayerOne");
            Say("Play", "Prefab", "Caption", "Text", "ドローした", "Card", key);
            WaitContinue();
            Assert.Contains("\"ドローした\"", Host.Show("Canvas/BattleInfo/_battleLogView/logText"));
            Assert.Contains(Data.GetObject(key).GetValue("Name").ValueToString(), Host.Show("Canvas/BattleInfo/_battleLogView/titleText"));
            // After 5.5 seconds the battle log view has hidden itself again.
            Host.RunSeconds(5.5f);
            Assert.False(Shown("Canvas/BattleInfo/_battleLogView"));
        }

        [Theory]
        [InlineData(GameEngine.ButtleEndTypeEnum.Giveup, "あなたがギブアップしました。")]
        [InlineData(GameEngine.ButtleEndTypeEnum.TurnLimit, "リミットターンに到達しました。")]
        public void TheGameEndCaptionNamesTheCause(GameEngine.ButtleEndTypeEnum cause, string text)
        {
            StartBattle();
            // The end type is set on the engine before the caption is sent, so the caption's text
            // reflects the chosen cause.
            GameEngine.Instance.ButtleEndType = cause;
            Say("Play", "Prefab", "GameEndCaption", "Text", "あなた");
            WaitContinue();
            Assert.Contains("GAME SET！！", Host.Show("Canvas/BattleInfo/_battleLogView/titleText"));
            Assert.Contains(text, Host.Show("Canvas/BattleInfo/_battleLogView/logText"));
        }

        [Fact]
        public void TheLastBlowLosesSlowsTimeAndRampsItBack()
        {
            StartBattle();
            Data.GetValue("PlayerOne/Life").Overwrite(new Core.Data.Value.Integer(0));
            Say("State", "Name", "Damage", "DamagePlayer", "PlayerOne", "DamageValue", "3000", "Invincible", "False");
            // A damage step that leaves player one at 0 life slows Time.timeScale below 0.2 before
            // the view answers; the final wait checks that it ramps back to 1.
            WaitFor(() => Time.timeScale < 0.2f);
            WaitContinue(60);
            Assert.Contains("\"0\"", Host.Show("ObjectController/MineLife"));
            WaitFor(() => Time.timeScale == 1f, 60);
        }

        [Fact]
        public void AnAttackDeclarationDrawsTheCursorFromTheAttackerAndContinuesAfterTheVoice()
        {
            StartBattle();
            var from = PlayMyCard();
            Say("State", "Name", "Battle", "From", "PlayerOne/Anima/1");
            WaitFor(() => AttackCursor.Instance.IsUse.Value);
            // The cursor's start point must equal the attacker's scene position, found through the
            // Game/Card path that PlayMyCard returns.
            Assert.Equal(ObjectController.Instance.GetCardObject(from).transform.position, AttackCursor.Instance.PosStart);
            WaitContinue();
            Assert.False(Shown("PlayerVoice/AttackAnim"));
            WaitFor(() => !AttackCursor.Instance.IsUse.Value);
        }

        [Fact]
        public void ACardCheckShowsTheCardDetailThenClosesIt()
        {
            StartBattle();
            var pos = PlayMyCard();
            Say("Play", "Prefab", "CardCheck", "Path", pos, "Type", "All");
            WaitFor(() => Shown("Canvas/MiniCardDetail"));
            // While the card check is showing, the checked card is marked as effect-selected, and
            // the mini detail shows its Power.
            Assert.True(ObjectController.Instance.GetCardObject(pos).IsEffectSelect);
            Assert.Contains(Data.GetObject(pos).GetValue("Power").ValueToInteger().ToString(), Host.Show("Canvas/MiniCardDetail"));
            // an effect text for another card leaves the locked detail as it is
            var detail = Revolve.Scripts.Battle.View.UI.MiniCardDetail.Instance;
            // Two frames let the detail finish its layout before the anchor is recorded, so any
            // move caused by ShowEffectText would show up in the comparison.
            Host.RunFrames(2);
            var anchor = detail.rectTransform.anchorMin;
            detail.ShowEffectText(Data.GetObject("PlayerTwo/Library").GetObjects().First(), Revolve.Scripts.Battle.View.UI.MiniCardDetail.ShowEffectTextType.Anima);
            Host.RunFrames(2);
            Assert.True(Shown("Canvas/MiniCardDetail/GimmickSection"));
            Assert.Equal(anchor, detail.rectTransform.anchorMin);
            WaitContinue();
            Assert.False(Shown("Canvas/MiniCardDetail"));
            // The Continue closes the detail and clears the card's effect selection.
            Assert.False(ObjectController.Instance.GetCardObject(pos).IsEffectSelect);
        }
    }
}
