/*
 * Adds a helper that moves a RectTransform's anchoredPosition toward a target by linear
 * interpolation.
 */
using UnityEngine;

namespace Revolve.Utility.Transform
{
	public static class RectTransformExtension
	{
		/// <summary>
		/// anchoredPosition を目標へ rate の割合だけ寄せる(毎フレーム呼ぶと滑らかに近づく)
		/// </summary>
		public static void LeapAnchoredPosition(this RectTransform self, Vector2 position, float rate)
		{
			// Example: from (0,0) toward (100,0) at rate 0.2, one call gives (20,0) and the next
			// gives (36,0).
			self.anchoredPosition = Vector2.Lerp(self.anchoredPosition, position, rate);
		}
	}
}
