using System;
using Revolve.ApiModels;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// デバッグビルドで接続先を選ぶダイアログ
/// </summary>
public class TitleAccessDialogController : MonoBehaviour
{
	public Action<UriMapper.AccessTypes> CallBack;

	/// <summary>
	/// One button per UriMapper.AccessTypes value, in its order.
	/// </summary>
	[SerializeField]
	private Button[] buttons;

	void Start()
	{
		for (int i = 0; i < buttons.Length; i++)
		{
			var type = (UriMapper.AccessTypes)i;
			buttons[i].onClick.AddListener(() => CallBack(type));
		}
	}
}
