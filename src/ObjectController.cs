/*
 * Keeps one view object for each card data node. Every LateUpdate it walks both players' zones in
 * the data and moves each view under its matching parent: this side's hand, a field slot, this
 * side's gimmick area, or the hidden holder. Taps on cards, on the opponent and on empty places
 * build a selection and send PlayCard, Attack or hand commands through UIController while
 * IsTurnWait is true. The movement methods return timers that finish after MoveTime per step. In
 * quests, Start also counts coin and card drops when this side breaks an opponent card on its own
 * turn.
 */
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
	/// <summary>
	/// Seconds per card movement. It is also the crossfade time of the legend background.
	/// </summary>
	private const float MoveTime = 0.3f;

	[SerializeField]
	private UnityEngine.UI.Text mineLife;
	[SerializeField]
	private UnityEngine.UI.Text opLife;

	/// <summary>
	/// カード一枚の見た目（名前・パワー・レベル）
	/// </summary>
	[SerializeField]
	private GameObject cardPrefab;
	/// <summary>
	/// 自分の手札を並べる所
	/// </summary>
	[SerializeField]
	private Transform mineHand;
	/// <summary>
	/// 見せないカード（山札・墓地・相手の手札）を置く所
	/// </summary>
	[SerializeField]
	private Transform hiddenCards;

	/// <summary>
	/// The view for each card data node. RemoveCardObject takes entries out, and GetCardObject
	/// fills them.
	/// </summary>
	private readonly Dictionary<Core.Data.Object, ObjectControllerBase> objects = new Dictionary<Core.Data.Object, ObjectControllerBase>();
	/// <summary>
	/// The last data path seen for each card, refreshed every LateUpdate. Only cards visited there
	/// have a path.
	/// </summary>
	private readonly Dictionary<Core.Data.Object, string> paths = new Dictionary<Core.Data.Object, string>();
	private CardPlaceController[] places = new CardPlaceController[0];
	private bool isSetup;
	/// <summary>
	/// 選んだ自分の手札か、攻撃させる場のカード
	/// </summary>
	private ObjectControllerBase selected;

	/// <summary>
	/// Place buttons are wired at once, but LateUpdate does nothing until UIController reports that
	/// setup is complete.
	/// </summary>
	protected override void OnStart()
	{
		places = GetComponentsInChildren<CardPlaceController>(true);
		foreach (var place in places)
		{
			place.OnPlaceButton = OnPlace;
		}
		Assets.Revolve.Scripts.Battle.View.UIController.Instance.SetupCompleteAsObservable.TakeUntilDestroy(gameObject).Subscribe(_ =>
		{
			isSetup = true;
			UpdateLife();
			foreach (var place in places)
			{
				place.UpdateCardPlace();
			}
		});
	}

	/// <summary>
	/// 毎フレーム、カードの見た目をデータの居場所（山札・手札・場の枠・墓地）へ動かす
	/// </summary>
	private void LateUpdate()
	{
		if (!isSetup)
		{
			return;
		}
		var data = Core.Utility.Singleton<Core.Data.Manager>.Instance;
		// The controller name of this side, compared with the player names below.
		string mine = GameEngine.Instance.GetControllerType("Mine").ToString();
		bool moved = false;
		foreach (var player in new[] { GameEngine.ControllerType.PlayerOne.ToString(), GameEngine.ControllerType.PlayerTwo.ToString() })
		{
			foreach (var zone in new[] { "Library", "Hand", "Anima", "Gimmick", "Grave" })
			{
				// Zones missing from the data are skipped.
				var zoneObject = data.GetObject(player + "/" + zone);
				if (zoneObject == null)
				{
					continue;
				}
				foreach (var key in zoneObject.GetObjectKeys())
				{
					string path = player + "/" + zone + "/" + key;
					var card = zoneObject.GetObject(key);
					var obj = GetCardObject(card);
					// A card in Anima without an AnimaObjectController view, or in Gimmick without
					// a GimmickObjectController view, is destroyed and built again. GetCardObject
					// then picks the component from the card's State value.
					if (zone == "Anima" && !(obj is AnimaObjectController) || zone == "Gimmick" && !(obj is GimmickObjectController))
					{
						// 場へ出たカードは場の見た目に作り直す
						RemoveCardObject(obj);
						obj = GetCardObject(card);
					}
					paths[card] = path;
					// スキルなどで変わったパワーを見せ直す
					var view = obj.GetComponent<BattleUiCardController>();
					// Setup is redone only when the shown Power differs from the data, not every
					// frame.
					if (view.Data.Power != card.GetValue("Power").ValueToInteger())
					{
						view.Setup(card);
					}
					// 場のカードは "<Player>Field/<枠>" の枠の Card の下へ
					var slot = zone == "Anima" ? transform.Find(player + "Field/" + key + "/Card") : zone == "Gimmick" && player == mine ? transform.Find(player + "Gimmick") : null;
					// With no slot, only this side's hand is shown. Everything else goes to
					// hiddenCards, including a field card whose slot is not found.
					var parent = slot != null ? slot : zone == "Hand" && player == mine ? mineHand : hiddenCards;
					// Parents are changed only when they differ, so moved is true only in frames
					// where some card changed place.
					if (obj.transform.parent != parent)
					{
						obj.transform.SetParent(parent, false);
						moved = true;
					}
				}
			}
		}
		// Places are refreshed and made pressable again only after a move, not every frame.
		if (moved)
		{
			foreach (var place in places)
			{
				place.UpdateCardPlace();
				// カードが去って空いた枠は、また押せるように
				place.Active();
			}
		}
	}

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
		// A destroyed Unity object compares equal to null, so a view that was destroyed is built
		// again as well.
		if (!objects.TryGetValue(card, out obj) || obj == null)
		{
			var go = Instantiate(cardPrefab);
			// Named after the card's DataId, so the scene shows which data node each view belongs
			// to.
			go.name = "Card" + card.GetValue("DataId");
			go.transform.SetParent(hiddenCards, false);
			string state = card.GetValue("State") == null ? null : card.GetValue("State").ValueToString();
			// Example: State "Gimmick" gives a GimmickObjectController, "Field" or "BattleAnima"
			// gives an AnimaObjectController, and no State or any other value gives the base
			// class.
			obj = state == "Gimmick" ? go.AddComponent<GimmickObjectController>()
				: state == "Field" || state == "BattleAnima" ? go.AddComponent<AnimaObjectController>()
				: go.AddComponent<ObjectControllerBase>();
			obj.Card = card;
			go.GetComponent<BattleUiCardController>().Setup(card);
			objects[card] = obj;
		}
		return obj;
	}

	/// <summary>
	/// カードのデータの道筋（"PlayerOne/Hand/3" など）
	/// </summary>
	public string GetCardPath(ObjectControllerBase obj)
	{
		string path;
		// null for a card that LateUpdate has not yet placed.
		return paths.TryGetValue(obj.Card, out path) ? path : null;
	}

	/// <summary>
	/// カードを押した：自分の手札か、まだ攻撃できる自分の場のカードなら選ぶ。
	/// 自分の場のカードを選んでいて相手の場のカードなら、それを攻撃する
	/// </summary>
	public void OnCardTap(ObjectControllerBase obj)
	{
		var ui = Assets.Revolve.Scripts.Battle.View.UIController.Instance;
		string path = GetCardPath(obj);
		// Taps count only while UIController.IsTurnWait is true and the card has a known path.
		if (!ui.IsTurnWait || path == null)
		{
			return;
		}
		// segments[1] is the zone. For example "PlayerOne/Anima/2" gives "Anima".
		var segments = path.Split('/');
		bool mine = GameEngine.Instance.CheckMyObject(path);
		// A field card can be selected only while its CurAtkCount is above zero. A hand card can
		// always be selected.
		if (mine && (segments[1] == "Hand" || segments[1] == "Anima" && obj.Card.GetValue("CurAtkCount").ValueToInteger() > 0))
		{
			selected = obj;
		}
		else if (!mine && segments[1] == "Anima" && IsAttacker(selected))
		{
			// The selected card attacks the tapped opponent field card, and the selection is
			// cleared so the next tap starts fresh.
			ui.Attack(GetCardPath(selected), path);
			selected = null;
		}
	}

	/// <summary>
	/// 相手を押した：自分の場のカードを選んでいれば相手へ直接攻撃する
	/// </summary>
	public void OnOpponentTap()
	{
		var ui = Assets.Revolve.Scripts.Battle.View.UIController.Instance;
		if (ui.IsTurnWait && IsAttacker(selected))
		{
			// A null target path means a direct attack on the opponent.
			ui.Attack(GetCardPath(selected), null);
			selected = null;
		}
	}

	/// <summary>
	/// 空いた枠を押した：自分の手札を選んでいて自分の枠なら、そこへ出す
	/// </summary>
	private void OnPlace(string dataPath)
	{
		var ui = Assets.Revolve.Scripts.Battle.View.UIController.Instance;
		string path = selected == null ? null : GetCardPath(selected);
		// The slot sent to PlayCard is the third segment of the tapped place's dataPath. The place
		// must belong to this side.
		if (ui.IsTurnWait && path != null && path.Split('/')[1] == "Hand" && GameEngine.Instance.CheckMyObject(dataPath))
		{
			ui.PlayCard(path, dataPath.Split('/')[2]);
			selected = null;
		}
	}

	/// <summary>
	/// 手札の操作のボタン（"Charge" / "SetGimmick"）：選んだ自分の手札で送る
	/// </summary>
	public void OnHandButton(string move)
	{
		string path = selected == null ? null : GetCardPath(selected);
		// Sends only when the selection is a hand card of this side. Otherwise the tap is ignored
		// and the selection is kept.
		if (path != null && path.Split('/')[1] == "Hand" && GameEngine.Instance.CheckMyObject(path))
		{
			Assets.Revolve.Scripts.Battle.View.UIController.Instance.SendHandCard(move, path);
			selected = null;
		}
	}

	private bool IsAttacker(ObjectControllerBase obj)
	{
		string path = obj == null ? null : GetCardPath(obj);
		// Only this side's field cards can attack.
		return path != null && path.Split('/')[1] == "Anima" && GameEngine.Instance.CheckMyObject(path);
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
		// Finishes after MoveTime times count seconds; for example 3 cards take 0.9 seconds. ctrl
		// is not used.
		return Observable.Timer(TimeSpan.FromSeconds(MoveTime * count)).Select(_ => Unit.Default);
	}

	/// <summary>
	/// 攻撃の動き。終わると一つ流して完了する
	/// </summary>
	public IObservable<Unit> AttackAsObservable(ObjectControllerBase attack, ObjectControllerBase damage, bool isMove, bool isBreak, int effectId, int element)
	{
		// Always finishes after one MoveTime, whatever the arguments are.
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
			// Any negative element fades the image to transparent and keeps its current sprite.
			legendBg.CrossFadeAlpha(0f, MoveTime, false);
			return;
		}
		// The element is written with two digits; for example 3 loads
		// "Battle/Legend/bg_legend_03".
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
		// The duration grows with the number of paths, and an empty array finishes after zero
		// seconds.
		return Observable.Timer(TimeSpan.FromSeconds(MoveTime * cardPaths.Length)).Select(_ => Unit.Default);
	}

	/// <summary>
	/// 両者のライフの表示をデータに合わせる
	/// </summary>
	public void UpdateLife()
	{
		var data = Core.Utility.Singleton<Core.Data.Manager>.Instance;
		// "Mine" and "Op" are turned into controller types, and their "<type>/Life" values are
		// shown.
		mineLife.text = data.GetValue(GameEngine.Instance.GetControllerType("Mine") + "/Life").ValueToInteger().ToString();
		opLife.text = data.GetValue(GameEngine.Instance.GetControllerType("Op") + "/Life").ValueToInteger().ToString();
	}

	/// <summary>
	/// カードの見た目を捨てる
	/// </summary>
	public void RemoveCardObject(ObjectControllerBase obj)
	{
		// The entry is removed before the view is destroyed, so the next GetCardObject for this
		// card builds a new view.
		objects.Remove(obj.Card);
		obj.transform.SetParent(hiddenCards, false);
		Destroy(obj.gameObject);
	}

	/// <summary>
	/// もう何もできない（手札が無い）ならtrue
	/// </summary>
	public bool CheckTurnEnd()
	{
		var hand = Core.Utility.Singleton<Core.Data.Manager>.Instance.GetObject(GameEngine.Instance.GetControllerType("Mine") + "/Hand");
		// A missing hand and an empty hand both count as nothing left to do.
		return hand == null || hand.ObjectCount == 0;
	}

	/// <summary>
	/// ドロップ: クエストで自分のターンに相手のカードを破壊すると、コインを1枚と、
	/// そのカード (レアリティ3以上はレアドロップ、それ未満は通常ドロップ) を落とす
	/// </summary>
	private const int RareDropReality = 3;
	/// <summary>
	/// The counts are exposed read-only. The card lists hold the IDs of the dropped cards.
	/// </summary>
	private readonly ReactiveProperty<int> dropCoin = new ReactiveProperty<int>(0);
	private readonly ReactiveProperty<int> dropNormal = new ReactiveProperty<int>(0);
	private readonly ReactiveProperty<int> dropRare = new ReactiveProperty<int>(0);
	public IReadOnlyReactiveProperty<int> DropCoinReadOnlyReactiveProperty { get { return dropCoin; } }
	public IReadOnlyReactiveProperty<int> DropNormalReadOnlyReactiveProperty { get { return dropNormal; } }
	public IReadOnlyReactiveProperty<int> DropRareReadOnlyReactiveProperty { get { return dropRare; } }
	/// <summary>落としたカードのID</summary>
	public readonly System.Collections.Generic.List<string> DropNormalCards = new System.Collections.Generic.List<string>();
	public readonly System.Collections.Generic.List<string> DropRareCards = new System.Collections.Generic.List<string>();

	protected override void Start()
	{
		base.Start();
		// The Drop panel is shown only in quests. In other modes Start returns here and counts
		// nothing.
		bool quest = GameEngine.Instance.BattleData.BattleMode == Revolve.DataContainer.BattleDataContainer.BattleModeEnum.Quest;
		transform.parent.Find("Drop").gameObject.SetActive(quest);
		if (!quest) return;
		var battle = GameEngine.Instance.BattleData;
		// When a quest is continued, drops gathered earlier are restored. The card counts come
		// from the list lengths.
		if (battle.ContinueCount > 0)
		{
			DropNormalCards.AddRange(battle.ContinueDropNormalCards);
			DropRareCards.AddRange(battle.ContinueDropRareCards);
			dropCoin.Value = battle.ContinueDropCoin;
			dropNormal.Value = DropNormalCards.Count;
			dropRare.Value = DropRareCards.Count;
		}
		// ドロップの絵は Entry が読み込んだゴールドの種類の絵を id の順に（コイン・通常・レア）
		Assets.Revolve.Scripts.Battle.View.UIController.Instance.SetupCompleteAsObservable.Take(1).TakeUntilDestroy(gameObject).Subscribe(_ =>
		{
			var drop = transform.parent.Find("Drop");
			var golds = Revolve.Models.MasterGoldTypeModel.GetAllModel();
			// Pairs the Drop panel's children with the gold types by index and stops at the
			// shorter of the two.
			for (int i = 0; i < drop.childCount && i < golds.Count; i++)
			{
				drop.GetChild(i).GetComponentInChildren<UnityEngine.UI.RawImage>().texture = ImagePool.Instance.GetTexture(golds[i].ModelData.ImagePath);
			}
		});
		Assets.Revolve.Scripts.Battle.View.UIController.Instance.PlayProcessAsObservable.Where(x => x.Key == "Break").TakeUntilDestroy(gameObject).Subscribe(x =>
		{
			var data = Core.Utility.Singleton<Core.Data.Manager>.Instance;
			string mine = GameEngine.Instance.GetControllerType("Mine").ToString();
			// Breaks whose ToPos starts with this side's name, and breaks outside this side's
			// turn, are skipped.
			if (x.Jco.GetValue("ToPos").StartsWith(mine) || data.GetValue("Game/TurnPlayer").ValueToString() != mine) return;
			var card = data.GetObject(x.Jco.GetValue("FromPos"));
			// Every counted break adds one coin.
			dropCoin.Value++;
			// Example: a Reality of 3 or more counts as a rare drop, and a Reality of 2 counts as
			// a normal drop.
			if (card.GetValue("Reality").ValueToInteger() >= RareDropReality)
			{
				DropRareCards.Add(card.GetValue("Id").ValueToString());
				dropRare.Value++;
			}
			else
			{
				DropNormalCards.Add(card.GetValue("Id").ValueToString());
				dropNormal.Value++;
			}
		});
	}
}
