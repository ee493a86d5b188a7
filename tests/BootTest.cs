/*
 * Drives the game from its first scene and checks the scene fade service that every scene change
 * goes through. A shared test host starts a named scene, runs frames until a condition holds or a
 * limit passes, and finds objects by hierarchy path. Each test starts the host before it touches
 * `FadeSceneTransition.Instance`, which exists only once a scene is running. The `Config` helper
 * builds one transition setup with a black fade out, an image progress wait and a white fade in,
 * so the tests can tell the phases apart by which clone is present.
 */
using System.Collections.Generic;
using System.Linq;
using Assets;
using CriMana;
using Revolve.Utility;
using StandIn;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class BootTest : GameTest
    {
        [Fact]
        public void BootReachesTitleWithTheFadeFinished()
        {
            Host.Start("Init");
            // Boot counts as done only when Title is active and the fade has also stopped;
            // checking the scene alone would pass while the white fade is still on screen.
            Assert.True(Host.RunUntil(() => World.ActiveScene == "Title" && !FadeSceneTransition.Instance.IsFading.Value, 10));
            // Two more frames let the title window finish appearing and the fade clone be
            // destroyed before the checks below.
            Host.RunFrames(2);
            Assert.NotNull(Host.Find("MainTransition/TitleTopWindow"));
            // A leftover fade clone would mean the transition ended without cleaning up its
            // overlay.
            Assert.Null(Host.Find("BlackFade(Clone)"));
            Assert.True(CRISoundPlayer.Instance.isInit);
            Assert.True(CriManaPlayer.IsInitialized);
            Assert.Equal(60, Application.targetFrameRate);
            // the push manager set up the push SDK at boot
            Assert.True(GrowthPush.GetInstance().Tags.ContainsKey("BuildEnv"));
            Assert.Empty(World.Errors);
        }

        /// <summary>
        /// The out and in fades and the wait use different prefabs, so the test below can name the
        /// current phase from which clone exists.
        /// </summary>
        static SceneTransitionConfig Config(string scene, System.Action loaded)
        {
            return new SceneTransitionConfig
            {
                SceneName = scene,
                outTransitionType = TransitionType.BlackFade,
                inTransitionType = TransitionType.WhiteFade,
                waitTransitionType = TransitionWaitType.ImageProgress,
                EndLoadSceneFunc = loaded,
                LoadingWait = true,
                Interval = 0.2f,
            };
        }

        [Fact]
        public void ChangeSceneRunsOutWaitLoadInAndIgnoresARequestWhileFading()
        {
            // Starting on Title gives the fade service a running scene, and the change below
            // reloads the same scene.
            Host.Start("Title");
            var fade = FadeSceneTransition.Instance;
            var log = new List<string>();
            fade.ChangeScene(Config("Title", () => log.Add("load")));
            // This second request arrives while the first fade is running; "second" must never
            // reach the log and Init must never load.
            fade.ChangeScene(Config("Init", () => log.Add("second")));
            // The loop stops once the last label is "-", meaning no fade object is left, or after
            // 240 frames. The out fade must already exist on the first frame, or "-" would be
            // logged first and end the loop at once.
            for (int i = 0; i < 240 && (log.Count == 0 || log.Last() != "-"); i++)
            {
                var label = Host.Find("BlackFade(Clone)") != null ? "out"
                    : Host.Find("ImageProgress(Clone)") != null ? "wait"
                    : Host.Find("WhiteFade(Clone)") != null ? "in" : "-";
                // Only changes are logged, so one phase that lasts many frames gives one entry;
                // "load" comes from the callback and breaks a run, which is why "wait" shows again
                // after it.
                if (log.Count == 0 || log.Last() != label) log.Add(label);
                // The wait phase stays until loading is declared over, so the test ends it as soon
                // as the load callback has run.
                if (log.Contains("load") && fade.IsFading.Value) fade.EndSceneLoading();
                World.Frame();
            }
            Assert.Empty(World.Errors);
            // Expected order: fade out, wait, scene loaded, wait until ended, fade out again, fade
            // in, then nothing left.
            Assert.Equal(new[] { "out", "wait", "load", "wait", "out", "in", "-" }, log);
            Assert.Equal("Title", World.ActiveScene);
            Assert.False(fade.IsFading.Value);
        }

        [Fact]
        public void UpdateProgressClampsAndIsDroppedOutsideATransition()
        {
            Host.Start("Title");
            var fade = FadeSceneTransition.Instance;
            // No transition is running yet, so the value is dropped: progress stays 0 and the flag
            // stays false.
            fade.UpdateProgress(0.5f);
            Assert.Equal(0f, fade.NowLoadingProgress);
            Assert.False(fade.IsUpdateProgress);

            fade.ChangeScene(Config("Title", null));
            // During a transition progress is clamped to 0..1: 1.7 becomes 1 and -2 becomes 0.
            fade.UpdateProgress(1.7f);
            Assert.Equal(1f, fade.NowLoadingProgress);
            Assert.True(fade.IsUpdateProgress);
            fade.UpdateProgress(-2f);
            Assert.Equal(0f, fade.NowLoadingProgress);
        }
    }
}
