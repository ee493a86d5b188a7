/*
 * Forwards drag and pointer-exit events from a UI object to every ancestor that implements the
 * matching handler. This lets enclosing containers keep receiving drags while the object itself
 * still takes its own pointer events. Each NestedDragEvent callback logs the event, then calls
 * DoParentEventSystemHandler. That method walks from the immediate parent up to the root and
 * invokes the action on each component of the requested handler type.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Revolve.Utility.GuiImput;



namespace Revolve.Utility.GuiImput
{
	public static class FindInterface
	{
		/// <summary>
		/// Starts at the parent, so this object's own handlers are skipped. Every matching
		/// component on every ancestor is called, nearest first, not just the first match. The cast
		/// goes through IEventSystemHandler because C# has no direct explicit conversion from
		/// Component to a type parameter.
		/// </summary>
		public static void DoParentEventSystemHandler<T>(this UnityEngine.Transform self, System.Action<T> action)
			where T : IEventSystemHandler
		{
			for (var parent = self.transform.parent; parent != null; parent = parent.parent)
			{
				foreach (var component in parent.GetComponents<Component>())
					if (component is T)
						action((T)(IEventSystemHandler)component);
			}
		}
	}

	/// <summary>
	/// スクロールのドラッグとボタンのクリック判定の両方が動くようにするクラス
	/// </summary>
	public class NestedDragEvent :
	UnityEngine.MonoBehaviour,
	IEventSystemHandler,
	IBeginDragHandler,
	IDragHandler,
	IEndDragHandler,
	IInitializePotentialDragHandler,
	IPointerExitHandler
	{
		/// <summary>
		/// This class implements no click handlers, so clicks reach this object's own handlers as
		/// usual while the drag sequence is relayed upward.
		/// </summary>
		public void OnBeginDrag(PointerEventData eventData)
		{
			Debug.Log("NestedDragEvent");
			Debug.Log(gameObject);
			Debug.Log("OnBeginDrag");
			transform.DoParentEventSystemHandler<IBeginDragHandler>(parent =>
			{
				parent.OnBeginDrag(eventData);
			});
		}

		public void OnDrag(PointerEventData eventData)
		{
			Debug.Log("NestedDragEvent");
			Debug.Log(gameObject);
			Debug.Log("OnDrag");
			transform.DoParentEventSystemHandler<IDragHandler>(parent =>
			{
				parent.OnDrag(eventData);
			});
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			Debug.Log("NestedDragEvent");
			Debug.Log(gameObject);
			Debug.Log("OnEndDrag");
			transform.DoParentEventSystemHandler<IEndDragHandler>(parent =>
			{
				parent.OnEndDrag(eventData);
			});
		}

		/// <summary>
		/// Relaying this lets ancestors prepare for a drag as soon as one becomes possible, before
		/// the drag threshold is crossed.
		/// </summary>
		public void OnInitializePotentialDrag(PointerEventData eventData)
		{
			Debug.Log("NestedDragEvent");
			Debug.Log(gameObject);
			Debug.Log("OnInitializePotentialDrag");
			transform.DoParentEventSystemHandler<IInitializePotentialDragHandler>(parent =>
			{
				parent.OnInitializePotentialDrag(eventData);
			});
		}

		public void OnPointerExit(PointerEventData eventData)
		{
			Debug.Log("NestedDragEvent");
			Debug.Log(gameObject);
			Debug.Log("OnPointerExit");
			transform.DoParentEventSystemHandler<IPointerExitHandler>(parent =>
			{
				parent.OnPointerExit(eventData);
			});
		}
	}
}
