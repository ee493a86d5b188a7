/*
 * Holds the rematch window in preprocessing until a room action stored in OutGameDataContainer
 * completes, and disconnects matchmaking on close. preProcessing invokes the stored factory once
 * and subscribes to its result. The subscriber clears the stored factory, and isPreProcessing
 * waits only while it is non-null. With no stored action the window opens without waiting.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using LANLEDOR.TransitionSystem;
using UniRx;
using Revolve.ApiModels;
using Revolve.ApiRequestData;
using Revolve.ApiResponseData;
using Revolve.DataContainer;
using Revolve.LogModels;
using Revolve.ModelData;
using Revolve.Models;
using Revolve.Utility;
using Revolve.Web;


public class MatchRoomRematchWindowController : WindowControllerAbstract
{
    /// <summary>
    /// Non-null after the first invocation, so a repeated preProcessing call does not start the
    /// action again.
    /// </summary>
    private IObservable<Unit> observable;

	public MatchRoomRematchWindowController()
	{
	}

	public override void preProcessing()
	{
		if(observable == null )
		{
		    var outGameData = SingletonMonoBehaviour<OutGameDataContainer>.Instance;
			if(outGameData.CreateOnRoomActionAsObservable != null )
			{
				observable = outGameData.CreateOnRoomActionAsObservable.Invoke();
				observable.Subscribe(_=>
				{
					// Clearing the stored action is what lets isPreProcessing return false.
					outGameData.SetCreateOnRoomActionAsObservable(null);
				});
			}
		}
	}

	public override bool isPreProcessing()
	{
        var outGameData = SingletonMonoBehaviour<OutGameDataContainer>.Instance;
        return outGameData.CreateOnRoomActionAsObservable != null;
    }

	public override void onWindowCreate()
	{
		Debug.Log("MatchRoomRematchWindowController onWindowCreate");
	}

	public override void onWindowDestroy()
	{
		Debug.Log("MatchRoomRematchWindowController onWindowDestroy");
	}

	public override void onWindowOpen()
	{
		Debug.Log("MatchRoomRematchWindowController onWindowOpen");
	}

	public override void onWindowClose()
	{
		Debug.Log("MatchRoomRematchWindowController onWindowClose");
		// 画面を離れたら同じ相手との部屋も出る
		PhotonMatchingController.GetOrCreate().Disconnect();
	}

	public override void onUpdate()
	{

	}

}
