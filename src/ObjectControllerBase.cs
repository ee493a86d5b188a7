using UnityEngine;

/// <summary>
/// バトルの場に置かれたカード一枚の見た目
/// </summary>
public class ObjectControllerBase : MonoBehaviour
{
	/// <summary>
	/// このカードのデータ
	/// </summary>
	public Core.Data.Object Card { get; set; }

	public bool IsEffectSelect { get; private set; }

	public void SetEffectSelect(bool select)
	{
		IsEffectSelect = select;
	}
}
