/*
 * Fills three text fields from a UserModel and looks up the partner's name by PartnerId.
 */
using Revolve.Models;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 自分のプロフィール: 名前・ランク・相方
/// </summary>
public class UserProfilePlate : MonoBehaviour
{
	[SerializeField]
	private Text nameText;
	[SerializeField]
	private Text rankText;
	[SerializeField]
	private Text partnerText;

	public void SetUserData(UserModel user)
	{
		nameText.text = user.ModelData.Name;
		// Example: rank 12 shows Rank 12.
		rankText.text = "Rank " + user.ModelData.Rank;
		var partner = PartnerDataModel.GetPartner(user.ModelData.PartnerId);
		// A partner ID with no match leaves the partner text empty.
		partnerText.text = partner != null ? partner.ModelData.Name : string.Empty;
	}
}
