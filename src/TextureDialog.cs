/*
 * A dialog that pages through a list of sprites. SetTextrue shows the first one, and OnNext
 * advances; past the last image it closes itself and runs the close action.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LANLEDOR.TransitionSystem;

/// <summary>
/// 画像を1枚ずつめくって見せるダイアログ
/// </summary>
public class TextureDialog : Dialog
{
	[SerializeField]
	private Image image;
	[SerializeField]
	private Text pageText;

	private List<Sprite> textures;
	private int page;
	private Action onClose;

	public void SetTextrue(List<Sprite> list)
	{
		textures = list;
		// Needs a non-empty list, because index 0 is shown at once.
		ShowPage(0);
	}

	public void SetOnClose(Action action)
	{
		onClose = action;
	}

	/// <summary>
	/// 次へボタン: 次の画像へ。最後の画像なら閉じる
	/// </summary>
	public void OnNext()
	{
		if (page + 1 < textures.Count)
		{
			ShowPage(page + 1);
			return;
		}
		TransitionSystem.closeDialog(gameObject);
		onClose?.Invoke();
	}

	void ShowPage(int index)
	{
		page = index;
		image.sprite = textures[index];
		// Example: the second of five images shows 2/5.
		pageText.text = (index + 1) + "/" + textures.Count;
	}
}
