/*
 * Fades the CanvasGroup in by steps: with 4 steps, alpha goes 0, 0.25, 0.5, 0.75, 1, each held for
 * 0.05 seconds.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 透明から数段で表示する (CanvasGroupのalphaを段ごとに上げる)
/// </summary>
[RequireComponent(typeof(CanvasGroup))]
public class DigitalFadeIn : MonoBehaviour
{
	const int Steps = 4;
	const float StepSeconds = 0.05f;

	public void StartFadeIn()
	{
		// Restarting stops any running fade, so the fade begins again from alpha 0.
		StopAllCoroutines();
		StartCoroutine(FadeIn());
	}

	IEnumerator FadeIn()
	{
		var group = GetComponent<CanvasGroup>();
		for (int i = 0; i <= Steps; i++)
		{
			group.alpha = (float)i / Steps;
			yield return new WaitForSeconds(StepSeconds);
		}
	}
}
