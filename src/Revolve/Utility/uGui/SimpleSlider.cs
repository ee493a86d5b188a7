/*
 * Keeps a current value and a maximum and shows their ratio as an image fill.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Revolve.Utility.uGui
{
	/// <summary>
	/// 値を画像の塗り(0..MaxValue)で示すスライダー
	/// </summary>
	public class SimpleSlider : UnityEngine.MonoBehaviour
	{
		[SerializeField]
		private Image fillImage;

		private float maxValue = 1f;
		private float current;

		public float MaxValue
		{
			set
			{
				maxValue = value;
				// Re-applies the stored value so the fill follows the new maximum. Example: value
				// 3 with max 4 fills 0.75.
				Value = current;
			}
		}

		public float Value
		{
			get { return current; }
			set
			{
				current = value;
				fillImage.fillAmount = Mathf.Clamp01(value / maxValue);
			}
		}
	}
}
