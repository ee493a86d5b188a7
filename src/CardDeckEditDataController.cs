/*
 * Lets the player rebuild a deck that must keep the card count it had when opened. SetEditDeck
 * loads the deck and fixes that count, and SetUserCardList supplies the owned cards that the tile
 * list draws. Taps on owned cards or deck cards add or remove one entry in deckCardList. Every
 * change goes through Changed, which refreshes the info panel and the counter text and pushes the
 * same list to DeckChangeStream subscribers. OnDeckEnter saves only when the list is full again,
 * sends it to the server, and holds the UI until the response arrives before it updates the cached
 * deck and closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Revolve.Scripts.Utility.Prefab;
using LANLEDOR.List;
using LANLEDOR.TransitionSystem;
using Revolve.ApiModels;
using Revolve.ApiResponseData;
using Revolve.DataContainer;
using Revolve.Models;
using Revolve.Utility.MonoBehaviour;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// デッキ編集: 所持カードをタップしてデッキに入れ、デッキのカードをタップして外す。
/// デッキは開いたときの枚数まで入り、その枚数そろうと決定でサーバーに保存して閉じる
/// </summary>
public class CardDeckEditDataController : MonoBehaviour
{
	[SerializeField]
	private PrefabLoader windowHeader;

	[SerializeField]
	private TileListLight userCardTileList;

	[SerializeField]
	private DeckInfoController deckInfo;

	/// <summary>
	/// 「枚数/デッキの枚数」
	/// </summary>
	[SerializeField]
	private Text deckCountText;

	private DeckModel editDeck;
	/// <summary>
	/// Card count of the deck when it was opened, used both as the add limit and as the count
	/// required to save; for example, a deck opened with 30 cards shows "28/30" after two removals
	/// and stops accepting adds at 30.
	/// </summary>
	private int deckSize;
	private List<UserCardModel> userCardList;

	private List<CardModel> deckCardList = new List<CardModel>();
	/// <summary>
	/// Exposes the live list, so a caller that edits it skips Changed and IsDirty.
	/// </summary>
	public List<CardModel> DeckCardList { get { return deckCardList; } }

	private Subject<List<CardModel>> deckChangeStream = new Subject<List<CardModel>>();
	public IObservable<List<CardModel>> DeckChangeStream { get { return deckChangeStream.AsObservable(); } }

	/// <summary>
	/// 保存していない変更があるか
	/// </summary>
	public bool IsDirty { get; set; }

	void Awake()
	{
		// The tile list asks for a prefab name per index; returning null past the end of
		// userCardList, or before SetUserCardList has run, ends the list.
		userCardTileList.GetListItemName = (int index) =>
		{
			if (userCardList != null && 0 <= index && index < userCardList.Count)
			{
				return "Card/Deck/DeckUserCard";
			}
			return null;
		};
		userCardTileList.ListItemInitialize = (int index, GameObject gameObject) =>
		{
			gameObject.GetComponent<DeckUserCard>().ResetCard();
		};
		userCardTileList.ListItemInjection = (int index, GameObject gameObject) =>
		{
			var userCard = gameObject.GetComponent<DeckUserCard>();
			// Display mode follows the global sort option: 2 (owned count) when sorted by count,
			// otherwise 0 (power).
			userCard.SetUserCardModel(userCardList[index], CardIconSimple.SortToModeType(CardModel.CurrentSortOption));
			userCard.SetDataController(this);
		};
	}

	void Start()
	{
		var header = windowHeader.GetScript<WindowHeaderManager>();
		header.SetHelp(gameObject.name);
		var window = GetComponent<Window>();
		header.SetHeaderText("デッキ編集", () => window.asyncCloseWindow());
	}

	public void SetEditDeck(DeckModel deck)
	{
		editDeck = deck;
		// Must run before any tap or Changed call, because Changed reads editDeck.
		deckCardList = deck.ToCardList(CardModel.SortOption.eNone);
		deckSize = deckCardList.Count;
		Changed();
	}

	public void SetUserCardList(List<UserCardModel> userCardList)
	{
		this.userCardList = userCardList;
	}

	/// <summary>
	/// 所持カードのタップ: デッキに空きがあれば1枚入れる
	/// </summary>
	public void OnUserCardTap(DeckUserCard userCard)
	{
		// Once the deck is back at its opening size, further adds are ignored.
		if (deckSize <= deckCardList.Count)
		{
			return;
		}
		deckCardList.Add(userCard.UserCard.GetMaster());
		IsDirty = true;
		Changed();
	}

	/// <summary>
	/// デッキのカードのタップ: デッキから外す
	/// </summary>
	public void OnDeckCardTap(DeckAreaCard deckCard)
	{
		// Removes only the first entry equal to the tapped card's model, so other copies of the
		// same card stay in the deck.
		deckCardList.Remove(deckCard.CardModel);
		IsDirty = true;
		Changed();
	}

	/// <summary>
	/// デッキを空にする
	/// </summary>
	public void OnDeckReset()
	{
		deckCardList.Clear();
		IsDirty = true;
		Changed();
	}

	void Changed()
	{
		deckInfo.SetDeckInfo(editDeck.ModelData.Name, deckCardList);
		deckCountText.text = deckCardList.Count + "/" + deckSize;
		deckChangeStream.OnNext(deckCardList);
	}

	/// <summary>
	/// 決定: デッキがそろっていなければ何もしない。エースカードが外れていれば先頭のカードにする
	/// </summary>
	public void OnDeckEnter()
	{
		if (deckCardList.Count < deckSize)
		{
			return;
		}
		editDeck.SetCardList(deckCardList);
		// If the leader card was taken out, the first card in the list becomes the leader.
		if (!deckCardList.Any(x => x.ModelData.CardId == editDeck.ModelData.LeaderCardId))
		{
			editDeck.ModelData.LeaderCardId = deckCardList[0].ModelData.CardId;
		}

		var outGameData = SingletonMonoBehaviour<OutGameDataContainer>.Instance;
		bool success = false;
		var query = "?deck_id=" + editDeck.ModelData.DeckId + "&cards=" + editDeck.ModelData.CardIds;
		Singleton<JsonApiModel>.Instance.GetRequest<SuccessResponse>("deck/save" + query, outGameData.SessionModel.GetHeaderData())
			.Subscribe(res => success = true);
		FrontWindowEffecter.BlockingUi(this, () =>
		{
			if (!success)
			{
				return false;
			}
			var deckList = outGameData.DeckList;
			// Replaces the cached entry that has the same DeckId, so other screens read the saved
			// cards.
			deckList[deckList.FindIndex(x => x.ModelData.DeckId == editDeck.ModelData.DeckId)] = editDeck;
			outGameData.SetDeckList(deckList);
			IsDirty = false;
			GetComponent<Window>().asyncCloseWindow();
			return true;
		});
	}
}
