/*
 * Shows the user's presents in a list, unreceived ones first and then by present id. Start wires
 * the header close button and the list callbacks, then draws once. Each item opens a PresentDialog
 * that is handed DrawList, so the list is rebuilt after the dialog acts.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Revolve.Scripts.Utility.Prefab;
using LANLEDOR.List;
using LANLEDOR.TransitionSystem;
using Revolve.DataContainer;
using Revolve.Models;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// プレゼントボックス。未受取を先に並べ、押すとプレゼントダイアログを開く (受取・保護・削除のあと並べ直す)
/// </summary>
public class PresentDataController : MonoBehaviour
{
	[SerializeField]
	private PrefabLoader windowHeader;

	[SerializeField]
	private ListLight list;

	private List<UserPresentModel> presents = new List<UserPresentModel>();

	void Start()
	{
		var window = GetComponent<Window>();
		windowHeader.GetScript<WindowHeaderManager>().SetHeaderText("プレゼント", () => window.asyncCloseWindow());
		list.GetListItemName = index => index < presents.Count ? "Present/PresentItem" : null;
		// The click is bound once at initialise but reads presents when clicked. After DrawList
		// reorders the list, an item opens whichever present now sits at its index.
		list.ListItemInitialize = (index, item) => item.GetComponent<Button>().onClick.AddListener(() =>
			TransitionSystem.openDialog<PresentDialog>("Dialog/PresentDialog").SetPresentModel(presents[index], DrawList));
		list.ListItemInjection = (index, item) =>
		{
			var present = presents[index];
			item.transform.Find("Title").GetComponent<Text>().text = present.ModelData.Title;
			item.transform.Find("Icon").GetComponent<ItemImageIcon>().SetItem(present.ModelData.ItemId, string.Empty);
			item.transform.Find("Num").GetComponent<Text>().text = present.ModelData.Num > 0 ? string.Format("×{0}", present.ModelData.Num) : string.Empty;
			item.transform.Find("State").GetComponent<Text>().text = present.IsNotYetReceived() ? string.Empty : present.IsLock() ? "保護中" : "受取済み";
		};
		DrawList();
	}

	private void DrawList()
	{
		presents = OutGameDataContainer.Instance.UserPresentMap.Values
			.OrderByDescending(x => x.IsNotYetReceived()).ThenBy(x => x.ModelData.PresentId).ToList();
		list.ReDraw();
	}
}
