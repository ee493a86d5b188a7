/*
 * A single card view. Setup stores the CardData and shows its name, power, level and small
 * thumbnail; Reset clears them so the view can be reused.
 */
using Revolve.Card;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Revolve.Scripts.Card
{
	/// <summary>
	/// カード一枚の表示（名前・パワー・レベル・絵）
	/// </summary>
	public class UICardController : MonoBehaviour
	{
		[SerializeField]
		private Text nameText;
		[SerializeField]
		private Text powerText;
		[SerializeField]
		private Text levelText;
		[SerializeField]
		private Image cardImage;

		public CardData Data { get; private set; }

		public void Setup(CardData data)
		{
			Data = data;
			nameText.text = data.Name;
			powerText.text = data.Power.ToString();
			levelText.text = data.Level.ToString();
			var pool = ImagePool.Instance;
			// The sprite key is "ThumbSmall/" plus ImageId, e.g. ImageId 12 gives "ThumbSmall/12".
			// With no ImagePool instance the image is left empty.
			cardImage.sprite = pool == null ? null : pool.GetSprite("ThumbSmall/" + data.ImageId);
		}

		public virtual void Reset()
		{
			Data = null;
			// The guard checks nameText only; the other three fields are then used without checks.
			if (nameText != null)
			{
				nameText.text = string.Empty;
				powerText.text = string.Empty;
				levelText.text = string.Empty;
				cardImage.sprite = null;
			}
		}
	}
}
