/*
 * Craft screen tile built on the card list tile. Tap reports to CardCraftDataController, long tap
 * opens a detail dialog, and a select frame marks the chosen tile. Once SetDataController is
 * called, the tile checks its card against the controller's owned id list and checks again on
 * every HaveCardChangeStream value, hiding the grey frame for owned cards. In owned-count mode it
 * remembers the last count seen, so a changed count in the container triggers ChangeModeType again
 * to refresh the display.
 */
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using LANLEDOR.List;
using UnityEngine.UI;
using LANLEDOR.TransitionSystem;
using Revolve.DataContainer;
using Revolve.Utility.MonoBehaviour;
using Revolve.ModelData;
using Revolve.Models;

public class CardCraftCard : CardBoxUserCard {

    [SerializeField]
    private GameObject selectFrame;

    private CardCraftDataController cardCraftDataController;
    private int prevCount;

	// Use this for initialization
	void Start () {
        base.Start();
        //選択時のフレームを非表示にする
        selectFrame.SetActive(false);
    }

    public void OnSelect()
    {
        //選択時のフレームが見えるように
        selectFrame.SetActive(true);
    }

    public void OnUnSelect()
    {
        //選択時のフレームが見えないように
        selectFrame.SetActive(false);
    }

    public override void OnTap()
    {
        if (canTap)
        {
            cardCraftDataController.TapCraftCard(this);
        }
    }

    public override void OnLongTap()
    {
        OpenDetailDialog();
    }

    //CardCraftのデータコントローラーをセットする
    public void SetDataController(CardCraftDataController craftDataController)
    {
        cardCraftDataController = craftDataController;
        // The first check runs at once, and the subscription repeats it for each later owned list.
        CheckHaveCard(cardCraftDataController.HaveCardIdList);
        //現在保持しているカードリストを見て、保持しているカードとの差分を非表示状態にする
        cardCraftDataController.HaveCardChangeStream.Subscribe((List<string> haveCardList) =>
        {
            CheckHaveCard(haveCardList);
        });
    }

    public override void ChangeModeType(int type)
    {
        // Mode 2 shows the owned count; the count is looked up by CardId, and a missing entry
        // is treated as 0 copies.
        if (type == 2)
        {
            //所持数を表示するモードの時は所持カードを取得する
            UserCardModel userCard;
            OutGameDataContainer dataContainer = SingletonMonoBehaviour<OutGameDataContainer>.Instance;
            if (dataContainer.UserCardMap.ContainsKey(cardModel.ModelData.CardId))
            {
                userCard = dataContainer.UserCardMap[cardModel.ModelData.CardId];
            }
            else
            {
                UserCardModelData data = new UserCardModelData();
                data.CardId = cardModel.ModelData.CardId;
                data.Num = 0;
                userCard = data.ToModel<UserCardModel, UserCardModelData>();
            }

            //所持数の変化を検知するため現在の個数を保持しておく
            prevCount = userCard.ModelData.Num;
        }

        base.ChangeModeType(type);
    }

    //カード合成時の使える使えないのボタンの判定を変更する
    private void CheckHaveCard(List<string> haveCardList)
    {
        if (haveCardList.Contains(CardModel.ModelData.CardId))
        {
            InVisibleGayFrame();
            //所持数を表示するモードの時だけ個数を判定する
            if (cardModeType == 2)
            {
                //所持カードを取得する
                OutGameDataContainer dataContainer = SingletonMonoBehaviour<OutGameDataContainer>.Instance;
                if (dataContainer.UserCardMap.ContainsKey(cardModel.ModelData.CardId))
                {
                    int count = dataContainer.UserCardMap[cardModel.ModelData.CardId].ModelData.Num;
                    // Example: prevCount 3 with a count now of 2 re-runs ChangeModeType(2), which
                    // stores 2 and redraws. An unchanged count, or a card absent from UserCardMap,
                    // leaves the tile as it is.
                    if (prevCount != count)
                    {
                        ChangeModeType(cardModeType);
                    }
                }
            }
        }
        else
        {
            VisibleGayFrame();
        }
    }
}
