/*
 * Plays an SPFX effect for each "Effect" command from the UI controller, then calls SendContinue.
 * The subscription is tied to this object's lifetime through AddTo.
 */
using System.Collections;
using System.Linq;
using Assets.Revolve.Scripts.Battle.View;
using Revolve.Utility.Resource;
using SPFX;
using UniRx;
using UnityEngine;

/// <summary>
/// エンジンの "Effect"：ObjctKey のカード（プレイヤーならその顔）に PrefabName のSPFXを再生し、
/// 消える（AutoRelease）か終わるまで待って続行を送る
/// </summary>
public class EffectPlayController : MonoBehaviour
{
	void Start()
	{
		UIController.Instance.PlayProcessAsObservable.Where(x => x.Key == "Effect").Select(x => x.Jco).Subscribe(x => StartCoroutine(Play(x))).AddTo(this);
	}

	private IEnumerator Play(Core.Command.Communication.JSONCommunicateObject jco)
	{
		GameObject prefab = null;
		yield return StartCoroutine(AssetBundleHelper.Effect.LoadSpfxEffect(jco.GetValue("PrefabName"), o => prefab = o));
		var target = Target(jco.GetValue("ObjctKey"));
		// 見せる物が無ければ、演出なしで進める
		if (prefab == null || target == null)
		{
			// Without a prefab or a target, the continue is still sent, so the caller is not left
			// waiting for an effect that cannot play.
			UIController.Instance.SendContinue();
			yield break;
		}
		var effect = Instantiate(prefab);
		effect.transform.SetParent(target.transform, false);
		var inst = effect.GetComponent<SPFXInstance>();
		inst.IsAutoRelease = jco.GetValueToBoolean("AutoRelease");
		inst.IsLoop = false;
		// A destroyed effect compares equal to null in Unity, which also ends the wait.
		while (effect != null && !inst.PlayEnded)
		{
			yield return null;
		}
		UIController.Instance.SendContinue();
	}

	/// <summary>
	/// データの道筋のカードの物。プレイヤー（PlayerOne など）ならその顔
	/// </summary>
	private static GameObject Target(string key)
	{
		var data = string.IsNullOrEmpty(key) ? null : Core.Utility.Singleton<Core.Data.Manager>.Instance.GetObject(key);
		if (data == null)
		{
			return null;
		}
		// Nodes that have a DataId are cards; any other key is matched against the string of each
		// PlayerFace's controller type.
		if (data.GetValue("DataId") != null)
		{
			return Revolve.Utility.MonoBehaviour.SingletonMonoBehaviour<ObjectController>.Instance.GetCardObject(data).gameObject;
		}
		var face = FindObjectsOfType<PlayerFace>().FirstOrDefault(f => GameEngine.Instance.GetControllerType(f.PlayerType).ToString() == key);
		return face == null ? null : face.gameObject;
	}
}
