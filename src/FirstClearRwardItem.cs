/*
 * Extends the clear reward display with the reward's name and a grey-out frame, which
 * SetClearReward hides and GetArleady shows for a reward already obtained.
 */
using Revolve.Models;
using UnityEngine;
using UnityEngine.UI;
public class FirstClearRwardItem : ClearRewardItem
{
    [SerializeField]
    private Text rewardName;

    [SerializeField]
    private GameObject grayOutFrame;

    /// <summary>
    /// Reads the reward's name, so the reward passed here has to be non-null.
    /// </summary>
    public override void SetClearReward(RewardModel reward)
    {
        base.SetClearReward(reward);
        this.rewardName.text = reward.GetRewardName();
        this.grayOutFrame.SetActive(false);
    }

    public void GetArleady()
    {
        this.grayOutFrame.SetActive(true);
    }
}
