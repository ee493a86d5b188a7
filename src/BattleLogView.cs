/*
 * A single log entry with a title, a text and two optional icons chosen by enum.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// バトルのログ（題とテキスト、アイコン）
/// </summary>
public class BattleLogView : MonoBehaviour
{
	public enum BattleIconEnum
	{
		None,
		attack1,
	}

	public enum BattleTitleIconEnum
	{
		None,
		attack,
	}

	[SerializeField]
	private Text titleText;
	[SerializeField]
	private Text logText;
	[SerializeField]
	private Image icon;
	[SerializeField]
	private Image titleIcon;

	/// <summary>
	/// 表示する。None のアイコンは隠す
	/// </summary>
	public void Show(string title, string text, BattleIconEnum iconEnum, BattleTitleIconEnum titleIconEnum)
	{
		titleText.text = title;
		logText.text = text;
		icon.gameObject.SetActive(iconEnum != BattleIconEnum.None);
		// Sprites are loaded by enum name from Resources, e.g. attack1 loads
		// "Battle/LogIcon/attack1". The load also runs for None, whose icon stays hidden.
		icon.sprite = Resources.Load<Sprite>("Battle/LogIcon/" + iconEnum);
		titleIcon.gameObject.SetActive(titleIconEnum != BattleTitleIconEnum.None);
		titleIcon.sprite = Resources.Load<Sprite>("Battle/LogTitleIcon/" + titleIconEnum);
	}
}
