/*
 * Runs the card sell screen. Owned cards come in through SetUserCardList and deck usage through
 * SetDeckList. Taps call AddSellCard and RemoveSellCard, which change per-card counts in
 * sellCardList and push the list on sellCardChangeStream. Subscribers then redraw the sell slots,
 * rebuild the per-copy lists that tiles observe, and update the gold subtotal. OnSell asks for
 * confirmation, applies gold and card changes to the local data first, then sends the request and
 * blocks the UI until it succeeds before reopening the window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets;
using Assets.Revolve.Scripts.Utility.Prefab;
using LANLEDOR.List;
using LANLEDOR.TransitionSystem;
using Revolve.ApiModels;
using Revolve.ApiResponseData;
using Revolve.DataContainer;
using Revolve.ModelData;
using Revolve.Models;
using Revolve.Utility.MonoBehaviour;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// カード売却: 所持カードをタップして売却エリアに1枚ずつ移し、ゴールドに換える。
/// 1枚は残し、デッキで使っている枚数も残す
/// </summary>
public class CardSellDataController : CardSellController
{
	[SerializeField]
	protected PrefabLoader windowHeader;

	[SerializeField]
	protected TileListLight userCardTileList;

	[SerializeField]
	protected Text SubtotalText;

	/// <summary>
	/// 売却エリアの枠(選んだカード1種に1枠)
	/// </summary>
	[SerializeField]
	protected List<CardSellAreaCard> sellAreaCards;

	protected Subject<List<SellCardModel>> sellCardChangeStream = new Subject<List<SellCardModel>>();

	protected List<SellCardModel> sellCardList = new List<SellCardModel>();
	public List<SellCardModel> SellCardList { get { return sellCardList; } }

	protected List<UserCardModel> userCardList;

	protected CardModel.SortOption NowSort = CardModel.SortOption.eNone;

	/// <summary>
	/// カードごとの、一つのデッキで使っている最大の枚数
	/// </summary>
	private Dictionary<string, int> usedDeckCard = new Dictionary<string, int>();

	private ReactiveProperty<List<CardModel>> sellAreaCardList = new ReactiveProperty<List<CardModel>>();
	private ReactiveProperty<List<CardModel>> userAreaCardList = new ReactiveProperty<List<CardModel>>();

	public override IObservable<List<CardModel>> SellAreaCardListStream { get { return sellAreaCardList; } }
	public override IObservable<List<CardModel>> UserCardListStream { get { return userAreaCardList; } }
	public override bool IsBuyAreaMax { get { return IsSellMax(); } }

	void Awake()
	{
		foreach (var card in sellAreaCards)
		{
			// Gives each slot a back reference so that its taps reach this controller.
			card.SetCardSellController(this);
		}
		userCardTileList.GetListItemName = (int index) =>
		{
			if (userCardList != null && 0 <= index && index < userCardList.Count)
			{
				return "Card/Sell/SellUserCard";
			}
			return null;
		};
		userCardTileList.ListItemInitialize = (int index, GameObject gameObject) => { };
		userCardTileList.ListItemInjection = (int index, GameObject gameObject) =>
		{
			var card = gameObject.GetComponent<CardSellUserAreaCard>();
			card.SetCardSellController(this);
			var master = userCardList[index].GetMaster();
			// Each tile shows how many copies are left after those already moved to the sell area.
			card.SetCardData(master, RestCount(master.ModelData.CardId));
			card.OnSelect();
		};
		// Every change pushed on the stream redraws the slots and rebuilds both per-copy lists.
		sellCardChangeStream.Subscribe(Refresh);
	}

	void Start()
	{
		// The subtotal is the sum of Price over all selected entries.
		sellCardChangeStream.Subscribe(list => SubtotalText.text = list.Sum(x => Price(x)).ToString());
		SubtotalText.text = "0";

		var header = windowHeader.GetScript<WindowHeaderManager>();
		header.SetHelp(gameObject.name);
		var window = GetComponent<Window>();
		header.SetHeaderText_Sort("カード売却", "戻る", () => window.asyncCloseWindow(), () =>
		{
			var sortDialog = TransitionSystem.openDialog<CardSortDialog>("Dialog/CardSortDialog");
			sortDialog.SetSortOption(NowSort);
			TransitionSystem.bindDialogPositiveButton(() =>
			{
				if (NowSort != sortDialog.SortOption)
				{
					NowSort = sortDialog.SortOption;
					// Re-sorts only when the option really changed; ReDraw then rebinds the tiles
					// to the new order.
					userCardList = UserCardModel.Sort(userCardList, NowSort);
					userCardTileList.ReDraw();
				}
			});
		});
	}

	static int Price(SellCardModel sellCard)
	{
		// Unit price from the card's sell group times the selected count; a price of 50 with Num 3
		// gives 150.
		return CardModel.GetCardModel(sellCard.ModelData.CardId).GetSellGroupModel().ModelData.Price * sellCard.ModelData.Num;
	}

	/// <summary>
	/// 売却エリアの枠と、タイルに渡すリストを選んだカードに合わせる
	/// </summary>
	void Refresh(List<SellCardModel> list)
	{
		// models[i] belongs to list[i], so the slots and the flattened list below share the same
		// index.
		var models = list.Select(x => CardModel.GetCardModel(x.ModelData.CardId)).ToList();
		// Slots beyond the number of selected card kinds are cleared and unselected.
		for (int i = 0; i < sellAreaCards.Count; i++)
		{
			if (i < list.Count)
			{
				sellAreaCards[i].SetCardData(models[i], list[i].ModelData.Num);
				sellAreaCards[i].OnSelect();
			}
			else
			{
				sellAreaCards[i].SetCardData(null, 0);
				sellAreaCards[i].OnUnSelect();
			}
		}
		// Expands the counts into one entry per copy: {A×2, B×1} becomes [A, A, B].
		sellAreaCardList.Value = list.SelectMany((x, i) => Enumerable.Repeat(models[i], x.ModelData.Num)).ToList();
		if (userCardList != null)
		{
			// The owned list is expanded the same way using RestCount, so it holds only copies not
			// yet moved.
			userAreaCardList.Value = userCardList.Select(x => x.GetMaster()).SelectMany(x => Enumerable.Repeat(x, RestCount(x.ModelData.CardId))).ToList();
		}
	}

	int SellCount(string cardId)
	{
		var sellCard = sellCardList.FirstOrDefault(x => x.ModelData.CardId == cardId);
		return sellCard == null ? 0 : sellCard.ModelData.Num;
	}

	/// <summary>
	/// 売却エリアに移していない枚数
	/// </summary>
	int RestCount(string cardId)
	{
		// The card id must be in userCardList or First throws; with 5 owned and 2 moved, the
		// result is 3.
		return userCardList.First(x => x.ModelData.CardId == cardId).ModelData.Num - SellCount(cardId);
	}

	public void SetDeckList(List<DeckModel> deckList)
	{
		// Cleared first so that a repeated call reflects only the decks given now.
		usedDeckCard.Clear();
		foreach (var deck in deckList)
		{
			foreach (var group in deck.ToCardList().GroupBy(x => x.ModelData.CardId))
			{
				int used;
				// TryGetValue leaves used at 0 for a card not seen yet.
				usedDeckCard.TryGetValue(group.Key, out used);
				usedDeckCard[group.Key] = Mathf.Max(used, group.Count());
			}
		}
	}

	public void SetUserCardList(List<UserCardModel> userCardList)
	{
		this.userCardList = UserCardModel.Sort(userCardList, NowSort);
		Refresh(sellCardList);
	}

	/// <summary>
	/// 1枚売却エリアに移す。デッキで使う枚数は残す
	/// </summary>
	public override void AddSellCard(CardModel card)
	{
		int used;
		usedDeckCard.TryGetValue(card.ModelData.CardId, out used);
		// Refuses the add when the copies left would not stay above deck usage; with 4 owned, 3
		// used in a deck and 1 already moved, the rest is 3, which is <= 3, so nothing is added.
		if (RestCount(card.ModelData.CardId) <= used)
		{
			return;
		}
		var sellCard = sellCardList.FirstOrDefault(x => x.ModelData.CardId == card.ModelData.CardId);
		if (sellCard == null)
		{
			// The first copy of a kind creates an entry with Num 0, which the increment below
			// raises to 1.
			sellCard = new SellCardModelData { CardId = card.ModelData.CardId }.ToModel<SellCardModel, SellCardModelData>();
			sellCardList.Add(sellCard);
		}
		sellCard.ModelData.Num++;
		// The same list instance is pushed every time, so subscribers see the live list.
		sellCardChangeStream.OnNext(sellCardList);
	}

	public override void RemoveSellCard(CardModel card)
	{
		// First throws if the card is not in the sell area, so callers may only remove cards that
		// were added.
		var sellCard = sellCardList.First(x => x.ModelData.CardId == card.ModelData.CardId);
		// Decrements first, then drops the entry at zero so that an empty kind no longer takes a
		// slot.
		if (--sellCard.ModelData.Num <= 0)
		{
			sellCardList.Remove(sellCard);
		}
		sellCardChangeStream.OnNext(sellCardList);
	}

	public override void OnDispCardDetail(CardModel card)
	{
		CardDetailAction.OpenCardDetail(card, null, false);
	}

	/// <summary>
	/// 売却エリアの枠がすべて埋まっているか
	/// </summary>
	protected virtual bool IsSellMax()
	{
		// The area is full when the number of distinct selected kinds reaches the slot count; the
		// number of copies does not matter.
		return sellAreaCards.Count <= sellCardList.Count;
	}

	public virtual void OnReset()
	{
		sellCardList.Clear();
		sellCardChangeStream.OnNext(sellCardList);
	}

	/// <summary>
	/// 売却ボタン: 確認の後、カードを減らしてゴールドを足してから送り、応答まで画面を止める
	/// </summary>
	public virtual void OnSell()
	{
		// With nothing selected, only a message dialog is shown.
		if (sellCardList.Count <= 0)
		{
			TransitionSystem.openDialog("Dialog/SingleButtonDialog", R_M.Msg("2_2_1_1"), true);
			return;
		}
		TransitionSystem.openDialog("Dialog/TwoButtonDialog", R_M.Msg("2_2_1_2"));
		TransitionSystem.bindDialogPositiveButton(() =>
		{
			var outGameData = SingletonMonoBehaviour<OutGameDataContainer>.Instance;
			// Local gold and card counts are changed before the request is sent.
			foreach (var sellCard in sellCardList)
			{
				outGameData.UserModel.ModelData.Gold += Price(sellCard);
				outGameData.SubCard(sellCard.ModelData.CardId, sellCard.ModelData.Num);
			}
			outGameData.ChangeUserModel();

			bool success = false;
			// success is set only by the response; the blocking callback below returns false until
			// then.
			new JsonApiModel().GetRequest<SuccessResponse>("card/sell?cards=" + SellCardModel.ListToIdString(sellCardList), outGameData.SessionModel.GetHeaderData())
				.Subscribe(res => success = true);
			FrontWindowEffecter.BlockingUi(this, () =>
			{
				if (!success)
				{
					return false;
				}
				SingletonMonoBehaviour<CRISoundPlayer>.Instance.PlaySe(CRISoundPlayer.SeTypeEnum.SE_05);
				TransitionSystem.openDialog("Dialog/SingleButtonDialog", R_M.Msg("2_2_1_3"), true);
				// Replaces the window with a fresh sell window so that the lists rebuild from the
				// updated data.
				GetComponent<Window>().asyncReplaceWindow("CardSellWindow", true);
				return true;
			});
		});
	}
}
