/*
 * Typed wrappers around PlayerPrefs keys. Bools are stored as ints 1 or 0, volumes as floats,
 * account values as strings or ints, and the info read time as a formatted string. Each getter
 * gives the default that applies before anything is saved, and DeleteCacheData removes only the
 * read-time key.
 */
using System;
using UnityEngine;

namespace Revolve.Utility
{
	/// <summary>
	/// 端末に保存する設定とアカウント情報
	/// </summary>
	public static class PlayerPrefsManager
	{
		static bool GetBool(string key, bool defaultValue)
		{
			// Any non-zero stored int reads as true. The default goes through the same 1/0
			// encoding, so a missing key returns defaultValue.
			return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
		}

		static void SetBool(string key, bool value)
		{
			PlayerPrefs.SetInt(key, value ? 1 : 0);
		}

		public static bool GameHighQualityMode
		{
			// Until set, high quality, turn-end check, cut-ins, legend and emotion display read as
			// on. Power saving reads as off.
			get { return GetBool("GameHighQualityMode", true); }
			set { SetBool("GameHighQualityMode", value); }
		}

		public static bool PowerSavingMode
		{
			get { return GetBool("PowerSavingMode", false); }
			set { SetBool("PowerSavingMode", value); }
		}

		public static bool BattleTurnEndCheck
		{
			get { return GetBool("BattleTurnEndCheck", true); }
			set { SetBool("BattleTurnEndCheck", value); }
		}

		public static bool BattleShowCutIn
		{
			get { return GetBool("BattleShowCutIn", true); }
			set { SetBool("BattleShowCutIn", value); }
		}

		public static bool BattleShowLegend
		{
			get { return GetBool("BattleShowLegend", true); }
			set { SetBool("BattleShowLegend", value); }
		}

		public static bool BattleShowEmotion
		{
			get { return GetBool("BattleShowEmotion", true); }
			set { SetBool("BattleShowEmotion", value); }
		}

		public static float SeVolume
		{
			// Volumes default to 1 and are stored as given, with no clamping here.
			get { return PlayerPrefs.GetFloat("SeVolume", 1f); }
			set { PlayerPrefs.SetFloat("SeVolume", value); }
		}

		public static float BgmVolume
		{
			get { return PlayerPrefs.GetFloat("BgmVolume", 1f); }
			set { PlayerPrefs.SetFloat("BgmVolume", value); }
		}

		public static float VoiceVolume
		{
			get { return PlayerPrefs.GetFloat("VoiceVolume", 1f); }
			set { PlayerPrefs.SetFloat("VoiceVolume", value); }
		}

		/// <summary>
		/// 空ならアカウント未作成
		/// </summary>
		public static string PlayerId
		{
			get { return PlayerPrefs.GetString("PlayerId", ""); }
		}

		public static void SetPlayerId(string playerId)
		{
			PlayerPrefs.SetString("PlayerId", playerId);
		}

		/// <summary>
		/// 0未満ならアカウント未作成
		/// </summary>
		public static int LoginId
		{
			get { return PlayerPrefs.GetInt("LoginId", -1); }
		}

		/// <summary>
		/// UserName is write-only in this class; no getter reads it.
		/// </summary>
		public static void SetUserName(string name)
		{
			PlayerPrefs.SetString("UserName", name);
		}

		/// <summary>
		/// 引継ぎにも使うパスコード。空なら未発行
		/// </summary>
		public static string PassCode
		{
			get { return PlayerPrefs.GetString("PassCode", ""); }
		}

		public static void SetPassCode(string passCode)
		{
			PlayerPrefs.SetString("PassCode", passCode);
		}

		public static void SetLoginId(int loginId)
		{
			PlayerPrefs.SetInt("LoginId", loginId);
		}

		/// <summary>
		/// 1ならアカウントを作ったばかりで、チュートリアルのバトルがまだ
		/// </summary>
		public static int TutorialBattle
		{
			get { return PlayerPrefs.GetInt("TutorialBattle", 0); }
			set { PlayerPrefs.SetInt("TutorialBattle", value); }
		}

		/// <summary>
		/// お知らせを最後に読んだ日時
		/// </summary>
		public static DateTime InfoLastReadDate
		{
			get { return TimeConverter.StringToDateTime(PlayerPrefs.GetString("InfoLastReadDate", "")); }
			// Stored as yyyy-MM-dd HH:mm:ss, so sub-second precision is lost. The getter reads it
			// back through TimeConverter.StringToDateTime.
			set { PlayerPrefs.SetString("InfoLastReadDate", value.ToString("yyyy-MM-dd HH:mm:ss")); }
		}

		public static int FirstMypageTransition
		{
			// Int flag that defaults to 0 and is stored as given.
			get { return PlayerPrefs.GetInt("FirstMypageTransition", 0); }
			set { PlayerPrefs.SetInt("FirstMypageTransition", value); }
		}

		/// <summary>
		/// サーバーデータのキャッシュ（お知らせ既読日時）を消す。アカウントと設定は残す。
		/// </summary>
		public static void DeleteCacheData()
		{
			// After removal, InfoLastReadDate falls back to its empty-string default on the next
			// read.
			PlayerPrefs.DeleteKey("InfoLastReadDate");
		}
	}
}
