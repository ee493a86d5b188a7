/*
 * Sets up the header for each window. Every setter goes through SetButton, which shows a button
 * only when given an action, relabels it when given a label, and replaces its click listeners. The
 * short SetHeaderText overload gives only a back button labelled 戻る, the sort variant adds a sort
 * button, and SetHelp adds a help button.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using LANLEDOR.TransitionSystem;

/// <summary>
/// ウィンドウ上部のヘッダー: タイトル、戻るボタン、右ボタン、ソートボタン、ヘルプボタン。
/// 処理を渡されなかったボタンは隠れる
/// </summary>
public class WindowHeaderManager : MonoBehaviour
{
	[SerializeField]
	private Text titleText;
	[SerializeField]
	private Button backButton;
	[SerializeField]
	private Button rightButton;
	[SerializeField]
	private Button sortButton;
	[SerializeField]
	private Button helpButton;

	public void SetHeaderText(string title, Action back)
	{
		SetHeaderText(title, "戻る", back, null, null);
	}

	public void SetHeaderText(string title, string backLabel, Action back, string rightLabel, Action right)
	{
		titleText.text = title;
		SetButton(backButton, backLabel, back);
		SetButton(rightButton, rightLabel, right);
		// The sort button is hidden on every plain header set so an earlier window's sort does not
		// linger. SetHeaderText_Sort shows it again afterwards.
		SetButton(sortButton, null, null);
	}

	public void SetHeaderText_Sort(string title, string backLabel, Action back, Action sort)
	{
		SetHeaderText(title, backLabel, back, null, null);
		SetButton(sortButton, null, sort);
	}

	/// <summary>
	/// ヘルプボタンを出す。押すとそのウィンドウのヘルプのページを開く
	/// </summary>
	public void SetHelp(string windowName)
	{
		// Example: windowName shop opens html/help/shop.html in the web view dialog.
		SetButton(helpButton, null, () =>
			TransitionSystem.openDialog<WebViewDialog>("Dialog/WebViewDialog").Open("ヘルプ", "html/help/" + windowName + ".html"));
	}

	static void SetButton(Button button, string label, Action action)
	{
		button.gameObject.SetActive(action != null);
		var text = button.GetComponentInChildren<Text>(true);
		// A null label keeps whatever text the button already had.
		if (label != null && text != null) text.text = label;
		// Old listeners are cleared so a reused header never fires an earlier window's handler.
		button.onClick.RemoveAllListeners();
		if (action != null) button.onClick.AddListener(() => action());
	}
}
