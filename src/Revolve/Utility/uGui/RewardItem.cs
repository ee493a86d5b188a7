/*
 * A reward cell shown first as a closed box, then opened. InitializeDropReward picks the plain or
 * gold box and prepares the item icon hidden, and OpenDropReward hides both boxes and shows the
 * icon.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Revolve.Utility.uGui
{
	/// <summary>
	/// ドロップした報酬: 開くまでは箱 (ゴールドは金の箱)、開くと報酬のアイコンと個数
	/// </summary>
	public class RewardItem : UnityEngine.MonoBehaviour
	{
		[SerializeField]
		private GameObject box;
		[SerializeField]
		private GameObject goldBox;
		[SerializeField]
		private ItemImageIcon icon;
		[SerializeField]
		private Text numText;

		public void InitializeDropReward(string itemId, bool isGoldBox)
		{
			box.SetActive(!isGoldBox);
			goldBox.SetActive(isGoldBox);
			// The icon is set before it is hidden, so opening only has to toggle it.
			icon.SetItem(itemId, null);
			icon.gameObject.SetActive(false);
		}

		public void SetRewardNum(int num)
		{
			// Example: 12 shows ×12.
			numText.text = string.Format("×{0}", num);
		}

		public void InVisibleNum()
		{
			numText.gameObject.SetActive(false);
		}

		public void OpenDropReward()
		{
			box.SetActive(false);
			goldBox.SetActive(false);
			icon.gameObject.SetActive(true);
		}
	}
}
