/*
 * Writes a given string into the UI Text that is assigned in the Inspector.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ウィンドウのタイトル表示
/// </summary>
public class WindowTitle : MonoBehaviour
{
	[SerializeField]
	private Text titleText;

	public void SetText(string text)
	{
		titleText.text = text;
	}
}
