/*
 * Shows a follow or unfollow confirmation dialog for a profile. On confirm, it calls the matching
 * API and blocks input until there is an answer. onClose runs on every path, and onDone runs only
 * after a successful response has updated the stored follow count.
 */
using System;
using System.Collections.Generic;
using LANLEDOR.TransitionSystem;
using Revolve.ApiModels;
using Revolve.ApiResponseData;
using Revolve.DataContainer;
using Revolve.Models;
using UniRx;
using UnityEngine;

/// <summary>
/// フォロー・フォロー解除の確認ダイアログと通信
/// </summary>
public static class FriendActionUtility
{
	/// <summary>
	/// 「フォローしますか？」を出す。フォローできたら onDone、ダイアログの後に必ず onClose
	/// </summary>
	public static void OpenFollowWindow(MonoBehaviour owner, ProfileModel profile, Action onDone, Action onClose)
	{
		Open(owner, profile, "フォローしますか？", "フォローする", "friend/follow", onDone, onClose);
	}

	/// <summary>
	/// 「フォローを解除しますか？」を出す。解除できたら onDone、ダイアログの後に必ず onClose
	/// </summary>
	public static void OpenUnFollowWindow(MonoBehaviour owner, ProfileModel profile, Action onDone, Action onClose)
	{
		Open(owner, profile, "フォローを解除しますか？", "解除する", "friend/unfollow", onDone, onClose);
	}

	static void Open(MonoBehaviour owner, ProfileModel profile, string message, string positiveLabel, string api, Action onDone, Action onClose)
	{
		TransitionSystem.openDialog("Dialog/UserProfileTwoButtonDialog", message);
		TransitionSystem.GetDialogObject().GetComponent<UserProfileDialog>().SetUserProfile(profile);
		TransitionSystem.GetDialogPositiveButtonText().text = positiveLabel;
		TransitionSystem.bindDialogNegativeButton(() => Invoke(onClose));
		TransitionSystem.bindDialogPositiveButton(() =>
		{
			var data = OutGameDataContainer.Instance;
			var param = new Dictionary<string, string> { { "player_id", profile.ModelData.PlayerId } };
			bool finished = false;
			FollowResponse response = null;
			JsonApiModel.Instance.GetRequest<FollowResponse>(api, param, data.SessionModel.GetHeaderData())
				.Subscribe(res => { response = res; finished = true; }, e => finished = true);
			// 応答の処理は入力止めの中で行う (onClose で owner が消えても止めは解ける)
			FrontWindowEffecter.BlockingUi(owner, () =>
			{
				if (!finished)
				{
					return false;
				}
				// A response with Success false opens a single-button dialog and leaves onClose to
				// that dialog's button.
				if (response != null && !response.Success)
				{
					// 上限を超えるフォローはできない
					TransitionSystem.openDialog("Dialog/SingleButtonDialog", "フォローできる人数の上限に達しています。");
					TransitionSystem.bindDialogPositiveButton(() => Invoke(onClose));
					return true;
				}
				// With a null response, which means the request failed, only onClose runs.
				if (response != null)
				{
					// The returned FollowCount replaces the stored one before ChangeUserModel is
					// called.
					data.UserModel.ModelData.FollowCount = response.FollowCount;
					data.ChangeUserModel();
					Invoke(onDone);
				}
				Invoke(onClose);
				return true;
			});
		});
	}

	static void Invoke(Action action)
	{
		// Lets callers pass null for either callback.
		if (action != null)
		{
			action();
		}
	}
}
