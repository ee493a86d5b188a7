/*
 * Footer tab handler that makes the named window the only one on the "MainTransition" stack;
 * tapping the tab already shown does nothing.
 */
using LANLEDOR.TransitionSystem;
using UnityEngine;

/// <summary>
/// グローバルナビのフッター: タブを押すとメインのウィンドウをそのウィンドウだけにする
/// </summary>
public class GlobalNaviFooterController : MonoBehaviour
{
	public void OpenTab(string windowName)
	{
		TransitionSystem.getInstance("MainTransition").asyncForceReplace(windowName);
	}
}
