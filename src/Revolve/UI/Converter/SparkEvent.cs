/*
 * Turns the static SPFX clip-event callback into an observable of CLIPEVENTDATA. The handler is
 * attached on subscribe and removed once the owner component is destroyed.
 */
using System;
using SPFX;
using UniRx;
using UnityEngine;

namespace Revolve.UI.Converter
{
	public static class SparkEvent
	{
		/// <summary>
		/// SPFXのクリップイベントを流す。owner が破棄されると終わる
		/// </summary>
		public static IObservable<CLIPEVENTDATA> SparkEventAsObservable(Component owner)
		{
			return Observable.FromEvent<SPFXSystem.ClipEventEvent, CLIPEVENTDATA>(
				h => new SPFXSystem.ClipEventEvent(h),
				h => SPFXSystem.ClipEventEventCallback += h,
				h => SPFXSystem.ClipEventEventCallback -= h)
				.TakeUntilDestroy(owner);
		}
	}
}
