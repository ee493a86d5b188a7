/*
 * Lifecycle hooks for the free match window; every hook except onUpdate writes its own log line
 * and does nothing else.
 */
using LANLEDOR.TransitionSystem;
using UnityEngine;

public class MatchFreeWindowController : WindowControllerAbstract
{
	public MatchFreeWindowController()
	{
	}

	public override void onWindowCreate()
	{
		Debug.Log("MatchFreeWindowController onWindowCreate");
	}

	public override void onWindowDestroy()
	{
		Debug.Log("MatchFreeWindowController onWindowDestroy");
	}

	public override void onWindowOpen()
	{
		Debug.Log("MatchFreeWindowController onWindowOpen");
	}

	public override void onWindowClose()
	{
		Debug.Log("MatchFreeWindowController onWindowClose");
	}

	public override void onUpdate()
	{
	}

}
