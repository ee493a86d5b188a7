/*
 * Mission window controller that finishes preprocessing at once and, on open, tells
 * MissionDataController to start its mission list. preProcessing only sets isCompleate, so
 * isPreProcessing returns false from then on. The other hooks just log.
 */
using LANLEDOR.TransitionSystem;
using UnityEngine;

internal class MissionWindowController : WindowControllerAbstract
{
    private bool isCompleate;

	public MissionWindowController()
	{
	}

	public override void preProcessing()
	{
        isCompleate = true;
    }

	public override bool isPreProcessing()
	{
	    return !isCompleate;
	}

	public override void onWindowCreate()
	{
		Debug.Log("MissionWindowController onWindowCreate");
	}

	public override void onWindowDestroy()
	{
		Debug.Log("MissionWindowController onWindowDestroy");
	}

	public override void onWindowOpen()
	{
	    var controller = parent.GetComponent<MissionDataController>();
        controller.StartMissionList();  
    }

	public override void onWindowClose()
	{
		Debug.Log("MissionWindowController onWindowClose");
	}

	public override void onUpdate()
	{

	}

}
