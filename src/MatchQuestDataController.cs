/*
 * Quest challenge window: Start wires the header's close button, SetQuestCommonData fills the
 * texts and keeps the quest, and the start button hands that quest to PreBattleAction.
 */
using Assets.Revolve.Scripts.Utility.Prefab;
using LANLEDOR.TransitionSystem;
using Revolve.Models;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// クエストの挑戦画面: クエストの番号と名前、初回クリア報酬
/// </summary>
public class MatchQuestDataController : MonoBehaviour
{
	[SerializeField]
	private PrefabLoader windowHeader;
	[SerializeField]
	private Text questNoText;
	[SerializeField]
	private Text questNameText;
	[SerializeField]
	private Text firstClearRewardText;

	void Start()
	{
		var window = GetComponent<Window>();
		// An empty backTo closes only this window.
		windowHeader.GetScript<WindowHeaderManager>().SetHeaderText("クエスト", () => window.asyncCloseWindow(string.Empty));
	}

	private QuestCommonData quest;

	public void SetQuestCommonData(QuestCommonData quest)
	{
		this.quest = quest;
		questNoText.text = quest.QuestNo;
		questNameText.text = quest.QuestName;
		// With no reward the text is cleared rather than showing a label.
		firstClearRewardText.text = quest.FirstClearReward != null ? "初回クリア報酬 " + quest.FirstClearReward.GetRewardName() : string.Empty;
	}

	/// <summary>
	/// 挑戦ボタン: クエストのバトルへ
	/// </summary>
	public void OnStartButton()
	{
		// Uses the quest stored by SetQuestCommonData; before that call it is null.
		PreBattleAction.PreBattleQuest(quest);
	}
}
