/*
 * Loads the follower list before the window opens and gives it, with the server-reported follower
 * total, to FriendFollowerDataController. preProcessing sends a GET to friend/follower_list. The
 * callback tags and converts each entry, keeps FollowerCount and sets isCompleate. isPreProcessing
 * waits for that flag, then onWindowOpen passes both values.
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

public class FriendFollowerWindowController : WindowControllerAbstract
{
	private bool isCompleate;
	/// <summary>
	/// Taken from the response's FollowerCount, not from the list length, and passed alongside the
	/// list.
	/// </summary>
	private int nowFollowerNum;
	private List<ProfileModel> followerModelList = new List<ProfileModel>();

	public FriendFollowerWindowController()
	{
	}

	public override void preProcessing()
	{
		var sessionModel = SingletonMonoBehaviour<OutGameDataContainer>.Instance.SessionModel;
		var jsonApiModel = Singleton<JsonApiModel>.Instance;
		var outGameData = SingletonMonoBehaviour<OutGameDataContainer>.Instance;

		jsonApiModel.GetRequest<FollowerListResponse>("friend/follower_list", sessionModel.GetHeaderData())
			    .Subscribe(res =>
			    {
                    foreach (var followerModelData in res.FollowerList)
                    {
                        // Every entry is marked eFollower before conversion, whatever State the
                        // response held.
                        followerModelData.State = (int)ProfileModelData.eFollowState.eFollower;
                        followerModelList.Add(followerModelData.ToModel<ProfileModel, ProfileModelData>());
                    }
		    	    nowFollowerNum = res.FollowerCount;
		    	    isCompleate = true;
                });
	}

	public override bool isPreProcessing()
	{
        return !isCompleate;
    }

	public override void onWindowCreate()
	{
		Debug.Log("FriendFollowerWindowController onWindowCreate");
	}

	public override void onWindowDestroy()
	{
		Debug.Log("FriendFollowerWindowController onWindowDestroy");
	}

	public override void onWindowOpen()
	{
		var controller = parent.GetComponent<FriendFollowerDataController>();
		controller.SetFollwerProfileData( followerModelList , nowFollowerNum );
    }

	public override void onWindowClose()
	{
		Debug.Log("FriendFollowerWindowController onWindowClose");
	}

	public override void onUpdate()
	{

	}

}
