/*
 * Each time IsUse becomes true, the arrow is placed at PosStart, turned toward PosEnd and
 * stretched along its z axis from 0 to the full distance over GrowTime seconds. It is then hidden
 * and IsUse is reset to false.
 */
using UniRx;
using UnityEngine;
using Revolve.Utility.MonoBehaviour;

/// <summary>
/// 攻撃するカードから狙うカードへの矢印。IsUse の間だけ出て、伸びきると消える
/// </summary>
public class AttackCursor : SingletonMonoBehaviour<AttackCursor>
{
	private const float GrowTime = 0.5f;

	public Vector3 PosStart { get; set; }
	public Vector3 PosEnd { get; set; }
	public BoolReactiveProperty IsUse = new BoolReactiveProperty(false);

	[SerializeField]
	private Transform arrow;

	protected override void OnStart()
	{
		arrow.gameObject.SetActive(false);
		// The positions are read when IsUse turns true, so set PosStart and PosEnd first. Setting
		// IsUse to true while it is already true starts nothing, because the property emits only
		// on change.
		IsUse.Where(x => x).TakeUntilDestroy(gameObject).Subscribe(_ =>
		{
			arrow.gameObject.SetActive(true);
			arrow.position = PosStart;
			arrow.LookAt(PosEnd);
			var length = (PosEnd - PosStart).magnitude;
			float start = Time.time;
			// Example: distance 4, 0.25 s in, so t = 0.5 and z scale 2. TakeWhile stops before t
			// reaches 1, so completion runs on the first frame at or past GrowTime.
			Observable.EveryUpdate().Select(_ => (Time.time - start) / GrowTime).TakeWhile(t => t < 1).TakeUntilDestroy(gameObject)
				.Subscribe(t => arrow.localScale = new Vector3(1, 1, length * t), () =>
				{
					arrow.gameObject.SetActive(false);
					IsUse.Value = false;
				});
		});
	}
}
