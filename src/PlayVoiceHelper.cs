/*
 * Loads a voice cue sheet by name, plays voices from it, and unloads it on Close. SetUp must come
 * first; PlayVoice does nothing until the sheet is loaded.
 */
using UnityEngine;
using Revolve.Utility.MonoBehaviour;
using System.Collections.Generic;
using IO = System.IO;

public class PlayVoiceHelper : MonoBehaviour
{
    string LoadCueName;
    List<Assets.CRISoundPlayer.VoiceTypeEnum> TypeList;

    public void Close()
    {
        if (!string.IsNullOrEmpty(LoadCueName))
        {
            SingletonMonoBehaviour<Assets.CRISoundPlayer>.Instance.UnloadCueSeet(LoadCueName);
            LoadCueName = null;
        }
    }

    /// <summary>
    /// The name is stored even when the sheet is already loaded, so Close unloads it in that case
    /// too; otherwise it is loaded from persistentDataPath.
    /// </summary>
    public void SetUp(string voiceName)
    {
        LoadCueName = voiceName;
        if (CriAtom.GetCueSheet(voiceName) == null)
        {
            var path = IO.Path.Combine(Application.persistentDataPath, LoadCueName);
            SingletonMonoBehaviour<Assets.CRISoundPlayer>.Instance.LoadCueSeet(voiceName, path);
        }
    }

    public void PlayVoice(Assets.CRISoundPlayer.VoiceTypeEnum voiceType)
    {
        // Does nothing if SetUp was not called or the sheet is no longer registered.
        if (LoadCueName != null && CriAtom.GetCueSheet(LoadCueName) != null)
        {
            SingletonMonoBehaviour<Assets.CRISoundPlayer>.Instance.PlayVoice(voiceType, LoadCueName);
        }
    }

    /// <summary>
    /// Always plays CommuNormal through PlayVoice, with the same conditions.
    /// </summary>
    public void PlayRandomVoice()
    {
        //	ランダムボイス

        PlayVoice(Assets.CRISoundPlayer.VoiceTypeEnum.CommuNormal);

    }
}
