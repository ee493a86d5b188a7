/*
 * Shows one page at a time. Show destroys the current page object, instantiates the prefab for the
 * index and lets SetViewObject fill it. The first page appears in Update once GetViewPrefab has
 * been set, and swipes only turn pages after that.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace LANLEDOR.SlideView
{
	/// <summary>
	/// 1ページずつ送るビュー。ページは GetViewPrefab(番号) のプレハブから作り(nullならそのページは無い)、SetViewObject で中身を入れる。
	/// 横に払うと隣のページへ送る
	/// </summary>
	public class SlideView : MonoBehaviour, IDragHandler, IEndDragHandler
	{
		/// <summary>
		/// ページを送る払いの長さ
		/// </summary>
		const float SwipeLength = 50f;

		public delegate void DelegateOnEvent();

		public Func<int, GameObject> GetViewPrefab;
		public Action<int, GameObject> SetViewObject;

		/// <summary>
		/// SlideIndex で送り終えたときに呼ぶ
		/// </summary>
		public DelegateOnEvent OnEndSkip;

		/// <summary>
		/// 表示中のページ
		/// </summary>
		public GameObject CenterObject { get; private set; }

		public int DisplayIndex { get; private set; }

		/// <summary>
		/// 最初のページを出し終えたか
		/// </summary>
		public bool IsStartEnd { get; private set; }

		void Update()
		{
			// Runs once; IsStartEnd is set even when the first prefab was null.
			if (IsStartEnd || GetViewPrefab == null) return;
			Show(DisplayIndex);
			IsStartEnd = true;
		}

		public void ReloadView(int index, GameObject view)
		{
			SetViewObject(index, view);
		}

		public void SlideIndex(int index)
		{
			Show(index);
			// Invoked even when Show found no page for the index.
			OnEndSkip?.Invoke();
		}

		/// <summary>
		/// The empty handler makes the EventSystem treat this object as draggable, which is what
		/// gets OnEndDrag delivered.
		/// </summary>
		public void OnDrag(PointerEventData eventData)
		{
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			var dx = eventData.position.x - eventData.pressPosition.x;
			// A press at x 300 released at x 220 gives dx -80, so the next page opens; a dx of 30
			// is ignored.
			if (IsStartEnd && SwipeLength <= Mathf.Abs(dx)) Show(DisplayIndex + (dx < 0 ? 1 : -1));
		}

		void Show(int index)
		{
			var prefab = GetViewPrefab(index);
			// A null prefab leaves the current page and DisplayIndex unchanged, so page bounds
			// come only from GetViewPrefab returning null, negative indexes included.
			if (prefab == null) return;
			if (CenterObject != null) Destroy(CenterObject);
			CenterObject = Instantiate(prefab, transform, false);
			DisplayIndex = index;
			SetViewObject(index, CenterObject);
		}
	}
}
