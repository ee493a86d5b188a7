/*
 * Builds the information list screen. DrawList keeps only current entries, sorts them, points
 * ListLight's three callbacks at that sorted list, redraws and then stores the viewing time. The
 * time read at the start of DrawList decides both the "New" badge on each row and the flag passed
 * to InformationDialog when a row is tapped, so the two agree for one view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Revolve.Scripts.Utility.Prefab;
using LANLEDOR.List;
using LANLEDOR.TransitionSystem;
using Revolve.Config;
using Revolve.Models;
using Revolve.Utility;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// お知らせ一覧。開催中のお知らせを表示順に並べ、押すとお知らせダイアログを開く。
/// 一覧を見た時点で既読にする
/// </summary>
public class InformationDataController : MonoBehaviour
{
	[SerializeField]
	private PrefabLoader windowHeader;

	[SerializeField]
	private ListLight list;

	private List<MasterInformationModel> infoList = new List<MasterInformationModel>();
	private DateTime lastReadDate;

	void Start()
	{
		var window = GetComponent<Window>();
		// The header's back action closes this window through Window, which first waits on its
		// controller's CanClose.
		windowHeader.GetScript<WindowHeaderManager>().SetHeaderText("お知らせ", () => window.asyncCloseWindow());
	}

	public void DrawList(Dictionary<string, MasterInformationModel> infoMap)
	{
		// Read before the last step of DrawList overwrites the stored time, so all comparisons use
		// the previous visit.
		lastReadDate = PlayerPrefsManager.InfoLastReadDate;
		// Ascending Num first, then the latest start first: entries (Num 1, start day 5), (Num 1,
		// start day 3), (Num 2) come out in that order.
		infoList = infoMap.Values.Where(x => x.IsCurrent())
			.OrderBy(x => x.ModelData.Num).ThenByDescending(x => x.StartAtDateTime).ToList();
		// Returning null past the end stops ListLight's loop and trims rows left over from a
		// longer list.
		list.GetListItemName = index => index < infoList.Count ? "Information/InformationItem" : null;
		// Runs once per created row; the click reads infoList at the row's index when pressed, so
		// a reused row opens whatever entry now sits at that position.
		list.ListItemInitialize = (index, item) =>
			item.GetComponent<Button>().onClick.AddListener(() => OpenInformation(infoList[index]));
		list.ListItemInjection = (index, item) =>
		{
			var info = infoList[index];
			item.transform.Find("Title").GetComponent<Text>().text = info.ModelData.Title;
			item.transform.Find("Category").GetComponent<Text>().text = Config.GetInfoCategoryName(info.ModelData.Category);
			item.transform.Find("Date").GetComponent<Text>().text = TimeConverter.GetDateToStringDefault(info.UpdatedAtDateTime);
			item.transform.Find("New").gameObject.SetActive(IsNew(info));
		};
		list.ReDraw();
		// Written after ReDraw, so this draw's badges still compare against the old time.
		PlayerPrefsManager.InfoLastReadDate = DateTime.Now;
	}

	/// <summary>
	/// 前に一覧を見た後に始まったか更新されたお知らせ
	/// </summary>
	private bool IsNew(MasterInformationModel info)
	{
		return lastReadDate < info.StartAtDateTime || lastReadDate < info.UpdatedAtDateTime;
	}

	private void OpenInformation(MasterInformationModel info)
	{
		TransitionSystem.openDialog<InformationDialog>("Dialog/InformationDialog").SetInformationModel(info, IsNew(info));
	}
}
