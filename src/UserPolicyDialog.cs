/*
 * A terms-of-use dialog that can leave for the policy page and come back. The read button closes
 * this dialog, opens a web view dialog with this dialog's title and policyUrl, and binds that
 * dialog's positive button to the reopen action set beforehand.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using LANLEDOR.TransitionSystem;

/// <summary>
/// 利用規約の同意ダイアログ
/// </summary>
public class UserPolicyDialog : TitleDialog
{
	public Text PosituveButtonText;
	public Text NegativeButtonText;

	/// <summary>
	/// 規約のページ
	/// </summary>
	[SerializeField]
	private string policyUrl;

	private Action openUserPolicy;

	/// <summary>
	/// 規約のページを閉じたあとこのダイアログを開き直す処理
	/// </summary>
	public void SetOpenUserPolicyFunc(Action func)
	{
		openUserPolicy = func;
	}

	/// <summary>
	/// 規約を読むボタン: このダイアログを閉じて規約のページを開く
	/// </summary>
	public void OnUserPolicyButton()
	{
		TransitionSystem.closeDialog(gameObject);
		TransitionSystem.openDialog<WebViewDialog>("Dialog/WebViewDialog").Open(GetTitleText().text, policyUrl);
		TransitionSystem.bindDialogPositiveButton(openUserPolicy);
	}
}
