/*
 * The card crafting screen. Awake wires the TileListLight callbacks so list items are built from
 * allCardMaster; SetAllCardMaster and SetUserCardList supply the data. A tapped item goes through
 * TapCraftCard, which moves the selection and redraws the point labels. OnCraft checks the
 * selection and the points and asks for confirmation. It then updates the local user data at once
 * and blocks the UI until the server answers. On success it records the card id and pushes
 * haveCardIdList to HaveCardChangeStream.
 */
using System;
using System.Collections.Generic;
using Assets;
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
/// カード作成: Bメタルで作れるカードを並べ(持っていないカードはグレー)、選んだカードをBメタルと引き換えに作る
/// </summary>
public class CardCraftDataController : MonoBehaviour
{
	[SerializeField]
	private TileListLight craftCardList;

	[SerializeField]
	private PrefabLoader windowHeader;

	/// <summary>
	/// 持っているBメタル
	/// </summary>
	[SerializeField]
	private Text craftPointText;

	/// <summary>
	/// 選んだカードの名前と必要なBメタル
	/// </summary>
	[SerializeField]
	private Text selectNameText;

	[SerializeField]
	private Text needPointText;

	/// <summary>
	/// Stored by reference from SetAllCardMaster; list items index into it directly.
	/// </summary>
	private List<CardModel> allCardMaster;

	/// <summary>
	/// The distinct card ids the user owns. Ids are only ever added.
	/// </summary>
	private List<string> haveCardIdList = new List<string>();
	public List<string> HaveCardIdList { get { return haveCardIdList; } }

	/// <summary>
	/// The same list instance is pushed each time.
	/// </summary>
	private Subject<List<string>> haveCardChangeStream = new Subject<List<string>>();
	public IObservable<List<string>> HaveCardChangeStream { get { return haveCardChangeStream.AsObservable(); } }

	/// <summary>
	/// selectCard is the list item showing the selection, and selectCardModel is the chosen card
	/// itself.
	/// </summary>
	private CardCraftCard selectCard;
	private CardModel selectCardModel;

	void Awake()
	{
		craftCardList.GetListItemName = (int index) =>
		{
			// Returns null past the end of the list, and also before SetAllCardMaster has been
			// called.
			if (allCardMaster != null && 0 <= index && index < allCardMaster.Count)
			{
				return "Card/Craft/CraftCard";
			}
			return null;
		};
		craftCardList.ListItemInitialize = (int index, GameObject gameObject) =>
		{
			gameObject.GetComponent<CardCraftCard>().ResetCard();
		};
		craftCardList.ListItemInjection = (int index, GameObject gameObject) =>
		{
			var craftCard = gameObject.GetComponent<CardCraftCard>();
			craftCard.SetCard(allCardMaster[index], CardIconSimple.SortToModeType(CardModel.CurrentSortOption));
			craftCard.SetDataController(this);
			// Items are reused while scrolling, so the selection follows the model: whichever item
			// shows the selected card becomes selectCard again.
			if (allCardMaster[index] == selectCardModel)
			{
				craftCard.OnSelect();
				selectCard = craftCard;
			}
			else
			{
				craftCard.OnUnSelect();
			}
		};
	}

	void Start()
	{
		var header = windowHeader.GetScript<WindowHeaderManager>();
		header.SetHelp(gameObject.name);
		var window = GetComponent<Window>();
		header.SetHeaderText("カード作成", () => window.asyncCloseWindow());
		DrawPoint();
	}

	public void SetUserCardList(List<UserCardModel> userCardList)
	{
		foreach (var card in userCardList)
		{
			// Each id is added once, so repeated calls merge into the list instead of replacing
			// it.
			if (!haveCardIdList.Contains(card.ModelData.CardId))
			{
				haveCardIdList.Add(card.ModelData.CardId);
			}
		}
	}

	public void SetAllCardMaster(List<CardModel> cardList)
	{
		allCardMaster = cardList;
	}

	public void TapCraftCard(CardCraftCard craftCard)
	{
		if (selectCard != null)
		{
			selectCard.OnUnSelect();
		}
		selectCard = craftCard;
		// Reads the tapped item's CardModel, so the item must already be filled by
		// ListItemInjection.
		selectCardModel = craftCard.CardModel;
		selectCard.OnSelect();
		DrawPoint();
	}

	void DrawPoint()
	{
		craftPointText.text = SingletonMonoBehaviour<OutGameDataContainer>.Instance.UserModel.ModelData.CraftPoint.ToString();
		selectNameText.text = selectCardModel == null ? string.Empty : selectCardModel.ModelData.Name;
		// Both labels stay blank until a card is selected.
		needPointText.text = selectCardModel == null ? string.Empty : NeedPoint().ToString();
	}

	int NeedPoint()
	{
		// Requires selectCardModel; DrawPoint and OnCraft both check it before calling.
		return selectCardModel.GetSellGroupModel().ModelData.NeedCraftPoint;
	}

	/// <summary>
	/// 作成ボタン: Bメタルを引いてカードを1枚足してから送り、応答まで画面を止める
	/// </summary>
	public void OnCraft()
	{
		if (selectCardModel == null)
		{
			TransitionSystem.openDialog("Dialog/SingleButtonDialog", R_M.Msg("2_5_1"));
			return;
		}
		var outGameData = SingletonMonoBehaviour<OutGameDataContainer>.Instance;
		// Equal points pass: 100 points against a cost of 100 goes on, while 90 opens the 2_5_3
		// dialog.
		if (outGameData.UserModel.ModelData.CraftPoint < NeedPoint())
		{
			TransitionSystem.openDialog("Dialog/SingleButtonDialog", R_M.Msg("2_5_3"));
			return;
		}
		TransitionSystem.openDialog("Dialog/TwoButtonDialog", R_M.Msg("2_5_2"));
		// The button action reads selectCardModel when pressed, not when OnCraft ran.
		TransitionSystem.bindDialogPositiveButton(() =>
		{
			var cardId = selectCardModel.ModelData.CardId;
			// The points, the card count and the user model are updated before the request is
			// sent.
			outGameData.UserModel.ModelData.CraftPoint -= NeedPoint();
			outGameData.AddCard(cardId, 1);
			outGameData.ChangeUserModel();

			bool success = false;
			// success turns true only when a response arrives.
			new JsonApiModel().GetRequest<SuccessResponse>("card/craft?card_id=" + cardId, outGameData.SessionModel.GetHeaderData())
				.Subscribe(res => success = true);
			// The check given to BlockingUi returns false until success is set, which keeps the UI
			// blocked. Once it is true, the sound, the dialog and the id list update run.
			FrontWindowEffecter.BlockingUi(this, () =>
			{
				if (!success)
				{
					return false;
				}
				SingletonMonoBehaviour<CRISoundPlayer>.Instance.PlaySe(CRISoundPlayer.SeTypeEnum.SE_05);
				TransitionSystem.openDialog("Dialog/SingleButtonDialog", R_M.Msg("2_5_4"), true);
				// The id is added only on the first craft of that card; subscribers get the list
				// either way.
				if (!haveCardIdList.Contains(cardId))
				{
					haveCardIdList.Add(cardId);
				}
				haveCardChangeStream.OnNext(haveCardIdList);
				DrawPoint();
				return true;
			});
		});
	}
}
