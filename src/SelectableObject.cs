/*
 * Tells tap, long tap and drag apart from pointer events. Pointer down resets three flags and
 * starts a coroutine that fires OnLongTap once the press has lasted LongTapSeconds, and pointer up
 * or a drag stops it. The click handler calls OnTap only if neither a long tap nor a drag
 * happened. Subclasses override OnTap and OnLongTap.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// タップと長押しを受けるUIの部品。押したまま LongTapSeconds 経てば長押し、その前に離せばタップ。ドラッグしたらどちらにもならない
/// </summary>
public class SelectableObject : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
	/// <summary>
	/// 長押しになるまでの秒数
	/// </summary>
	const float LongTapSeconds = 0.5f;

	bool isPress;
	bool isLongTap;
	bool isDrag;

	protected virtual void Start()
	{
	}

	public virtual void OnTap()
	{
	}

	public virtual void OnLongTap()
	{
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		isPress = true;
		isLongTap = false;
		isDrag = false;
		// Uses real time, so the threshold holds even when Time.timeScale is changed.
		StartCoroutine(WaitLongTap(Time.realtimeSinceStartup));
	}

	IEnumerator WaitLongTap(float pressTime)
	{
		while (isPress && !isDrag)
		{
			// Example: pressed at 10.0 s, the long tap fires on the first frame whose real time
			// reaches 10.5 s.
			if (LongTapSeconds <= Time.realtimeSinceStartup - pressTime)
			{
				isLongTap = true;
				OnLongTap();
				yield break;
			}
			yield return null;
		}
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		isPress = false;
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		// The click arrives after pointer up, and the flags set during the press decide whether it
		// counts as a tap.
		if (!isLongTap && !isDrag)
		{
			OnTap();
		}
	}

	public virtual void OnBeginDrag(PointerEventData eventData)
	{
		isDrag = true;
	}

	public virtual void OnDrag(PointerEventData eventData)
	{
	}

	public virtual void OnEndDrag(PointerEventData eventData)
	{
	}
}
