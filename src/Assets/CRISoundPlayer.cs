/*
 * A single sound service over CriAtom, with one CriAtomExPlayer each for SE, BGM and voice.
 * OnStart runs Init. Init waits until a CriAtom object exists and no cue sheets are loading, then
 * adds the "se" and "bgm" sheets, applies the stored volumes and sets isInit. SE and BGM cues are
 * chosen by enum name inside their fixed sheets. A voice takes its sheet name from the caller, so
 * that sheet must be added through LoadCueSeet. The players' volumes are set only in UpdateVolume.
 */
using System;
using System.Collections;
using Revolve.Utility;
using Revolve.Utility.MonoBehaviour;
using UniRx;
using UnityEngine;

namespace Assets
{
    /// <summary>
    /// BGM・SE・ボイスの再生。CRIのライブラリ(CriAtom)が読み込まれると初期化完了になる。
    /// </summary>
    public class CRISoundPlayer : SingletonMonoBehaviour<CRISoundPlayer>
    {
        public enum SeTypeEnum
        {
            ok, cancel,
            SE_01, SE_05, SE_12, SE_13, SE_15, SE_27, SE_29, SE_31, SE_32, SE_34, SE_35, SE_36, SE_43, SE_50, SE_51,
        }

        public enum BgmTypeEnum
        {
            BGM_02, BGM_03, BGM_11, BGM_13, BGM_15,
        }

        public enum VoiceTypeEnum
        {
            CommuNormal,
            Attack,
        }

        /// <summary>
        /// Each sheet name is also its file name: "se" is added from "se.acb".
        /// </summary>
        const string SeCueSheet = "se";
        const string BgmCueSheet = "bgm";

        public bool isInit { get; private set; }

        /// <summary>
        /// Every kind of sound has its own player, so stopping or pausing BGM never touches SE or
        /// voice playback.
        /// </summary>
        readonly CriAtomExPlayer sePlayer = new CriAtomExPlayer();
        readonly CriAtomExPlayer bgmPlayer = new CriAtomExPlayer();
        readonly CriAtomExPlayer voicePlayer = new CriAtomExPlayer();

        protected override void OnAwake()
        {
            KeepDestory();
        }

        /// <summary>
        /// Waits for the CRI library object, then registers the SE and BGM cue sheets.
        /// </summary>
        IEnumerator Init()
        {
            // This polls once per frame. If no CriAtom ever appears, isInit stays false.
            while (FindObjectOfType<CriAtom>() == null || CriAtom.CueSheetsAreLoading)
            {
                yield return null;
            }
            LoadCueSeet(SeCueSheet, SeCueSheet + ".acb");
            LoadCueSeet(BgmCueSheet, BgmCueSheet + ".acb");
            UpdateVolume();
            isInit = true;
        }

        protected override void OnStart()
        {
            if (!isInit) StartCoroutine(Init());
        }

        /// <summary>
        /// 設定の音量を各プレイヤーに反映する
        /// </summary>
        public void UpdateVolume()
        {
            sePlayer.SetVolume(PlayerPrefsManager.SeVolume);
            bgmPlayer.SetVolume(PlayerPrefsManager.BgmVolume);
            voicePlayer.SetVolume(PlayerPrefsManager.VoiceVolume);
        }

        public CriAtomExPlayback PlaySe(SeTypeEnum se)
        {
            // The enum member's name is the cue name, so renaming a member changes which cue
            // plays.
            sePlayer.SetCue(SeCueSheet, se.ToString());
            return sePlayer.Start();
        }

        public void PlayBgm(BgmTypeEnum bgm, bool loop)
        {
            PlayBgm(bgm.ToString(), loop);
        }

        public void PlayBgm(string cueName, bool loop)
        {
            // The current track is stopped first, so the BGM player plays only one track at a
            // time.
            bgmPlayer.Stop();
            bgmPlayer.SetCue(BgmCueSheet, cueName);
            // Looping is set on each call, so every track chooses its own looping.
            bgmPlayer.Loop(loop);
            bgmPlayer.Start();
        }

        public void BGMStop()
        {
            bgmPlayer.Stop();
        }

        public void BGMPause()
        {
            // Pause(true) keeps the position so BGMResume can continue from it; BGMStop discards
            // it.
            bgmPlayer.Pause(true);
        }

        public void BGMResume()
        {
            bgmPlayer.Pause(false);
        }

        public CriAtomExPlayback PlayVoice(VoiceTypeEnum voice, string cueSheet)
        {
            return PlayVoice(voice.ToString(), cueSheet);
        }

        /// <summary>
        /// キュー名でボイスを再生する
        /// </summary>
        public CriAtomExPlayback PlayVoice(string cueName, string cueSheet)
        {
            voicePlayer.SetCue(cueSheet, cueName);
            return voicePlayer.Start();
        }

        /// <summary>
        /// ボイスを再生し、再生が終わると一度通知して完了する
        /// </summary>
        public IObservable<Unit> PlayVoiceAsObservable(VoiceTypeEnum voice, string cueSheet)
        {
            // The voice starts only when the observable is subscribed, and once more for each
            // extra subscription. The observable emits one Unit when WaitPlayEnd returns, then
            // completes.
            return Observable.FromCoroutine(() => WaitPlayEnd(PlayVoice(voice, cueSheet)));
        }

        IEnumerator WaitPlayEnd(CriAtomExPlayback playback)
        {
            // The wait continues while the playback is preparing or playing. Any other status,
            // such as ended or stopped, finishes it.
            while (playback.status == CriAtomExPlayback.Status.Prep || playback.status == CriAtomExPlayback.Status.Playing)
            {
                yield return null;
            }
        }

        public void LoadCueSeet(string name, string path)
        {
            CriAtom.AddCueSheet(name, path, null);
        }

        public void UnloadCueSeet(string name)
        {
            CriAtom.RemoveCueSheet(name);
        }
    }
}
