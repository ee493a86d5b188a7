/*
 * Fills the period panel for one rank match: its start and end times, the user's gained rank
 * points, the points still needed for the next reward threshold, and which of two toggle objects
 * is shown.
 */
using System.Collections;
using System.Collections.Generic;
using Revolve.Models;
using Revolve.Utility.MonoBehaviour;
using System;
using Revolve.DataContainer;
using System.Linq;

public class MatchRankingRewardInfoController : UnityEngine.MonoBehaviour
{
    [UnityEngine.SerializeField]
    private UnityEngine.UI.Text Priod;
    [UnityEngine.SerializeField]
    private UnityEngine.UI.Text NowRp;
    [UnityEngine.SerializeField]
    private UnityEngine.UI.Text NextRp;
    [UnityEngine.SerializeField]
    private UnityEngine.GameObject PastToggleOff;
    [UnityEngine.SerializeField]
    private UnityEngine.GameObject PastToggleOn;


    public void SetRankMatch(string rankMatchId)
    {
        // マスターデータ
        MasterRankMatchScheduleModel rankMatch = MasterRankMatchScheduleModel.GetModel(rankMatchId);
        // 開催期間
        DateTime startTime = rankMatch.StartAtDateTime;
        DateTime endTime = rankMatch.EndAtDateTime;
        // ランクマッチに該当する報酬データ
        List<MasterBattlePointRewardModel> rankmatchrewardlist = 
        MasterBattlePointRewardModel.GetAll(rankMatch.ModelData.RewardGroupId);
        // ランクポイント
        int userPoint = OutGameDataContainer.Instance.Multi.GetRankMatchGainPoint(rankMatchId);

        // Each time is formatted as month/day hour:minute, and the two are joined by a full-width
        // tilde.
        Priod.text = startTime.ToString("MM/dd HH:mm") + "～" + endTime.ToString("MM/dd HH:mm");
        NowRp.text = $"{userPoint.ToString()} ポイント";
        NextRp.text = "ーー";

        // With no rewards, the next-points text keeps its placeholder and the toggles keep their
        // current state.
        if (rankmatchrewardlist == null || rankmatchrewardlist.Count == 0) { return; }
        // Once the end time has passed, both toggle branches are skipped and PastToggleOn is shown
        // instead.
        if (DateTime.Now < endTime)
        {
            // 次のポイント::ptのラインに到達した
            IEnumerable<int> nextPointlist = rankmatchrewardlist.FindAll(x => x.ModelData.Point > userPoint).Select(x => x.ModelData.Point);
            // Example: with 120 points and thresholds of 100, 200 and 300, only 200 and 300
            // remain, so the text shows 80 points to go. When every threshold is reached, both
            // toggles are hidden.
            if (nextPointlist.Count() > 0)
            {
                int nextpoint = nextPointlist.Min();
                NextRp.text = $"あと {nextpoint - userPoint} ポイント";
                // 受け取りマイページ化
                PastToggleOff.SetActive(true);
                PastToggleOn.SetActive(false);
            }
            else
            {
                PastToggleOff.SetActive(false);
                PastToggleOn.SetActive(false);
            }
        }
        else
        {
            PastToggleOff.SetActive(false);
            PastToggleOn.SetActive(true);
        }
    }

}
