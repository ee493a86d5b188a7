/*
 * Loads the mutual-follow list from the server before the window opens, then hands it to
 * FriendEachFollowDataController. preProcessing starts a GET to friend/mutual_follower_list with
 * the session headers. isPreProcessing keeps the window waiting until the response callback sets
 * isCompleate. onWindowOpen then passes the profile models that were collected in followModelList.
 */
using System;
using System.Collections.Generic;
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

public class FriendEachFollowWindowController : WindowControllerAbstract
{
    /// <summary>
    /// Set only inside the response callback and polled by isPreProcessing.
    /// </summary>
    private bool isCompleate;

    /// <summary>
    /// Filled by the response callback and read by onWindowOpen, which runs only after
    /// preprocessing reports completion.
    /// </summary>
    private List<ProfileModel> followModelList = new List<ProfileModel>();

    public FriendEachFollowWindowController()
	{
	}

	public override void preProcessing()
	{
	    var sessionModel = SingletonMonoBehaviour<OutGameDataContainer>.Instance.SessionModel;
        var jsonApiModel = Singleton<JsonApiModel>.Instance;
	    var outGameData = SingletonMonoBehaviour<OutGameDataContainer>.Instance;

        jsonApiModel.GetRequest<EachFollowListResponse>("friend/mutual_follower_list", sessionModel.GetHeaderData())
            .Subscribe(res =>
            {
                foreach (var followModelData in res.EachFollowList)
                {
                    // Each entry's State is overwritten with eEachFollow before conversion, so
                    // every model shown here carries that follow state whatever the response held.
                    followModelData.State = (int)ProfileModelData.eFollowState.eEachFollow;
                    followModelList.Add(followModelData.ToModel<ProfileModel, ProfileModelData>());
                }
                isCompleate = true;
            });
    }

	public override bool isPreProcessing()
	{
        return !isCompleate;
    }

	public override void onWindowCreate()
	{
		Debug.Log("FriendEachFollowWindowController onWindowCreate");
	}

	public override void onWindowDestroy()
	{
		Debug.Log("FriendEachFollowWindowController onWindowDestroy");
	}

	public override void onWindowOpen()
	{
		var controller = parent.GetComponent<FriendEachFollowDataController>();
        controller.SetFollwerProfileData( followModelList );
    }

	public override void onWindowClose()
	{
		Debug.Log("FriendEachFollowWindowController onWindowClose");
	}

	public override void onUpdate()
	{

	}

}
