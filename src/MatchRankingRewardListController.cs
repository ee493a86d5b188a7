/*
 * Builds the ordered reward list for one rank match and supplies it to a ListLight. SetReward
 * loads the reward group, the received ids and the gained points, then triggers a redraw. The
 * callbacks set in Awake read those fields for each row.
 */
using CRI.HypeRTC.Clover.Deprecated;
using Revolve;
using Revolve.Models;
using Revolve.Utility;
using System;
using System.Collections.Generic;
using LANLEDOR.List;
using UnityEngine;
using UnityEngine.UI;
using Revolve.Utility.MonoBehaviour;
using Revolve.DataContainer;

public class MatchRankingRewardListController : MonoBehaviour
{
    [SerializeField]
    private ListLight rewardItemList;

    private List<MasterBattlePointRewardModel> rewardList;
    private List<string> recieveList;
    private string rankMatchId = string.Empty;
    private int NowRrankPoint;

    private Action<MasterBattlePointRewardModel> itemEnter;
    public void SetReward(string RankMatchId, Action<MasterBattlePointRewardModel> callback)
    {
        itemEnter = callback;
        rankMatchId = RankMatchId;
        MasterRankMatchScheduleModel model = MasterRankMatchScheduleModel.GetModel(RankMatchId);
        recieveList = OutGameDataContainer.Instance.Multi.GetRankMatchReward(RankMatchId);
        NowRrankPoint = OutGameDataContainer.Instance.Multi.GetRankMatchGainPoint(RankMatchId);

        List<MasterBattlePointRewardModel> allList = MasterBattlePointRewardModel.GetAll(model.ModelData.RewardGroupId);
        // Unreceived rewards come first and received ones follow, each group keeping its
        // master-data order.
        rewardList = allList.FindAll(x => recieveList.Contains(x.ModelData.RewartId) == false);
        rewardList.AddRange(allList.FindAll(x => recieveList.Contains(x.ModelData.RewartId) == true));
        rewardItemList.ReDraw();
    }

    /// <summary>
    /// The callbacks are installed in Awake so that they exist before any SetReward call triggers a
    /// redraw.
    /// </summary>
    private void Awake()
    {
        rewardItemList.GetListItemName = (index) =>
        {
            if (null == rewardList) return null;
            // Returns null for indexes outside the list, and for every index before SetReward has
            // run.
            return 0 <= index && index < rewardList.Count ? "MatchRankingReward/MatchRankingRewardItem" : null;
        };

        rewardItemList.ListItemInitialize = (index, gameObject) =>
        {
        };

        rewardItemList.ListItemInjection = (index, gameObject) =>
        {
            if (null == rewardList) return;

            if (0 <= index && index < rewardList.Count)
            {
                MatchRankingRewardItemController item = gameObject.GetComponent<MatchRankingRewardItemController>();
                // A row can be received when its threshold is at or below the gained points.
                // Example: a threshold of 150 with 150 points can be received.
                item.SetReward(rewardList[index], rewardList[index].ModelData.Point <= NowRrankPoint, recieveList.Contains(rewardList[index].ModelData.RewartId), itemEnter);
            }
        };
    }
}
