/*
 * Copies a user's name, rank, gold and combined stone count into four header Text fields, which
 * only change when UpdateUserDataUi is called again.
 */
using Revolve.Models;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// グローバルナビのヘッダー。ユーザー名・ランク・ゴールド・石を表示する
/// </summary>
public class HeaderController : MonoBehaviour
{
	[SerializeField]
	private Text nameText;

	[SerializeField]
	private Text rankText;

	[SerializeField]
	private Text goldText;

	[SerializeField]
	private Text stoneText;

	/// <summary>
	/// 石は無償と有償の合計
	/// </summary>
	public void UpdateUserDataUi(UserModel user)
	{
		// Every value is read through user.ModelData, so neither user nor ModelData may be null.
		nameText.text = user.ModelData.Name;
		rankText.text = user.ModelData.Rank.ToString();
		goldText.text = user.ModelData.Gold.ToString();
		stoneText.text = (user.ModelData.StoneFree + user.ModelData.StonePayment).ToString();
	}
}
