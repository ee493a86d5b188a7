/*
 * Shakes groups of UI transforms as a reaction to damage, with one target list per damage type
 * assigned in the inspector. ShakePlayerUI picks the list for the type and runs back-and-forth
 * moves whose size shrinks each round, keeping IsAnimFinished false while it plays.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


//プレイヤーに対する演出を作成するクラス.


public class PlayerDamageReactionController : MonoBehaviour
{
	/// <summary>
	/// ライフの1/4以上のダメージを与えた場合のコントローラーリスト. このリスト内のオブジェクトたちに振動させる.
	/// </summary>
	[SerializeField]
	private List<Transform> lawDamageTargets = new List<Transform>();

	[SerializeField]
	private List<Transform> nomalDamageTargets = new List<Transform>();

	private Dictionary<DamageType,List< Transform>> targetList = new Dictionary<DamageType, List<Transform>>();
	public bool IsAnimFinished{ private set; get;}
	/// <summary>
	/// ダメージorライフの減少を指示する.
	/// </summary>
	public enum DamageType
	{
		/// <summary>
		/// ライフが1/4以上減少した場合のダメージ.
		/// </summary>
		LawDamage,
		/// <summary>
		/// 1/4以下のライフ減少の場合のダメージ.
		/// </summary>
		NomalDamage
	}
	void Start(){
		// ShakePlayerUI looks types up here, so it needs Start to have run first.
		targetList.Add(DamageType.LawDamage, lawDamageTargets);
		targetList.Add (DamageType.NomalDamage, nomalDamageTargets);
	}
	IEnumerator Move(Transform[] targetList, Vector3 val,float duration)
	{//指定の方向に引数オブジェクトを動かす	　
		List<Vector3> initialPositions = new List<Vector3> ();
		foreach (Transform target in targetList) {
			initialPositions.Add (target.localPosition);
		}
			float count = 0;
			while (true) {
				// Clamping to duration makes the last frame land exactly on the full offset, so
				// the equality check below ends the loop.
				count = Mathf.Clamp (count + Time.deltaTime, count, duration);
				int i = 0;
				foreach (Transform target in targetList) {
					Vector3 v = initialPositions [i] + val * (count / duration);
					target.localPosition = v;
					i++;
				}
				if (count == duration) {
					break;
				}
				yield return null;
			}	
	}
	IEnumerator ShakePlayerUI_IE(Transform[] targetList, float time,int num)
	{
		IsAnimFinished = false;
		for (int i=0; i < num; i++) {
			for (int s = 0; s <2 ; s ++) {
				// The amplitude shrinks linearly and reaches 0 on the last round: with num 4 it is
				// 37.5, 25, 12.5 and 0. Each round moves by +(r, r) and then back by the same
				// amount, so the targets end where they started and the shake lasts 2 × num × time
				// seconds.
				float r	= 50 * (1 - (float)(i+1) / (float)num);
				Vector3 v;
				v = s == 0 ? new Vector3 (r, r, 0) : new Vector3 (r, r, 0)*-1;
				yield return StartCoroutine ( this.Move (targetList, v, time));
			}
		}
		IsAnimFinished = true;
	}
	/// <summary>
	/// プレイヤーのUIを揺らす演出を行う.  パラメータによってそれぞれの揺れ方がに切り替わる.
	/// </summary>
	/// <param name="damageType">Damage type.</param>
	public Coroutine ShakePlayerUI(DamageType damageType, float time ,int num)
	{
		Transform[] tempTargets = this.targetList [damageType].ToArray ();
		return StartCoroutine(this.ShakePlayerUI_IE (tempTargets,time,num));
	}

}
