/*
 * Runs the login flow as a UniRx chain. It posts account/login, stores the player ID, converts the
 * returned session into a SessionModel, then fetches user/data with that session's headers. The
 * data goes into an OutGameDataContainer kept across scenes before the tutorial battle or Mypage
 * scene is loaded. An unsuccessful login response or a stream error at either request ends in
 * OnLoginError.
 */
using System.Collections.Generic;
using LANLEDOR.TransitionSystem;
using Revolve.ApiModels;
using Revolve.ApiResponseData;
using Revolve.DataContainer;
using Revolve.ModelData;
using Revolve.Models;
using Revolve.Utility;
using UniRx;
using UnityEngine;

/// <summary>
/// ログインシーン。保存したログインIDとこの端末のIDでログインし、プレイヤーのデータを読み込んでマイページへ進む
/// </summary>
public class LoginScene : MonoBehaviour
{
	void Start()
	{
		var jsonApi = Singleton<JsonApiModel>.Instance;
		// The login ID comes from PlayerPrefsManager and the device ID from DeviceIDManager.
		var param = new Dictionary<string, string>
		{
			{ "login_id", PlayerPrefsManager.LoginId.ToString() },
			{ "uuid", DeviceIDManager.GetDeviceID() },
		};
		jsonApi.PostRequest<AccountCreateResponse>("account/login", param).Subscribe(res =>
		{
			if (!res.Success)
			{
				OnLoginError();
				return;
			}
			PlayerPrefsManager.SetPlayerId(res.PlayerId);
			GrowthBeatManager.Instance.SendLaunchEvent();
			var session = res.Session.ToModel<SessionModel, SessionModelData>();
			// Nested inside the first subscription, so it runs only after a successful login has
			// produced a session.
			jsonApi.GetRequest<UserDataResponse>("user/data", session.GetHeaderData()).Subscribe(data =>
			{
				// タイトルに戻って再びログインしたときは前のコンテナを使う
				var container = SingletonMonoBehaviour<OutGameDataContainer>.Instance;
				// Uses Unity's null check; when no instance exists, a new container object is
				// created.
				if (container == null)
				{
					container = new GameObject("OutGameDataContainer").AddComponent<OutGameDataContainer>();
				}
				container.KeepDestory();
				container.SetUserData(session, data);

				// 初めてならチュートリアルのバトルへ（待ちはバトルの準備ができたら終わる）、バトルの後はマイページ
				if (PlayerPrefsManager.TutorialBattle == 1)
				{
					// Cleared before loading, so a later login goes straight on instead of to the
					// tutorial.
					PlayerPrefsManager.TutorialBattle = 0;
					PreBattleAction.PreBattleTutorial();
					UnityEngine.SceneManagement.SceneManager.LoadScene(SceneNameEnum.Battle.ToString());
					return;
				}
				// 読み込み待ちの画面に覆われたままマイページを読み込み、待ちを終える
				UnityEngine.SceneManagement.SceneManager.LoadScene(SceneNameEnum.Mypage.ToString());
				// LoadScene completes in the next frame, so this runs while the login scene is
				// still present.
				FadeSceneTransition.Instance.EndSceneLoading();
			}, _ => OnLoginError());
		}, _ => OnLoginError());
	}

	/// <summary>
	/// 待ちを終えてエラーを出し、OKでタイトルに戻る
	/// </summary>
	void OnLoginError()
	{
		// The loading wait ends first, on failed responses and on request errors alike.
		FadeSceneTransition.Instance.EndSceneLoading();
		TransitionSystem.openDialog("Dialog/SingleButtonDialog", "ログインに失敗しました。\nタイトルに戻ります。");
		// Bound right after opening, so it attaches to this dialog as the top of the lower layer.
		TransitionSystem.bindDialogPositiveButton(() => FadeSceneTransition.Instance.FadeChangeScene(SceneNameEnum.Title));
	}
}
