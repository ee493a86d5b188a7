/*
 * Shows a damage or heal number, plays the animator state named after the value type, and waits
 * until Finish marks the end of the animation. Callers can yield on the returned Coroutine to wait
 * for it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// プレイヤーへのダメージ・回復の数値を出す。アニメーションの終わり（Finish）まで待つ
/// </summary>
public class ShowDamage : MonoBehaviour
{
	[SerializeField]
	private Text valueText;
	[SerializeField]
	private Animator animator;

	private bool isFinish;

	public Coroutine PlayEffect(PlayerDamageController.ValueType valueType, float value)
	{
		return StartCoroutine(PlayEffect_IE(valueType, value));
	}

	private IEnumerator PlayEffect_IE(PlayerDamageController.ValueType valueType, float value)
	{
		isFinish = false;
		// The value is cut to an int: damage 12.7 shows -12 in red, and any other type shows +12
		// in green.
		valueText.text = string.Format(valueType == PlayerDamageController.ValueType.Damage ? "-{0}" : "+{0}", (int)value);
		valueText.color = valueType == PlayerDamageController.ValueType.Damage ? Color.red : Color.green;
		animator.Play(valueType.ToString());
		// Finish must be called, or this loop keeps waiting.
		while (!isFinish)
		{
			yield return null;
		}
	}

	/// <summary>
	/// アニメーションの終わり
	/// </summary>
	public void Finish()
	{
		isFinish = true;
	}
}
