/*
 * Keeps the sibling Text showing the rare drop count, formatted through TextFormat, until the
 * object is destroyed.
 */
using Revolve.Utility.MonoBehaviour;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class DropRareView : MonoBehaviour
{
	public string TextFormat = "{0}";

	private Text _text;

	public Text text
	{
		// Unity's bool test on _text re-fetches the component if the cached one was destroyed.
		get { return (_text) ? _text : _text = GetComponent<Text>(); }
	}

	private void Start()
	{
		SingletonMonoBehaviour<ObjectController>.Instance.DropRareReadOnlyReactiveProperty
			.TakeUntilDestroy(gameObject)
			.Subscribe(x => text.text = string.Format(TextFormat, x));
	}
}
