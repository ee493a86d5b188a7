/*
 * The battle log panel. On start it hides the panel and listens to UIController's Play stream.
 * Each Caption or GameEndCaption adds one line of title and text, and the whole text is rebuilt
 * from the list.
 */
using System.Collections.Generic;
using Assets.Revolve.Scripts.Battle.View;
using Revolve.Utility.MonoBehaviour;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// バトル中の記録の一覧。見せた文字（カードの名前と文、ゲームセット）を記録し、ログのボタンで開け閉めする
/// </summary>
public class BattleLogUI : SingletonMonoBehaviour<BattleLogUI>
{
	[SerializeField]
	private GameObject panel;
	[SerializeField]
	private Text logText;

	private readonly List<string> logs = new List<string>();

	protected override void OnStart()
	{
		panel.SetActive(false);
		UIController.Instance.PlayProcessAsObservable.Where(x => x.Key == "Caption" || x.Key == "GameEndCaption").TakeUntilDestroy(gameObject).Subscribe(x =>
		{
			string card = x.Jco.GetValue("Card");
			// GameEndCaption gets the title "GAME SET！！". Otherwise the title is the card's name
			// from Core.Data.Manager at card + "/Name", or empty when the command has no Card
			// value.
			string title = x.Key == "GameEndCaption" ? "GAME SET！！" : card == null ? string.Empty : Core.Utility.Singleton<Core.Data.Manager>.Instance.GetValue(card + "/Name").ValueToString();
			logs.Add(title + " " + x.Jco.GetValue("Text"));
			logText.text = string.Join("\n", logs);
		});
	}

	public void Clear()
	{
		// Only the list is emptied; logText is rebuilt from it at the next entry.
		logs.Clear();
	}

	/// <summary>
	/// 記録の一覧を開け閉めする
	/// </summary>
	public void Show()
	{
		panel.SetActive(!panel.activeSelf);
	}
}
