/*
 * Fills the pack list window with one PackButton per pack that MasterPackScheduleModel currently
 * reports. Load resets the header, clears the old buttons, instantiates fresh ones into the
 * FlexibleContent and resizes it. IsComplete lets a caller poll until every created button has
 * finished loading.
 */
using UnityEngine;
using System.Collections.Generic;

using LANLEDOR.TransitionSystem;
using UnityEngine.Events;
using Revolve.Models;
using UnityEngine.UI;
using Revolve.Network.WebAPI;
using Assets.Revolve.Scripts.Network.WebAPI.Models.ResponseParameters;
using Assets.Revolve.Scripts.Network.WebAPI;
using Revolve;
using Assets.Revolve.Scripts.Utility.Prefab;
using System.Linq;

public class PackDataController : MonoBehaviour
{

	[SerializeField]
	private PrefabLoader windowHeader;
	[SerializeField]
	private FlexibleContent contents;
	[SerializeField]
	private GameObject packButtonPrefab;
	/// <summary>
	/// Holds the same PackButton instances that were added to contents, so IsComplete can check
	/// them; cleared together with contents on each Load.
	/// </summary>
	private List<PackButton> packButtonList = new List<PackButton>();

	[SerializeField]
	private GameObject scrollbar;
	[SerializeField]
	private ScrollRect scrollArea;

	/// <summary>
	/// Can be called again to rebuild the list: the children and packButtonList are cleared first,
	/// so buttons from an earlier call do not pile up.
	/// </summary>
	public void Load()
	{
		var headerScript = windowHeader.GetScript<WindowHeaderManager>();
		headerScript.SetHelp(gameObject.name);

		var window = gameObject.GetComponent<Window>();
		headerScript.SetHeaderText("パック", () => window.asyncForceReplaceWindow("MypageTopWindow"));

		contents.DeleteChildren();
		packButtonList.Clear();
		//一覧取得
		var dataList = MasterPackScheduleModel.GetCurrentPackMaster();
		foreach (var data in dataList)
		{
			GameObject packCath = Instantiate(this.packButtonPrefab);
			PackButton packItem = packCath.GetComponent<PackButton>();
			packItem.SetPackInfo(data);
			// Each button opens its next window through this object's Window, so the pack window
			// stays the one doing the transition.
			packItem.SetNextScneneFunc(scene => GetComponent<Window>().asyncOpenWindow(scene));
			contents.ItemList.Add(packCath);
			packButtonList.Add(packItem);
		}

		//パックは24時間で2つ開催されるので、現状だとスクロールは必要ない
		//一応残しているが、3つ以上パックが開催されると動くのは考慮していない
		if (contents.ItemList.Count <= 2)
		{
			// With two or fewer items the list fits, so vertical scrolling and the scrollbar are
			// switched off; with three or more both keep their serialized state.
			scrollArea.vertical = false;
			scrollbar.SetActive(false);
		}

		contents.ReSize();
	}

	/// <summary>
	/// Returns true when no buttons exist, since zero loaded equals a count of zero.
	/// </summary>
	public bool IsComplete()
	{
		int completeCount = packButtonList.Count(x => x.IsLoadComplete);
		return completeCount == packButtonList.Count;
	}
}
