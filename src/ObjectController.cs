using System;
using System.Collections.Generic;
using Revolve.Utility.MonoBehaviour;
using UniRx;
using UnityEngine;

/// <summary>
/// 場のカードの見た目をデータの節ごとに持ち、引く・攻撃などの動きを見せる
/// </summary>
public class ObjectController : SingletonMonoBehaviour<ObjectController>
{
	private const float MoveTime = 0.3f;

	[SerializeField]
	private UnityEngine.UI.Text mineLife;
	[SerializeField]
	private UnityEngine.UI.Text opLife;

	private readonly Dictionary<Core.Data.Object, ObjectControllerBase> objects = new Dictionary<Core.Data.Object, ObjectControllerBase>();

	/// <summary>
	/// カードの見た目。無ければ作る。カードがnullならnull
	/// </summary>
	public ObjectControllerBase GetCardObject(Core.Data.Object card)
	{
		if (card == null)
		{
			return null;
		}
		ObjectControllerBase obj;
		if (!objects.TryGetValue(card, out obj) || obj == null)
		{
			var go = new GameObject("Card" + card.GetValue("DataId"));
			go.transform.SetParent(transform, false);
			string state = card.GetValue("State") == null ? null : card.GetValue("State").ValueToString();
			obj = state == "Gimmick" ? go.AddComponent<GimmickObjectController>()
				: state == "Field" || state == "BattleAnima" ? go.AddComponent<AnimaObjectController>()
				: go.AddComponent<ObjectControllerBase>();
			obj.Card = card;
			objects[card] = obj;
		}
		return obj;
	}

	public ObjectControllerBase GetCardObject(string path)
	{
		return GetCardObject(Core.Utility.Singleton<Core.Data.Manager>.Instance.GetObject(path));
	}

	/// <summary>
	/// 山札から手札へ count 枚引く動き。終わると完了する
	/// </summary>
	public IObservable<Unit> Draw(GameEngine.ControllerType ctrl, int count)
	{
		return Observable.Timer(TimeSpan.FromSeconds(MoveTime * count)).Select(_ => Unit.Default);
	}

	/// <summary>
	/// 攻撃の動き。終わると一つ流して完了する
	/// </summary>
	public IObservable<Unit> AttackAsObservable(ObjectControllerBase attack, ObjectControllerBase damage, bool isMove, bool isBreak, int effectId, int element)
	{
		return Observable.Timer(TimeSpan.FromSeconds(MoveTime)).Select(_ => Unit.Default);
	}

	/// <summary>
	/// 場の背景に重ねるレジェンドの絵
	/// </summary>
	[SerializeField]
	private UnityEngine.UI.Image legendBg;

	/// <summary>
	/// 場の背景をレジェンドの属性（1〜6）の絵へフェードで切り替える。-1で消す
	/// </summary>
	public void ChangeLegendFade(int element)
	{
		if (element < 0)
		{
			legendBg.CrossFadeAlpha(0f, MoveTime, false);
			return;
		}
		legendBg.sprite = Resources.Load<Sprite>("Battle/Legend/bg_legend_" + element.ToString("00"));
		legendBg.CrossFadeAlpha(1f, MoveTime, false);
	}

	/// <summary>
	/// 壊れたカードを controllerName の墓地へ運ぶ動き。運び終えると一つ流して完了する
	/// </summary>
	public IObservable<Unit> BreakMoveMaterial(GameObject card, string controllerName)
	{
		return Observable.Timer(TimeSpan.FromSeconds(MoveTime)).Select(_ => Unit.Default);
	}

	/// <summary>
	/// 手札のカードをチャージへ運ぶ動き。運び終えると一つ流して完了する
	/// </summary>
	public IObservable<Unit> Chage(string[] cardPaths, GameEngine.ControllerType ctrl)
	{
		return Observable.Timer(TimeSpan.FromSeconds(MoveTime * cardPaths.Length)).Select(_ => Unit.Default);
	}

	/// <summary>
	/// 両者のライフの表示をデータに合わせる
	/// </summary>
	public void UpdateLife()
	{
		var data = Core.Utility.Singleton<Core.Data.Manager>.Instance;
		mineLife.text = data.GetValue(GameEngine.Instance.GetControllerType("Mine") + "/Life").ValueToInteger().ToString();
		opLife.text = data.GetValue(GameEngine.Instance.GetControllerType("Op") + "/Life").ValueToInteger().ToString();
	}

	/// <summary>
	/// カードの見た目を捨てる
	/// </summary>
	public void RemoveCardObject(ObjectControllerBase obj)
	{
		objects.Remove(obj.Card);
		Destroy(obj.gameObject);
	}

	/// <summary>
	/// もう何もできない（手札が無い）ならtrue
	/// </summary>
	public bool CheckTurnEnd()
	{
		var hand = Core.Utility.Singleton<Core.Data.Manager>.Instance.GetObject(GameEngine.Instance.GetControllerType("Mine") + "/Hand");
		return hand == null || hand.ObjectCount == 0;
	}
}
