/*
 * Decides which quest the quest match window shows. onWindowOpen reads quest_type and quest_id
 * from the TransitionSystem arguments, falling back to the field values. It picks the model class
 * for the type, converts the quest to QuestCommonData and hands it to MatchQuestDataController. It
 * also writes both values back as arguments.
 */
using LANLEDOR.TransitionSystem;
using Revolve.Models;
using UnityEngine;

public class MatchQuestWindowController : WindowControllerAbstract
{
	/// <summary>
	/// These start as "1" and "story" and are overwritten by arguments. A later open of the same
	/// instance without arguments therefore reuses the previous quest.
	/// </summary>
	private string questId = "1";
	private string questType = "story";

	public MatchQuestWindowController()
	{
	}

	public override void onWindowCreate()
	{
		Debug.Log("MatchQuestWindowController onWindowCreate");
	}

	public override void onWindowDestroy()
	{
		Debug.Log("MatchQuestWindowController onWindowDestroy");
	}

	public override void onWindowOpen()
	{
		var questTypeArg = TransitionSystem.GetArgement("quest_type");
		if (questTypeArg != null)
		{
			// The as cast gives null for an argument that is not a string, and the empty check
			// below then reports it.
			questType = questTypeArg as string;
		}

		var questIdArg = TransitionSystem.GetArgement("quest_id");
		if (questIdArg != null)
		{
			questId = questIdArg as string;
		}

		if (string.IsNullOrEmpty(questId) || string.IsNullOrEmpty(questType))
		{
			// Only logged; the method carries on with the values as they are.
			Debug.LogError("questId or questType is empty");
		}

		QuestCommonData commonData = null;
		// A type not listed here leaves commonData null, and that null is passed to the data
		// controller.
		switch (questType)
		{
			case "story":
				var storyQuest = StoryQuestModel.GetQuest(questId);
				commonData = storyQuest.ToCommonData();
				break;
			case "partner":
				var partnerQuest = PartnerQuestModel.GetQuest(questId);
				commonData = partnerQuest.ToCommonData();
				break;
			case "event":
				var eventQuest = MasterEventQuestModel.GetQuest(questId);
				commonData = eventQuest.ToCommonData();
				break;
			case "daily":
				var dailyQuest = MasterDailyQuestModel.GetQuest(questId);
				commonData = dailyQuest.ToCommonData();
				break;
			case "ex":
				var exQuest = MasterExQuestModel.GetQuest(questId);
				commonData = exQuest.ToCommonData();
				break;
			case "scenario":
				var scenarioQuest = ScenarioQuestModel.GetQuest(questId);
				commonData = scenarioQuest.ToCommonData();
				break;
		}

		// Writing the resolved values back means the arguments name the quest actually shown,
		// defaults included.
		TransitionSystem.SetArgument("quest_type", questType);
		TransitionSystem.SetArgument("quest_id", questId);
		var controller = parent.GetComponent<MatchQuestDataController>();
		controller.SetQuestCommonData(commonData);
	}

	public override void onWindowClose()
	{
		Debug.Log("MatchQuestWindowController onWindowClose");
	}

	public override void onUpdate()
	{

	}

}
