/*
 * A dialog that passes a ProfileModel to its FriendUserProfilePlate for display.
 */
using Revolve.Models;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// プレイヤーのプロフィールを出すダイアログ
/// </summary>
public class UserProfileDialog : LANLEDOR.TransitionSystem.Dialog
{
	[SerializeField]
	private FriendUserProfilePlate profilePlate;

	public void SetUserProfile(ProfileModel profile)
	{
		profilePlate.SetUserProfilePlate(profile);
	}
}
