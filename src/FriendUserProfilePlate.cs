/*
 * Fills one friend list row with a profile's name, rank, player ID and last login, and forwards
 * taps to the callback set by SetTapFunction.
 */
using System;
using Revolve.Models;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// フレンド一覧の一人分: 名前・ランク・プレイヤーID・最終ログイン。タップで渡された処理を呼ぶ
/// </summary>
public class FriendUserProfilePlate : MonoBehaviour
{
	[SerializeField]
	private Text nameText;
	[SerializeField]
	private Text rankText;
	[SerializeField]
	private Text playerIdText;
	[SerializeField]
	private Text loginText;

	private Action onTap;

	public void SetUserProfilePlate(ProfileModel profile)
	{
		nameText.text = profile.ModelData.Name;
		rankText.text = "Rank " + profile.ModelData.Rank;
		playerIdText.text = "ID " + profile.ModelData.PlayerId;
		loginText.text = "最終ログイン " + profile.ModelData.LoginAt;
	}

	public void SetTapFunction(Action action)
	{
		onTap = action;
	}

	public void OnTap()
	{
		// Taps before a callback is set do nothing.
		if (onTap != null)
		{
			onTap();
		}
	}
}
