/*
 * Lets the player pick one of their owned partners from a dialog list and sends the choice to the
 * server. The list is built from the user's partner keys, leaving out any with no partner model.
 * Tapping an item closes the dialog and calls Change. Change fires the request and blocks the UI
 * until the reply settles, and only then updates the local user model and calls onChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LANLEDOR.List;
using LANLEDOR.TransitionSystem;
using Revolve.ApiModels;
using Revolve.ApiResponseData;
using Revolve.DataContainer;
using Revolve.Models;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 相方の変更: 持っている相方から選び、サーバーに伝える
/// </summary>
public static class PartnerActionUtility
{
	/// <summary>
	/// 相方を選ぶダイアログを開く。変わったら onChanged。isUpper なら上段に開く
	/// </summary>
	public static void OpenPartnerChangeWindow(MonoBehaviour owner, Action onChanged, bool isUpper = true)
	{
		var partners = OutGameDataContainer.Instance.UserPartners.Keys.Select(PartnerDataModel.GetPartner).Where(x => x != null).ToList();
		TransitionSystem.openDialog("Dialog/PartnerChangeDialog", "相方を選んでください", isUpper);
		var list = TransitionSystem.GetDialogObject(isUpper).GetComponentInChildren<ListLight>();
		// Returning null past the last partner tells the list where to stop.
		list.GetListItemName = i => i < partners.Count ? "Partner/PartnerChangeItem" : null;
		list.ListItemInitialize = (i, item) => { };
		list.ListItemInjection = (i, item) =>
		{
			item.GetComponentInChildren<Text>().text = partners[i].ModelData.Name;
			var button = item.GetComponent<Button>();
			// Item objects can be reused on redraw, so earlier listeners are removed before the
			// one for index i is bound.
			button.onClick.RemoveAllListeners();
			button.onClick.AddListener(() => Change(owner, partners[i].ModelData.PartnerId, onChanged, isUpper));
		};
		list.ReDraw();
	}

	static void Change(MonoBehaviour owner, string partnerId, Action onChanged, bool isUpper)
	{
		TransitionSystem.closeDialog(isUpper);
		var data = OutGameDataContainer.Instance;
		var param = new Dictionary<string, string> { { "partner_id", partnerId } };
		bool finished = false;
		SuccessResponse response = null;
		JsonApiModel.Instance.GetRequest<SuccessResponse>("user/partner_change", param, data.SessionModel.GetHeaderData())
			.Subscribe(res => { response = res; finished = true; }, e => finished = true);
		FrontWindowEffecter.BlockingUi(owner, () =>
		{
			if (!finished)
			{
				return false;
			}
			if (response != null && response.Success)
			{
				data.UserModel.ModelData.PartnerId = partnerId;
				data.ChangeUserModel();
				onChanged();
			}
			return true;
		});
	}
}
