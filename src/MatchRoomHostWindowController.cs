/*
 * Creates a match room on the server before the host window opens and shows its id. preProcessing
 * sends room/create_room, and both the success and error handlers set isCompleate, so
 * isPreProcessing stops waiting either way. On failure roomId stays empty. onWindowOpen then shows
 * a one-button dialog that closes the window, and onWindowClose always calls the data controller's
 * OnClose.
 */
using System;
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

public class MatchRoomHostWindowController : WindowControllerAbstract
{
    /// <summary>
    /// Left empty when no room was created; onWindowOpen branches on this.
    /// </summary>
    private string roomId = string.Empty;
    private bool isCompleate;

	public MatchRoomHostWindowController()
	{
	}

	public override void preProcessing()
	{
	    var sessionModel = SingletonMonoBehaviour<OutGameDataContainer>.Instance.SessionModel;
	    var jsonApiModel = Singleton<JsonApiModel>.Instance;

        jsonApiModel.GetRequest<RoomCreateResponse>("room/create_room" , sessionModel.GetHeaderData())
                    .Subscribe(res =>
                    {
                        this.roomId = res.RoomId;
                        this.isCompleate = true;
                    }, e =>
                    {
                        // The window opens without a room and says so.
                        this.isCompleate = true;
                    });

	    
	}

	public override bool isPreProcessing()
	{
        return !isCompleate;
	}

	public override void onWindowCreate()
	{
		Debug.Log("MatchRoomHostWindowController onWindowCreate");
	}

	public override void onWindowDestroy()
	{
		Debug.Log("MatchRoomHostWindowController onWindowDestroy");
	}

	public override void onWindowOpen()
	{
		var controller = parent.GetComponent<MatchRoomHostDataController>();
		if (string.IsNullOrEmpty(roomId))
		{
			TransitionSystem.openDialog("Dialog/SingleButtonDialog", R_M.Msg("1_5_2", string.Empty));
			// Pressing the button asks this object's Window component to close the window
			// asynchronously.
			TransitionSystem.bindDialogPositiveButton(() => parent.GetComponent<Window>().asyncCloseWindow(string.Empty));
			// Returning here skips SetRoomIdText, since there is no id to show.
			return;
		}
        controller.SetRoomIdText( roomId );
    }

	public override void onWindowClose()
	{
        var controller = parent.GetComponent<MatchRoomHostDataController>();
	    controller.OnClose();
    }

	public override void onUpdate()
	{

	}

}
