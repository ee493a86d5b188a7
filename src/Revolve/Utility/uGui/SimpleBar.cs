/*
 * Maps a 0–100 percentage to an Image fill amount.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Revolve.Utility.uGui
{
	/// <summary>
	/// 割合(0..100)を画像の塗りで示すバー
	/// </summary>
	public class SimpleBar : UnityEngine.MonoBehaviour
	{
		[SerializeField]
		private Image fillImage;

		public float Value
		{
			// Example: 45 fills 0.45. Values outside 0..100 clamp to empty or full.
			set { fillImage.fillAmount = Mathf.Clamp01(value / 100f); }
		}
	}
}
