/*
 * Fills one mission row from the master model and the user's state, and wires its button to report
 * the model and the current state back to the caller.
 */
using System;
using Revolve.ModelData;
using Revolve.Models;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ミッション一行: 内容、報酬、状態のボタン。ボタンを押すとミッションと状態を渡す
/// </summary>
public class MissionItemController : MonoBehaviour
{
	[SerializeField]
	private Text descriptionText;
	[SerializeField]
	private ItemImageIcon rewardIcon;
	[SerializeField]
	private Text rewardNumText;
	[SerializeField]
	private Button button;
	[SerializeField]
	private Text stateText;

	public void SetMissionItem(UserMissionModelData user, MasterMissionModel model, Action<MasterMissionModel, int> onTap)
	{
		descriptionText.text = model.ModelData.Description;
		rewardIcon.SetItem(model.ModelData.RewardId, string.Empty);
		// Example: a RewardAmount of 5 shows as "×5".
		rewardNumText.text = string.Format("×{0}", model.ModelData.RewardAmount);
		// CompleteNotReceive and Received have their own labels. Every other state value is shown
		// as in progress.
		switch ((MasterMissionModel.MissionState)user.State)
		{
			case MasterMissionModel.MissionState.CompleteNotReceive:
				stateText.text = "受け取る";
				break;
			case MasterMissionModel.MissionState.Received:
				stateText.text = "受取済み";
				break;
			default:
				stateText.text = "挑戦中";
				break;
		}
		// Received rows cannot be pressed.
		button.interactable = user.State != (int)MasterMissionModel.MissionState.Received;
		// Clearing first keeps repeated SetMissionItem calls from stacking handlers, so one tap
		// fires only the latest callback.
		button.onClick.RemoveAllListeners();
		// user.State is read when the button is clicked, so a state changed after setup is the one
		// that gets reported.
		button.onClick.AddListener(() => onTap(model, user.State));
	}
}
