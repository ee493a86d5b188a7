/*
 * Checks small helpers one at a time: the WWW-Authenticate header parser, the image pool, the
 * scene reset through GameReset, and the voice helper's cue-sheet loading and unloading.
 */
using System.Linq;
using BestHTTP.Extensions;
using StandIn;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The small system helpers: header parsing, image cache, scene reset, voices.</summary>
    public class SystemUtilitiesTest : GameTest
    {
        [Fact]
        public void AuthenticateHeaderGivesTheSchemeThenEachKeyAndValue()
        {
            var values = new WWWAuthenticateHeaderParser("Digest realm=\"game server\", qop=auth, Nonce=\"a,b\"").Values;
            // The scheme comes first with a null value, keys are lowercased ("Nonce" becomes
            // "nonce"), and a quoted value keeps its comma; a null header gives no values at all.
            Assert.Equal(new[] { "digest", "realm", "qop", "nonce" }, values.Select(v => v.Key));
            Assert.Equal(new[] { null, "game server", "auth", "a,b" }, values.Select(v => v.Value));
            Assert.Empty(new WWWAuthenticateHeaderParser(null).Values);
        }

        [Fact]
        public void ImagePoolKeepsLoadedImagesAndLoadsAMissingTextureOnce()
        {
            var pool = new GameObject("ImagePool").AddComponent<ImagePool>();
            pool.StartCoroutine(pool.AddSprite("ThumbSmall/card_001"));
            // The sprite loads in a coroutine, so two frames run before it is read back; a sprite
            // never added gives null.
            Host.RunFrames(2);
            Assert.Equal("card_001", pool.GetSprite("ThumbSmall/card_001").name);
            Assert.Null(pool.GetSprite("ThumbSmall/card_002"));
            // GetTexture loads a texture that was never added and records its key once in
            // TextureKeyList.
            Assert.Equal("bg_001", pool.GetTexture("Adv/Bg/bg_001").name);
            Assert.Equal(new[] { "Adv/Bg/bg_001" }, pool.TextureKeyList);
        }

        [Fact]
        public void GameResetLoadsTheSceneAgainFromItsStart()
        {
            Host.Start("TestReset");
            Host.Find("Reset/Label").GetComponent<Text>().text = "changed";
            // Reset loads the scene again, so the label is back to its starting text "start".
            Host.Find("Reset").GetComponent<GameReset>().Reset();
            Assert.Contains("Label \"start\"", Host.Show("Reset"));
        }

        [Fact]
        public void VoiceHelperLoadsItsCueSheetPlaysFromItAndUnloadsItOnClose()
        {
            new GameObject("CRISoundPlayer").AddComponent<Assets.CRISoundPlayer>();
            var voice = new GameObject("Voice").AddComponent<PlayVoiceHelper>();
            voice.SetUp("01_Minato");
            Assert.NotNull(CriAtom.GetCueSheet("01_Minato"));
            voice.PlayRandomVoice();
            var player = BattleExtrasTest.Player("voicePlayer");
            // The random voice came from the loaded sheet, as cue CommuNormal; Close then unloads
            // the sheet.
            Assert.Equal(("01_Minato", "CommuNormal"), (player.CueSheet, player.CueName));
            voice.Close();
            Assert.Null(CriAtom.GetCueSheet("01_Minato"));
        }
    }
}
