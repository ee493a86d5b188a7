/*
 * Builds the status part of the result screen: rows comparing the rank and any limits that changed
 * with it, plus the experience bar handed to ResultRankController. SetStatusResult must run before
 * StartAnimation. OnTap acts only after StartAnimation has run; it first skips the running
 * animation, then asks the data controller for the next step.
 */
using Revolve.Models;
using Revolve.Utility;
using Revolve.Utility.uGui;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ステータスリザルトを管理するクラス
/// </summary>
public class StatusResultController : MonoBehaviour
{
    [SerializeField]
    private ResultRankController   resultRank;

    [SerializeField]
    private ScrollRect scrollArea;
    [SerializeField]
    private FlexibleContent content;

    /// <summary>
    /// Set through SetDataController; OnTap calls NextStep on it once the animation is over, so it
    /// must be set by then.
    /// </summary>
    ResultDataController dataController;

    bool isStart = false;


    #region 初期化処理

    /// <summary>
    /// ステータスリザルトの準備を開始
    /// </summary>
    /// <param name="prevUserRank">前回のプレイヤーのランク</param>
    /// <param name="nowUserRank">今回のプレイヤーのランク</param>
    /// <param name="prevExp">前回終了時保持していた経験値</param>
    /// <param name="getExp">今回獲得した経験値</param>
    public void SetStatusResult(UserRankModel prevUserRank, UserRankModel nowUserRank, int prevExp, int getExp)
    {
        bool isRankUp = prevUserRank.ModelData.Rank != nowUserRank.ModelData.Rank;
        UserRankModel nextUserRank = nowUserRank.GetNextRankModel();

        // Old rows are removed first, so repeated calls do not stack them.
        content.DeleteChildren();

        //ランクが上がっていたら表示する
        if (isRankUp)
        {
            GameObject valueStetusItem = LANLEDOR.TransitionSystem.TransitionSystemLoader.load<GameObject>("Result/ValueChangeBar");

            //現在ランク
            GameObject rankBar = GameObject.Instantiate(valueStetusItem);
            ChangeValueBar valueBar = rankBar.GetComponent<ChangeValueBar>();
            valueBar.SetValue("RANK", prevUserRank.ModelData.Rank + "", nowUserRank.ModelData.Rank + "");
            content.ItemList.Add(rankBar);

            // Deck and follow rows appear only when that limit differs between the two ranks.
            if(prevUserRank.ModelData.MaxDeckNum != nowUserRank.ModelData.MaxDeckNum)
            {
                GameObject mDeck = GameObject.Instantiate(valueStetusItem);
                ChangeValueBar mDeckValueBar = mDeck.GetComponent<ChangeValueBar>();
                mDeckValueBar.SetValue("最大デッキ数", prevUserRank.ModelData.MaxDeckNum + "", nowUserRank.ModelData.MaxDeckNum+"");
                content.ItemList.Add(mDeck);
            }

            if (prevUserRank.ModelData.MaxFollowNum != nowUserRank.ModelData.MaxFollowNum)
            {
                GameObject mAntennaNum = GameObject.Instantiate(valueStetusItem);
                ChangeValueBar mantennaNumValueBar = mAntennaNum.GetComponent<ChangeValueBar>();
                mantennaNumValueBar.SetValue("フォロー数上限", prevUserRank.ModelData.MaxFollowNum + "",nowUserRank.ModelData.MaxFollowNum + "");
                content.ItemList.Add(mAntennaNum);
            }

        }

        if (nextUserRank == null)
        {
            // With no next rank, both the end and next totals are the current rank's total, so the
            // bar animates up to that total and not past it.
            this.resultRank.SetExp(isRankUp, prevExp, nowUserRank.ModelData.TotalExp, nowUserRank.ModelData.TotalExp);
        }
        else
        {
            // Example: prevExp 150 and getExp 250 animate to 400, with the next rank's total as
            // the target.
            this.resultRank.SetExp(isRankUp, prevExp, prevExp + getExp, nextUserRank.ModelData.TotalExp);
        }

        // ReSize runs before the height comparison below, which reads the scroll content's
        // sizeDelta.
        content.ReSize(0, 0);

        RectTransform rt = this.scrollArea.gameObject.transform as RectTransform;
        float height = rt.sizeDelta.y;
        float contentHeight = this.scrollArea.content.sizeDelta.y;
        // When the content is no taller than the scroll area, the scrollbar is hidden and vertical
        // scrolling is turned off.
        if (contentHeight <= height)
        {
            this.scrollArea.verticalScrollbar.gameObject.SetActive(false);
            scrollArea.vertical = false;
        }


    }
    #endregion

    /// <summary>
    /// ステータスリザルトを開始させる
    /// </summary>
    public void StartAnimation()
    {
        // Taps are ignored by OnTap until this flag is set.
        isStart = true;
        resultRank.StartAnimation();
    }

    public void SetDataController(ResultDataController controller)
    {
        dataController = controller;
    }

    public void OnTap()
    {
        //演出が開始されているか
        if (!isStart)
            return;
        //経験値アニメーション中か?
        if (resultRank.IsAnimation)
        {
            // A tap during the experience animation only skips to its end; the next tap advances
            // the screen.
            resultRank.TapEndAnimation();
        }
        else
        {
            dataController.NextStep();
        }

    }
}
