/*
 * Lifecycle hooks for the global navigation window; only destroy and close do anything, and each
 * just writes a log line.
 */
using LANLEDOR.TransitionSystem;
using UnityEngine;

public class GlobalNaviWindowController : WindowControllerAbstract
{

	public GlobalNaviWindowController()
	{
	}

	public override void onWindowCreate()
	{
	}

	public override void onWindowDestroy()
	{
		Debug.Log("GlobalNaviWindowController onWindowDestroy");
	}

	public override void onWindowOpen()
	{
	}

	public override void onWindowClose()
	{
		Debug.Log("GlobalNaviWindowController onWindowClose");
	}

	public override void onUpdate()
	{
	}

}
