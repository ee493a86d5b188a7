/*
 * RequireComponent guarantees the CanvasGroup that SetAlpha looks up on every call.
 */
using UnityEngine;

/// <summary>
/// 子を含めた不透明度
/// </summary>
[RequireComponent(typeof(CanvasGroup))]
public class AlphaController : MonoBehaviour
{
	public void SetAlpha(float alpha)
	{
		GetComponent<CanvasGroup>().alpha = alpha;
	}
}
