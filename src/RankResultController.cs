/*
 * Prepares the rank result screen and routes taps. SetRankResult works out whether the rank
 * changed and the points needed for the next rank, caps the new total there, and passes everything
 * to the rank bar. Taps do nothing until StartAnimation is called; after that, a tap either ends
 * the bar animation or moves to the next step.
 */
using Revolve.Models;
using Revolve.Utility.uGui;
using System;
using UnityEngine;
using UnityEngine.UI;
public class RankResultController : MonoBehaviour
{
    [SerializeField]
    private BattleRankStateController resultRank;

    private ResultDataController dataController;

    [SerializeField]
    private ScrollRect scrollArea;

    private bool isStart;

    public void SetRankResult(int prevRankPoint, int nowRankPoint)
    {
        MasterBattleRankModel prevRankModel = MasterBattleRankModel.NeedPointToRankModel(prevRankPoint, 0);
        MasterBattleRankModel nowRankModel = MasterBattleRankModel.NeedPointToRankModel(nowRankPoint, 0);
        MasterBattleRankModel nextRankModel = nowRankModel.GetNextRankModel(1, 0);
        // At the top rank there is no next model, so the current rank's NeedPoint becomes the
        // target.
        int nextPoint = (nextRankModel == null) ? nowRankModel.ModelData.NeedPoint : nextRankModel.ModelData.NeedPoint;
        bool isRankUp = prevRankModel.ModelData.Rank != nowRankModel.ModelData.Rank;
        // Caps the total at the target. At a top rank with NeedPoint 5000 and 5300 points, the bar
        // animates to 5000.
        nowRankPoint = Math.Min(nowRankPoint, nextPoint);
        this.resultRank.SetExp(isRankUp, prevRankPoint, nowRankPoint, nextPoint);
        RectTransform rectTransform = this.scrollArea.gameObject.transform as RectTransform;
        float viewHeight = rectTransform.sizeDelta.y;
        float contentHeight = this.scrollArea.content.sizeDelta.y;
        // When the content fits the view, the scrollbar is hidden and vertical scrolling is turned
        // off.
        if (contentHeight <= viewHeight)
        {
            this.scrollArea.verticalScrollbar.gameObject.SetActive(false);
            this.scrollArea.vertical = false;
        }
    }

    public void StartAnimation()
    {
        this.isStart = true;
        this.resultRank.StartAnimation();
    }

    public void SetDataController(ResultDataController controller)
    {
        this.dataController = controller;
    }

    /// <summary>
    /// Taps before StartAnimation are ignored. While the bar animates, a tap ends the animation;
    /// otherwise it advances.
    /// </summary>
    public void OnTap()
    {
        if (!this.isStart)
        {
            return;
        }
        if (this.resultRank.IsAnimation)
        {
            this.resultRank.TapEndAnimation();
        }
        else
        {
            this.dataController.NextStep();
        }
    }
}
