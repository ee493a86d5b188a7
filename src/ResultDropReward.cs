/*
 * Shows one dropped reward: SetReward keeps the model and sets up the item, and OpenReward plays
 * its reveal.
 */
using Revolve.Models;
using Revolve.Utility.uGui;
using System;
using UnityEngine;

public class ResultDropReward : MonoBehaviour
{
    [SerializeField] private RewardItem dropReward;

    RewardModel rewardModel;
    public RewardModel RewardModel { get { return rewardModel; } }

    public void SetReward(RewardModel reward,bool isGoldBox =false)
    {
        rewardModel = reward;
        dropReward.InitializeDropReward(reward.ModelData.Id, isGoldBox);

        // Counts of 1 or less, and any gold reward, hide the number; a non-gold reward with Num 3
        // shows 3.
        if(rewardModel.ModelData.Num <= 1 || reward.ModelData.Type == "gold")
        {
            dropReward.InVisibleNum();
        }else
        {
            dropReward.SetRewardNum(rewardModel.ModelData.Num); 
        }
    }

    public void OpenReward()
    {
        dropReward.OpenDropReward();
    }
}
