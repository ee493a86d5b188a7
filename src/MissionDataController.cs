/*
 * Shows the mission list and handles reward claims. StartMissionList joins event, normal and
 * achievement missions, in that order, into one list of user/master pairs and feeds it to the
 * ListLight through index-based callbacks. A tap reaches OnMissionTap. A mission still in progress
 * opens its link window. A completed, unclaimed mission calls the receipt API while the UI is
 * blocked; on success it marks the mission received, grants the reward, shows a dialog and
 * rebuilds the list.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Revolve.Scripts.Utility.Prefab;
using LANLEDOR.List;
using LANLEDOR.TransitionSystem;
using Revolve.ApiModels;
using Revolve.ApiResponseData;
using Revolve.DataContainer;
using Revolve.ModelData;
using Revolve.Models;
using Revolve.Utility;
using UniRx;
using UnityEngine;

/// <summary>
/// ミッション一覧 (イベント・通常・アチーブメント)。達成したミッションを押すと報酬を受け取る
/// </summary>
public class MissionDataController : MonoBehaviour
{
	[SerializeField]
	private PrefabLoader windowHeader;

	[SerializeField]
	private ListLight list;

	/// <summary>
	/// Rebuilt by each StartMissionList call. The list callbacks index into it, so it must hold the
	/// same pairs the list was drawn from.
	/// </summary>
	private List<KeyValuePair<UserMissionModelData, MasterMissionModel>> missions = new List<KeyValuePair<UserMissionModelData, MasterMissionModel>>();

	void Start()
	{
		var window = GetComponent<Window>();
		windowHeader.GetScript<WindowHeaderManager>().SetHeaderText("ミッション", () => window.asyncCloseWindow());
	}

	public void StartMissionList()
	{
		missions = MissionManager.GetEventMissions().Select(x => new KeyValuePair<UserMissionModelData, MasterMissionModel>(x.Item1, x.Item2))
			.Concat(MissionManager.GetNormalMissions().Select(x => new KeyValuePair<UserMissionModelData, MasterMissionModel>(x.Item1, x.Item2)))
			.Concat(MissionManager.GetAchieveMissions().Select(x => new KeyValuePair<UserMissionModelData, MasterMissionModel>(x.Item1, x.Item2)))
			.ToList();
		// Gives the item prefab name only for indexes inside the list and null for any index past
		// the end.
		list.GetListItemName = index => index < missions.Count ? "Mission/MissionItem" : null;
		list.ListItemInitialize = (index, item) => { };
		// The tap handler sends the user data from missions[index] together with the master model
		// and state that the item reports.
		list.ListItemInjection = (index, item) =>
			item.GetComponent<MissionItemController>().SetMissionItem(missions[index].Key, missions[index].Value, (model, state) => OnMissionTap(missions[index].Key, model, state));
		list.ReDraw();
	}

	/// <summary>
	/// 達成して未受取のミッションは受け取る。挑戦中のミッションはリンク先のウィンドウを開く
	/// </summary>
	private void OnMissionTap(UserMissionModelData user, MasterMissionModel model, int state)
	{
		// Every state other than CompleteNotReceive returns here. Of those, only states other than
		// Received that have a non-empty LinkWindow open a window.
		if (state != (int)MasterMissionModel.MissionState.CompleteNotReceive)
		{
			if (state != (int)MasterMissionModel.MissionState.Received && !string.IsNullOrEmpty(model.ModelData.LinkWindow))
			{
				TransitionSystem.ClearArguments();
				GetComponent<Window>().asyncOpenWindow(model.ModelData.LinkWindow);
			}
			return;
		}
		// done turns true on any response, successful or not, and on an error, and that ends the
		// UI block below.
		var done = false;
		var param = new Dictionary<string, string> { { "mission_id", user.MissionId } };
		var header = OutGameDataContainer.Instance.SessionModel.GetHeaderData();
		Singleton<JsonApiModel>.Instance.GetRequest<SuccessResponse>("user/mission_receipt", param, header).Subscribe(res =>
		{
			if (res.Success)
			{
				// The state is set locally so that the rebuilt list shows the mission as received.
				user.State = (int)MasterMissionModel.MissionState.Received;
				ReceiveManager.RecieveItem(model.ModelData.RewardId, model.ModelData.RewardAmount);
				TransitionSystem.openDialog("Dialog/ReceivedItemDialog", "ミッション報酬を受け取りました。", true);
				TransitionSystem.GetDialogObject(true).GetComponent<ReceivedItemDialog>().SetMissionRewrdData(model);
				// Rebuilding replaces missions with fresh lists from MissionManager and redraws
				// every row.
				StartMissionList();
			}
			done = true;
		}, _ => done = true);
		FrontWindowEffecter.BlockingUi(this, () => done);
	}
}
