/*
 * Refreshes the cached information map in OutGameDataContainer and displays it. preProcessing
 * takes the cached dictionary and requests entries using the id of its newest entry. The response
 * is merged into that same dictionary, and isPreProcessing waits for the callback's flag.
 * onWindowOpen then draws the merged map through InformationDataController.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using LANLEDOR.TransitionSystem;
using Revolve.ApiModels;
using Revolve.ApiRequestData;
using Revolve.ApiResponseData;
using Revolve.DataContainer;
using Revolve.LogModels;
using Revolve.ModelData;
using Revolve.Models;
using Revolve.Utility;
using Revolve.Web;
using UniRx;

public class InformationWindowController : WindowControllerAbstract
{
    private bool isCompleate;
    private Dictionary<string , MasterInformationModel> infoAllMap;

    public InformationWindowController()
	{
	}

	public override void preProcessing()
	{
        var outGameData = SingletonMonoBehaviour<OutGameDataContainer>.Instance;
        infoAllMap = outGameData.InformationMap;

	    // Picks the entry with the latest UpdatedAtDateTime; on an empty map FirstOrDefault
	    // returns null.
	    var latestInf = infoAllMap.Values.OrderByDescending(x => x.UpdatedAtDateTime).FirstOrDefault();
        var sessionModel = SingletonMonoBehaviour<OutGameDataContainer>.Instance.SessionModel;
        var jsonApiModel = Singleton<JsonApiModel>.Instance;
        Dictionary<string, string> param = new Dictionary<string, string>();
	    // With no cached entries, information_id is sent as "0".
	    var informationId = latestInf != null ? latestInf.ModelData.InformationId : "0";
	    param.Add("information_id", informationId);
        jsonApiModel.GetRequest<MasterInformationListResponse>("user/information_list", param , sessionModel.GetHeaderData())
            .Subscribe(res =>
            {
                foreach (var informationModelData in res.InformationDataList)
                {
                    // Entries are keyed by InformationId, so a returned id already in the map
                    // replaces the cached model and a new id adds an entry.
                    infoAllMap[informationModelData.InformationId] = informationModelData.ToModel<MasterInformationModel , MasterInformationModelData>();
                }
                isCompleate = true;
            });

	    outGameData.SetInformationMap( infoAllMap );
	}

	public override bool isPreProcessing()
	{
        return !isCompleate;
    }

	public override void onWindowCreate()
	{
		Debug.Log("InformationWindowController onWindowCreate");
	}

	public override void onWindowDestroy()
	{
		Debug.Log("InformationWindowController onWindowDestroy");
	}

	public override void onWindowOpen()
	{
	    var controller = parent.GetComponent<InformationDataController>();
        controller.DrawList(infoAllMap);
    }

	public override void onWindowClose()
	{
		Debug.Log("InformationWindowController onWindowClose");
	}

	public override void onUpdate()
	{

	}

}
