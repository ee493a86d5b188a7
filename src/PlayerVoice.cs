/*
 * Plays partner voices in battle from per-player cue sheets, whose names come from each
 * controller's Voice value in the data manager. SetUp loads any missing sheets for both players
 * from persistent data. The play methods work out the acting player from a command field and play
 * a voice type from that player's sheet.
 */
using System;
using Assets;
using Revolve.Utility.MonoBehaviour;
using UniRx;

/// <summary>
/// バトルのパートナーのボイス。キューシートはプレイヤーの Voice の値
/// </summary>
public class PlayerVoice : SingletonMonoBehaviour<PlayerVoice>
{
	public string GetCueSheet(GameEngine.ControllerType ctrl)
	{
		var voice = Core.Utility.Singleton<Core.Data.Manager>.Instance.GetValue(ctrl + "/Voice");
		// A missing value gives an empty name, which SetUp skips.
		return voice == null ? string.Empty : voice.ValueToString();
	}

	/// <summary>
	/// 両プレイヤーのボイスのキューシートを読み込む（読み込み済みなら何もしない）
	/// </summary>
	public void SetUp()
	{
		foreach (var ctrl in new[] { GameEngine.ControllerType.PlayerOne, GameEngine.ControllerType.PlayerTwo })
		{
			var sheet = GetCueSheet(ctrl);
			if (!string.IsNullOrEmpty(sheet) && CriAtom.GetCueSheet(sheet) == null)
			{
				CRISoundPlayer.Instance.LoadCueSeet(sheet, System.IO.Path.Combine(UnityEngine.Application.persistentDataPath, sheet));
			}
		}
	}

	/// <summary>
	/// エモーションのボイス（キュー名）をそのプレイヤーのキューシートで鳴らす
	/// </summary>
	public void PlayEmotionVoice(GameEngine.ControllerType ctrl, string cueName)
	{
		CRISoundPlayer.Instance.PlayVoice(cueName, GetCueSheet(ctrl));
	}

	/// <summary>
	/// カードを出した者のボイス。終わると一つ流して完了する
	/// </summary>
	public IObservable<Unit> PlayCard(Core.Command.Communication.JSONCommunicateObject jco)
	{
		// The controller key is the part of Key before the first slash.
		var ctrl = GameEngine.Instance.GetControllerType(jco.GetValue("Key").Split('/')[0]);
		return CRISoundPlayer.Instance.PlayVoiceAsObservable(CRISoundPlayer.VoiceTypeEnum.CommuNormal, GetCueSheet(ctrl));
	}

	/// <summary>
	/// 攻撃する者のボイス。終わると一つ流して完了する
	/// </summary>
	public IObservable<Unit> Attack(Core.Command.Communication.JSONCommunicateObject jco)
	{
		// Here the acting side is taken from From instead of Key.
		var ctrl = GameEngine.Instance.GetControllerType(jco.GetValue("From").Split('/')[0]);
		return CRISoundPlayer.Instance.PlayVoiceAsObservable(CRISoundPlayer.VoiceTypeEnum.Attack, GetCueSheet(ctrl));
	}
}
