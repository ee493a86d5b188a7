/*
 * Lets the player pick up to five cards and convert them into craft points. Start links each
 * sell-area card to this controller, keeps the subtotal text in step with the selection stream,
 * and sets up the header's back and sort actions. OnSell asks for confirmation, sends the selected
 * card ids to the server and blocks the UI until the request ends. On success, CardToCraftPoint
 * removes the cards locally and adds their points to the user model, and the window is then
 * replaced so it rebuilds. The selection list and its change stream come from the base class.
 */
using UniRx;

public class CardToCraftPointDataController : CardSellDataController
{
    void Start()
    {
        foreach(var card in sellAreaCards)
        {
            card.SetCardSellController(this);
        }

        // Each emission carries the whole current selection, so the subtotal is recomputed from
        // scratch rather than adjusted; for example, two cards worth 10 and 30 give "40", and an
        // empty list gives "0".
        sellCardChangeStream.Subscribe(sellModelList =>
            {
                var subtotal = 0;
                if (0 < sellModelList.Count)
                {
                    foreach (var sellModel in sellModelList)
                    {
                        subtotal += sellModel.GetSellCraftPoint();
                    }
                }
                SubtotalText.text = subtotal.ToString();
            }
        );
        // The subtotal is only rewritten when the stream emits, so the text is seeded here for the
        // state before any card is picked.
        SubtotalText.text = "0";

        var windowHeaderManager = windowHeader.GetScript<WindowHeaderManager>();
        windowHeaderManager.SetHelp(gameObject.name);

        var window = GetComponent<LANLEDOR.TransitionSystem.Window>();
        windowHeaderManager.SetHeaderText_Sort("Bメタル変換", "戻る",
            () =>
            {
                // The back action finds its transition system by the parent object's name, so this
                // window has to sit under an object named after that system.
                LANLEDOR.TransitionSystem.TransitionSystem transitionSystem = LANLEDOR.TransitionSystem.TransitionSystem.getInstance(this.transform.parent.name);
                transitionSystem.back();
            },
            () =>
            {
                var sortDialog = LANLEDOR.TransitionSystem.TransitionSystem.openDialog<CardSortDialog>("Dialog/CardSortDialog");
                sortDialog.SetSortOption(NowSort);
                LANLEDOR.TransitionSystem.TransitionSystem.bindDialogPositiveButton(() =>
                {
                    var currentNowSort = sortDialog.SortOption;
                    // The list is re-sorted and redrawn only when the option actually changed, so
                    // confirming the dialog with the same option costs nothing.
                    if (NowSort != currentNowSort)
                    {
                        NowSort = currentNowSort;
                        userCardList = Revolve.Models.UserCardModel.Sort(userCardList, NowSort);
                        userCardTileList.ReDraw();
                    }
                });
            }
        );
    }

    override public void OnReset()
    {
        // 確認OKがおされたら選択を解除して変更ストリームに発行する
        SellCardList.Clear();
        // Emitting the cleared list runs the subscription in Start, which resets the subtotal text
        // to "0".
        sellCardChangeStream.OnNext(SellCardList);
    }

    override protected bool IsSellMax()
    {
        // The selection is capped at five cards; once the cap is reached a message dialog is shown
        // and true reports the limit.
        if (5 <= sellCardList.Count)
        {
            LANLEDOR.TransitionSystem.TransitionSystem.openDialog("Dialog/SingleButtonDialog", R_M.Msg("2_4_2"));
            return true;
        }

        return false;
    }

    override public void OnSell()
    {
        // With no card selected, only a message is shown and no request is sent.
        if (sellCardList.Count <= 0)
        {
            LANLEDOR.TransitionSystem.TransitionSystem.openDialog("Dialog/SingleButtonDialog", R_M.Msg("2_4_1_1"), true);
            return;
        }
        LANLEDOR.TransitionSystem.TransitionSystem.openDialog("Dialog/TwoButtonDialog", R_M.Msg("2_4_1_2"));
        LANLEDOR.TransitionSystem.TransitionSystem.bindDialogPositiveButton(() =>
        {
            var sessionModel = Revolve.Utility.MonoBehaviour.SingletonMonoBehaviour<Revolve.DataContainer.OutGameDataContainer>.Instance.SessionModel;
            var header = sessionModel.GetHeaderData();
            var api = new Revolve.ApiModels.JsonApiModel();
            // Set only by the request callbacks; the blocking UI below polls them until the server
            // answers or the request fails.
            var isSendSuccess = false;
            var isAnswered = false;
            // The selected cards travel as a query string built from their ids.
            var content = "?cards=" + Revolve.Models.SellCardModel.ListToIdString(sellCardList);
            // An error only marks the request as answered and leaves isSendSuccess false, so the
            // blocking callback releases the UI without changing local data.
            api.GetRequest<Revolve.ApiResponseData.CardToCraftPointResponse>("card/analysis" + content, header).Subscribe(
                res =>
                {
                    isSendSuccess = res.Success;
                    isAnswered = true;
                },
                e => isAnswered = true
            );

            // The UI stays blocked while the callback returns false, and is released once the
            // request has ended; on success local card counts and craft points are updated and
            // the window is then replaced to rebuild from the updated data.
            FrontWindowEffecter.BlockingUi(this, () =>
            {
                if (isSendSuccess)
                {
                    // Local counts and craft points change only after the server reports success,
                    // so the client never shows a conversion that the server refused.
                    CardToCraftPoint();
                    Revolve.Utility.MonoBehaviour.SingletonMonoBehaviour<Assets.CRISoundPlayer>.Instance.PlaySe(Assets.CRISoundPlayer.SeTypeEnum.SE_05);
                    LANLEDOR.TransitionSystem.TransitionSystem.openDialog("Dialog/SingleButtonDialog", R_M.Msg("2_4_1_3"), true);
                    // Replacing the window rebuilds it from the updated container data, which also
                    // clears the old selection.
                    gameObject.GetComponent<LANLEDOR.TransitionSystem.Window>().asyncReplaceWindow("CardToCraftPointWindow", true);
                    return true;
                }
                return isAnswered;
            });
        });
    }

    /// <summary>
    /// Mirrors the conversion locally: it sums each selected card's craft point value, subtracts
    /// that card's count from the owned cards, adds the total to the user's craft points and then
    /// announces the change. For example, cards worth 10 and 30 add 40 points.
    /// </summary>
    private void CardToCraftPoint()
    {
        var addCraftPoint = 0;

        var outGameDataContainer = Revolve.Utility.MonoBehaviour.SingletonMonoBehaviour<Revolve.DataContainer.OutGameDataContainer>.Instance;
        foreach (var sellCard in sellCardList)
        {
            addCraftPoint += sellCard.GetSellCraftPoint();
            outGameDataContainer.SubCard(sellCard.ModelData.CardId, sellCard.ModelData.Num);
        }

        // Re-sorts after the card counts change, using the current sort option.
        userCardList = Revolve.Models.UserCardModel.Sort(userCardList, NowSort);

        outGameDataContainer.UserModel.ModelData.CraftPoint += addCraftPoint;

        // Announces the changed user model so that subscribers such as header displays redraw with
        // the new point total.
        outGameDataContainer.ChangeUserModel();
    }
}
