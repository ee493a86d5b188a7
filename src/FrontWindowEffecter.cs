/*
 * Disables every EventSystem it finds; a coroutine on owner then polls done each frame and
 * re-enables them once it returns true.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 通信待ちなどの間、画面への入力を止める
/// </summary>
public static class FrontWindowEffecter
{
	/// <summary>
	/// 動いているEventSystemを止め、done が true を返すまで owner の上で毎フレーム問い、止めたものを戻す (上段のダイアログの間は除く)
	/// </summary>
	public static void BlockingUi(MonoBehaviour owner, Func<bool> done)
	{
		var stopped = UnityEngine.Object.FindObjectsOfType<EventSystem>();
		foreach (var eventSystem in stopped) eventSystem.enabled = false;
		owner.StartCoroutine(Wait(stopped, done));
	}

	/// <summary>
	/// 止めるのは画面の手前まで: 上段のダイアログが開いている間は、その下をダイアログが止めるので、ダイアログには触れる
	/// </summary>
	static IEnumerator Wait(EventSystem[] stopped, Func<bool> done)
	{
		while (!done())
		{
			bool upperDialog = LANLEDOR.TransitionSystem.TransitionSystem.GetDialogObject(true) != null;
			foreach (var eventSystem in stopped)
			{
				// While an upper dialog is open, the systems are turned back on so that the dialog
				// stays usable; destroyed ones are skipped.
				if (eventSystem != null) eventSystem.enabled = upperDialog;
			}
			yield return null;
		}
		foreach (var eventSystem in stopped)
		{
			if (eventSystem != null) eventSystem.enabled = true;
		}
	}
}
