/*
 * Opens the shared card detail dialog through TransitionSystem, gives it the card, and binds the
 * close callback to its positive button. The isSystem flag chooses the dialog layer both for
 * opening and for looking the dialog up, so every call in a sequence must pass the same value.
 */
using System;
using LANLEDOR.TransitionSystem;
using Revolve.Card.Controller;
using Revolve.Models;

/// <summary>
/// カード詳細の表示
/// </summary>
public static class CardDetailAction
{
	/// <summary>
	/// カード詳細ダイアログを開く。閉じるとonCloseを呼ぶ。isSystemなら上段に開く
	/// </summary>
	public static void OpenCardDetail(CardModel card, Action onClose, bool isSystem)
	{
		TransitionSystem.openDialog("Dialog/CardDetailDialog", null, isSystem);
		TransitionSystem.GetDialogObject(isSystem).GetComponent<CardDetailDialog>().SetCardModel(card);
		TransitionSystem.bindDialogPositiveButton(onClose, isSystem);
	}

	/// <summary>
	/// カード詳細を最初の面から開き、その詳細を返す
	/// </summary>
	public static CardDetailController OpenCardDetailFirst(CardModel card, Action onClose, bool isSystem)
	{
		OpenCardDetail(card, onClose, isSystem);
		var go = TransitionSystem.GetDialogObject(isSystem);
		// Reuses the CardDetailController already on the dialog object, or adds one the first
		// time.
		return go.GetComponent<CardDetailController>() ?? go.AddComponent<CardDetailController>();
	}
}
