/*
 * Shows one clear reward through the icon controller found inside its prefab loader and hides the
 * icon when there is no reward. SetClearReward has to run before OpenReward or SkipReward, because
 * they use the controller it finds.
 */
using Assets;
using Assets.Revolve.Scripts.Utility.Prefab;
using Revolve.Models;
using Revolve.Utility;
using Revolve.Utility.MonoBehaviour;
using UnityEngine;
using UnityEngine.UI;
public class ClearRewardItem : MonoBehaviour
{
    [SerializeField]
    private PrefabLoader rewardObject;

    private EffectOpenIconController iconController;

    private RewardModel rewardModel;

    /// <summary>
    /// A null reward hides the icon; otherwise the icon is set up and put into its pre-open state.
    /// </summary>
    public virtual void SetClearReward(RewardModel reward)
    {
        this.rewardModel = reward;
        if (reward == null)
        {
            this.iconController = this.rewardObject.GetComponentInChildren<EffectOpenIconController>();
            this.iconController.gameObject.SetActive(false);
        }
        else
        {
            this.iconController = this.rewardObject.GetComponentInChildren<EffectOpenIconController>();
            this.iconController.SetRewardModel(reward, true);
            this.iconController.StartResultFirstAnimation();
        }
    }

    /// <summary>
    /// Runs the icon's open animation as a coroutine on this component; its first callback plays
    /// the reveal sound.
    /// </summary>
    public void OpenReward()
    {
        base.StartCoroutine(this.iconController.StartResultOpenAnimation(delegate
        {
            SingletonMonoBehaviour<CRISoundPlayer>.Instance.PlaySe(CRISoundPlayer.SeTypeEnum.SE_35);
        }, delegate
        {
        }));
    }

    public void SkipReward()
    {
        this.iconController.Skip();
    }
}
