/*
 * Shows a title and a URL as text. Open sets both and reveals the URL, and Close hides it again.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ウェブページのダイアログ。ページは描かず、表題とURLを示す
/// </summary>
public class WebViewDialog : LANLEDOR.TransitionSystem.Dialog
{
	[SerializeField]
	private Text titleText;
	[SerializeField]
	private Text urlText;

	public void Open(string title, string url)
	{
		titleText.text = title;
		urlText.text = url;
		urlText.gameObject.SetActive(true);
	}

	public void Close()
	{
		urlText.gameObject.SetActive(false);
	}
}
