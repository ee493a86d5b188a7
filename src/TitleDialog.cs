/*
 * A dialog base that exposes its title Text so callers and subclasses can set or read it.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// タイトル付きダイアログ
/// </summary>
public class TitleDialog : LANLEDOR.TransitionSystem.Dialog
{
	[SerializeField]
	private Text titleText;

	public Text GetTitleText()
	{
		return titleText;
	}
}
