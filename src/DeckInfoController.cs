/*
 * Shows a deck's title and its card counts per level and per element, and lets the player rename
 * the deck. SetDeckInfo tallies the list into the text fields and can also store the deck id.
 * OnDeckNameEdit opens an input dialog and sends the new name to the server. On success it updates
 * the shared deck list and the title. An empty or refused name shows an error dialog whose button
 * reopens the editor; a failed request shows the error only.
 */
using Revolve.ApiModels;
using Revolve.ApiResponseData;
using Revolve.DataContainer;
using Revolve.Models;
using Revolve.Utility.MonoBehaviour;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LANLEDOR.TransitionSystem;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class DeckInfoController : MonoBehaviour {
	[SerializeField]
	private Text deckTilte;

	[SerializeField]
	private Text cost0Text;

	[SerializeField]
	private Text cost1Text;

	[SerializeField]
	private Text cost2Text;

	[SerializeField]
	private Text cost3Text;

	[SerializeField]
	private Text cost4Text;

	[SerializeField]
	private Text elementFireText;

	[SerializeField]
	private Text elementWaterText;

	[SerializeField]
	private Text elementWindText;

	[SerializeField]
	private Text elementEarthText;

	[SerializeField]
	private Text elementDarkText;

	[SerializeField]
	private Text elementLightText;

	/// <summary>
	/// Zero until the three-argument SetDeckInfo runs; renaming does nothing while it is zero or
	/// negative.
	/// </summary>
	private int deckId;

	/// <summary>
	/// Each tally skips null entries and counts exact matches only; for example, two level-1 cards
	/// and a null give cost1 "2" and every other field "0". Levels or element codes outside those
	/// listed appear in no field.
	/// </summary>
	public void SetDeckInfo(string deckTitleString, List<CardModel> deckCardList) {
		if(deckTilte != null) {
			deckTilte.text = deckTitleString;
		}
		//コスト
		var cost0Count = deckCardList.Where(x => x != null).Where(cardModel => cardModel.ModelData.Level == 0).Count();
		// Only the title reference is checked; the count fields are used directly.
		cost0Text.text = cost0Count.ToString();

		var cost1Count = deckCardList.Where(x => x != null).Where(cardModel => cardModel.ModelData.Level == 1).Count();
		cost1Text.text = cost1Count.ToString();

		var cost2Count = deckCardList.Where(x => x != null).Where(cardModel => cardModel.ModelData.Level == 2).Count();
		cost2Text.text = cost2Count.ToString();

		var cost3Count = deckCardList.Where(x => x != null).Where(cardModel => cardModel.ModelData.Level == 3).Count();
		cost3Text.text = cost3Count.ToString();

		var cost4Count = deckCardList.Where(x => x != null).Where(cardModel => cardModel.ModelData.Level == 4).Count();
		cost4Text.text = cost4Count.ToString();

		//属性
		var fireCount = deckCardList.Where(x => x != null).Where(cardModel => cardModel.ModelData.Element == 1).Count();
		elementFireText.text = fireCount.ToString();

		var waterCount = deckCardList.Where(x => x != null).Where(cardModel => cardModel.ModelData.Element == 2).Count();
		elementWaterText.text = waterCount.ToString();

		var windCount = deckCardList.Where(x => x != null).Where(cardModel => cardModel.ModelData.Element == 4).Count();
		// The element codes don't follow the field order: wind is 4 and earth 3, while dark is 6
		// and light 5.
		elementWindText.text = windCount.ToString();

		var earthCount = deckCardList.Where(x => x != null).Where(cardModel => cardModel.ModelData.Element == 3).Count();
		elementEarthText.text = earthCount.ToString();

		var darkCount = deckCardList.Where(x => x != null).Where(cardModel => cardModel.ModelData.Element == 6).Count();
		elementDarkText.text = darkCount.ToString();

		var lightCount = deckCardList.Where(x => x != null).Where(cardModel => cardModel.ModelData.Element == 5).Count();
		elementLightText.text = lightCount.ToString();
	}

	/// <summary>
	/// Stores the id for later renames, then does the same display work as the two-argument
	/// overload.
	/// </summary>
	public void SetDeckInfo(int deckId, string deckTitleString, List<CardModel> deckCardList) {
		this.deckId = deckId;
		SetDeckInfo(deckTitleString, deckCardList);
	}

	public void OnDeckNameEdit() {
		if(deckId <= 0) {
			return;
		}
		// ダイアログ開く
		TransitionSystem.openDialog("Dialog/InputFieldDialog", R_M.Msg("2_1_4_1"), false);
		var dialog = TransitionSystem.GetDialogObject (false);
		var inputFieldDialog = dialog.GetComponent<InputFieldDialog>();
		// The input starts with the title currently shown.
		inputFieldDialog.SetInputValue(deckTilte.text);
		// OKを押した時の挙動
		TransitionSystem.bindDialogPositiveButton(() => {
			string input = inputFieldDialog.GetInputValue();
			// An empty name returns before any request, so it never reaches the server.
			if(string.IsNullOrEmpty(input)) {
				// error
				TransitionSystem.openDialog("Dialog/SingleButtonDialog", R_M.Msg("2_1_4_1"), true);
				TransitionSystem.bindDialogPositiveButton(() => {
					// OpenEdit waits one frame and then calls OnDeckNameEdit again, which reopens
					// the input dialog.
					StartCoroutine(OpenEdit());
				}, true);

				return;
			}
			var jsonApiModel = Singleton<JsonApiModel>.Instance;
			var sessionModel = SingletonMonoBehaviour<OutGameDataContainer>.Instance.SessionModel;
			HTTP.Headers headers = sessionModel.GetHeaderData();
			// Set to true by either the response or the error handler; the UI block below polls
			// it.
			bool open = false;
			// The name goes into the query string escaped.
			var getQuery = "?deck_id=" + this.deckId +
				"&name=" + Uri.EscapeDataString(input);
			jsonApiModel
				.GetRequest<SuccessResponse>("deck/name_change" + getQuery, headers)
				.Subscribe(res => {
					if(!res.Success) {
						TransitionSystem.openDialog("Dialog/SingleButtonDialog", R_M.Msg("2_1_4_2"), true);
						TransitionSystem.bindDialogPositiveButton(() => {
							StartCoroutine(OpenEdit());
						}, true);
					} else {
						var deckList = SingletonMonoBehaviour<OutGameDataContainer>.Instance.DeckList;
						// The cached deck is found by id, so the shared list shows the new name
						// without reloading.
						var deck = deckList.FirstOrDefault( x=> x.ModelData.DeckId == deckId);
						deck.ModelData.Name = input;
						this.deckTilte.text = input;
					}
					open = true;
				}, e => {
					// A request that fails is told as a refused name and releases the block too.
					TransitionSystem.openDialog("Dialog/SingleButtonDialog", R_M.Msg("2_1_4_2"), true);
					open = true;
				});

			
			// The predicate stays false until a response or an error arrives and sets open.
			FrontWindowEffecter.BlockingUi(this, () => {
				if(open) {return true;}
				return false;
			});
			
		}, false);


	}

	private IEnumerator OpenEdit() {
		// Yields one frame before reopening the editor.
		yield return null;
		OnDeckNameEdit();
	}
}
