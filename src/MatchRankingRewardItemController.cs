/*
 * Shows one cumulative-point reward row and forwards a press of its receive button to the callback
 * supplied by the list.
 */
using CRI.HypeRTC.Clover.Deprecated;
using Revolve;
using Revolve.Models;
using Revolve.Utility;
using Revolve.Utility.Resource;
using System;
using UnityEngine;
using UnityEngine.UI;

public class MatchRankingRewardItemController : MonoBehaviour
{
    [SerializeField]
    private Text TitleText;
    [SerializeField]
    private Text ItemText;
    [SerializeField]
    private Image RewardIcon;

    [SerializeField]
    private GameObject RecieveButton;

    private MasterBattlePointRewardModel masterModel;
    private Action<MasterBattlePointRewardModel> itemEnter;
    private bool isReceive;

    /// <summary>
    /// Starts fully transparent, so a row stays invisible until SetReward sets its alpha and starts
    /// the fade-in.
    /// </summary>
    public void OnEnable()
    {
        CanvasGroup group = base.gameObject.GetComponent<CanvasGroup>();
        group.alpha = 0.0f;
    }
    /// <summary>
    /// receive means the point threshold has been reached, and received means the reward was
    /// already claimed. received takes priority: the row is dimmed to half alpha and its button is
    /// hidden. Otherwise the row is opaque and is interactable, with its button shown, only when
    /// receive is true.
    /// </summary>
    public void SetReward(MasterBattlePointRewardModel model, bool receive, bool received, Action<MasterBattlePointRewardModel> callback)
    {
        masterModel = model;
        itemEnter = callback;
        isReceive = receive;

        TitleText.text = $"累計RP:{model.ModelData.Point}達成で獲得！";
        ItemText.text = $"{model.ModelData.RewardName}×{model.ModelData.ItemAmount}";
        // The icon sprite is assigned whenever loading completes, which can be after the row has
        // already appeared.
        StartCoroutine(AssetBundleHelper.LoadFlexible(model.ModelData.ItemId, (Sprite s) =>
        {
            RewardIcon.sprite = s;
        }));

        // フェード
        CanvasGroup group = base.gameObject.GetComponent<CanvasGroup>();
        if (received)
        {
            group.alpha = 0.5f;
            group.interactable = false;
            RecieveButton.SetActive(false);
        }
        else
        {
            group.alpha = 1.0f;
            group.interactable = receive;
            RecieveButton.SetActive(receive);
        }

        this.transform.GetComponentInChildren<DigitalFadeIn>().StartFadeIn();
    }
    public void OnButtonEnter()
    {
        itemEnter(masterModel);
    }
}
