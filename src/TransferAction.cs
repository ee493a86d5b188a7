/*
 * Handles moving an account between devices. OpenTransferDialog asks for the player ID, then for
 * the code. Transfer posts both with this device's ID and, on success, saves the returned player
 * ID, new code and login ID before returning to the title scene. IssueTransferCode asks the server
 * for a fresh code using the current session header. Both block the UI until their request
 * answers, whatever the result.
 */
using System;
using System.Collections.Generic;
using LANLEDOR.TransitionSystem;
using Revolve.ApiModels;
using Revolve.ApiResponseData;
using Revolve.DataContainer;
using Revolve.Utility;
using Revolve.Utility.MonoBehaviour;
using UniRx;
using UnityEngine;

/// <summary>
/// 引継ぎ。パスコードが引継ぎコードを兼ね、発行や引継ぎのたびにサーバーが新しくする。
/// </summary>
public static class TransferAction
{
	private const string VIEW_PATH = "Dialog/";

	/// <summary>
	/// プレイヤーIDと引継ぎコードを入力し、アカウントをこの端末に移す
	/// </summary>
	public static void OpenTransferDialog(MonoBehaviour owner, Action onComplete)
	{
		TransitionSystem.openDialog(VIEW_PATH + "InputFieldDialog", "プレイヤーIDを入力してください。");
		// The input component is taken right after opening, so the button closure reads the value
		// at press time.
		var playerIdInput = TransitionSystem.GetDialogObject().GetComponent<InputFieldDialog>();
		playerIdInput.SetInputValue("");
		TransitionSystem.bindDialogPositiveButton(() =>
		{
			var playerId = playerIdInput.GetInputValue();
			// The code prompt opens from inside the first prompt's button handler, so the player
			// ID is captured before the code is asked for.
			TransitionSystem.openDialog(VIEW_PATH + "InputFieldDialog", "引継ぎコードを入力してください。", true);
			var codeInput = TransitionSystem.GetDialogObject(true).GetComponent<InputFieldDialog>();
			codeInput.SetInputValue("");
			TransitionSystem.bindDialogPositiveButton(() => Transfer(owner, playerId, codeInput.GetInputValue(), onComplete), true);
		});
	}

	static void Transfer(MonoBehaviour owner, string playerId, string passCode, Action onComplete)
	{
		var param = new Dictionary<string, string>
		{
			{ "player_id", playerId },
			{ "pass_code", passCode },
			{ "uuid", DeviceIDManager.GetDeviceID() },
		};
		// The UI block lasts until the predicate sees done. The success and error handlers both
		// set it first, so the block lifts either way.
		bool done = false;
		FrontWindowEffecter.BlockingUi(owner, () => done);
		Singleton<JsonApiModel>.Instance.PostRequest<AccountCreateResponse>("account/transfer", param).Subscribe(res =>
		{
			done = true;
			// A reply that arrives but reports failure is shown as a wrong ID or code, separately
			// from network errors.
			if (!res.Success)
			{
				TransitionSystem.openDialog(VIEW_PATH + "SingleButtonDialog", "プレイヤーIDまたは引継ぎコードが正しくありません。");
				return;
			}
			// These are stored before the confirmation dialog opens, so the new account is kept
			// even if the title scene is never reached.
			PlayerPrefsManager.SetPlayerId(res.PlayerId);
			PlayerPrefsManager.SetPassCode(res.PassCode);
			PlayerPrefsManager.SetLoginId(res.Session.LoginId);
			TransitionSystem.openDialog(VIEW_PATH + "SingleButtonDialog", "引継ぎが完了しました。");
			TransitionSystem.bindDialogPositiveButton(() =>
			{
				if (onComplete != null) onComplete();
				// Reloading from the title scene starts everything again under the transferred
				// account.
				FadeSceneTransition.Instance.FadeChangeScene(SceneNameEnum.Title);
			});
		}, error =>
		{
			done = true;
			TransitionSystem.openDialog(VIEW_PATH + "SingleButtonDialog", "通信エラーが発生しました。\n電波のよい場所で再度お試しください。");
		});
	}

	/// <summary>
	/// 新しい引継ぎコードを発行して保存する
	/// </summary>
	public static void IssueTransferCode(MonoBehaviour owner, Action onComplete)
	{
		var header = SingletonMonoBehaviour<OutGameDataContainer>.Instance.SessionModel.GetHeaderData();
		bool done = false;
		FrontWindowEffecter.BlockingUi(owner, () => done);
		Singleton<JsonApiModel>.Instance.GetRequest<AccountCreateResponse>("user/transfer_code_issue", header).Subscribe(res =>
		{
			done = true;
			// The newly issued code replaces the stored one.
			PlayerPrefsManager.SetPassCode(res.PassCode);
			if (onComplete != null) onComplete();
		}, error =>
		{
			done = true;
			TransitionSystem.openDialog(VIEW_PATH + "SingleButtonDialog", "通信エラーが発生しました。\n電波のよい場所で再度お試しください。");
		});
	}

	/// <summary>
	/// 発行済みの引継ぎコード。未発行なら空
	/// </summary>
	public static string GetPassCode()
	{
		return PlayerPrefsManager.PassCode;
	}
}
