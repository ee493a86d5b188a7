/*
 * Loads the list of users this player follows before the window opens, then hands it to
 * FriendFollowDataController. preProcessing sends a GET to friend/follow_list. The callback
 * converts each entry, records the count on the user model and sets isCompleate, which ends
 * waiting in isPreProcessing. Unlike the follower and mutual lists, entries keep the State value
 * the response gave them.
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

public class FriendFollowWindowController : WindowControllerAbstract
{
    /// <summary>
    /// Set only inside the response callback and polled by isPreProcessing.
    /// </summary>
    private bool isCompleate;

    private List<ProfileModel> followModelList = new List<ProfileModel>();

    public FriendFollowWindowController()
	{
	}

	public override void preProcessing()
	{
	    var sessionModel = SingletonMonoBehaviour<OutGameDataContainer>.Instance.SessionModel;
        var jsonApiModel = Singleton<JsonApiModel>.Instance;
	    var outGameData = SingletonMonoBehaviour<OutGameDataContainer>.Instance;

        jsonApiModel.GetRequest<FollowListResponse>("friend/follow_list", sessionModel.GetHeaderData())
            .Subscribe(res =>
            {
                foreach (var followModelData in res.FollowList)
                {
                    followModelList.Add(followModelData.ToModel<ProfileModel, ProfileModelData>());
                }
                // Copies the size of followModelList into the user's FollowCount, so the stored
                // count matches what this window shows.
                SingletonMonoBehaviour<OutGameDataContainer>.Instance.UserModel.ModelData.FollowCount = this.followModelList.Count;
                isCompleate = true;
            });
    }

	public override bool isPreProcessing()
	{
        return !isCompleate;
    }

	public override void onWindowCreate()
	{
		Debug.Log("FriendFollowWindowController onWindowCreate");
	}

	public override void onWindowDestroy()
	{
		Debug.Log("FriendFollowWindowController onWindowDestroy");
	}

	public override void onWindowOpen()
	{
		var controller = parent.GetComponent<FriendFollowDataController>();
        controller.SetFollwerProfileData( followModelList );
    }

	public override void onWindowClose()
	{
		Debug.Log("FriendFollowWindowController onWindowClose");
	}

	public override void onUpdate()
	{

	}

}
