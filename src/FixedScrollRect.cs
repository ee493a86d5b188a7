/*
 * Horizontal scroll view that, once a drag ends, snaps to the nearest element boundary by easing
 * toward TargetPosition each frame.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 横に並ぶ要素の区切りで止まるスクロール。ドラッグしていない間は TargetPosition へ寄っていく
/// </summary>
public class FixedScrollRect : ScrollRect
{
	/// <summary>
	/// 一度に見える要素の数
	/// </summary>
	[SerializeField]
	private int horizontalViewElementCount = 5;

	private bool dragging;

	public int HorizontalElementCount { get; set; }

	public int HorizontalViewElementCount
	{
		get { return horizontalViewElementCount; }
	}

	public Vector2 TargetPosition { get; set; }

	void Awake()
	{
		// Starting from the current position keeps LateUpdate from moving the view before any
		// drag.
		TargetPosition = normalizedPosition;
	}

	/// <summary>
	/// 今の位置に一番近い要素の区切りの位置
	/// </summary>
	public Vector2 FindSnapPosition()
	{
		int steps = HorizontalElementCount - HorizontalViewElementCount;
		// Example: 8 elements with 5 visible give 3 steps, and x 0.4 gives 1.2, which rounds to 1,
		// so x becomes 1/3. When there are no more elements than are visible, x snaps to 0.
		var x = steps <= 0 ? 0f : Mathf.Round(Mathf.Clamp01(normalizedPosition.x) * steps) / steps;
		return new Vector2(x, normalizedPosition.y);
	}

	public override void OnBeginDrag(PointerEventData eventData)
	{
		dragging = true;
	}

	public override void OnEndDrag(PointerEventData eventData)
	{
		dragging = false;
		TargetPosition = FindSnapPosition();
	}

	void LateUpdate()
	{
		if (!dragging && normalizedPosition != TargetPosition) normalizedPosition = Vector2.Lerp(normalizedPosition, TargetPosition, 0.3f);
	}
}
