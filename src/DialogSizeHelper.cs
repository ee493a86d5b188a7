/*
 * Sets this RectTransform's height to fit its text plus a fixed margin, but never below minHeight.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 本文の長さに合わせてダイアログの枠(このオブジェクト)の高さを変える
/// </summary>
public class DialogSizeHelper : MonoBehaviour
{
	[SerializeField]
	private Text text;
	[SerializeField]
	private float minHeight = 400f;
	/// <summary>
	/// 本文以外(タイトル・ボタン)の高さ
	/// </summary>
	[SerializeField]
	private float margin = 200f;

	/// <summary>
	/// Example: a text height of 150 plus a margin of 200 gives 350, so 400 is used.
	/// </summary>
	public void SetSize()
	{
		((RectTransform)transform).SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Mathf.Max(minHeight, text.preferredHeight + margin));
	}
}
