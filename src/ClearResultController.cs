/*
 * Fills the clear-result panel with the clear, speed-clear, no-continue and first-clear rewards,
 * plus experience, medal and quest info, then reveals the three clear rewards one after another.
 * SetClearResult starts OpenAnimation, which waits OpenTime seconds before each reveal. OnTap
 * skips the reveal while it runs and otherwise hands over to the data controller's NextStep.
 */
using Revolve.DataContainer;
using Revolve.Models;
using Revolve.Utility;
using Revolve.Utility.MonoBehaviour;
using Revolve.Utility.Resource;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class ClearResultController : MonoBehaviour
{
    private ResultDataController dataController;

    [SerializeField]
    private ClearRewardItem clearRewardUi;

    [SerializeField]
    private ClearRewardItem speedClearRewardUi;

    [SerializeField]
    private ClearRewardItem noContinueClearRewardUi;

    [SerializeField]
    private FirstClearRwardItem firstClearRwardUi;

    [SerializeField]
    private ResultQuestInfo questInfo;

    [SerializeField]
    private Text clearExpText;

    [SerializeField]
    private Image clearMedalImage;

    [SerializeField]
    private Text clearMedalText;

    /// <summary>
    /// True from SetClearResult until the reveal finishes or is skipped; it decides whether a tap
    /// skips or advances.
    /// </summary>
    private bool isAnimation;

    private Coroutine animationCoroutine;

    /// <summary>
    /// Seconds waited before each reward opens. OnTap sets it to 0 so any remaining waits end on
    /// the next frame.
    /// </summary>
    public float OpenTime = 1f;

    public void SetClearResult(RewardModel clearReward, RewardModel speedClearReward, RewardModel noContinueReward, RewardModel firstClearRward, int clearExp, int clearMedal, QuestCommonData quest)
    {
        this.clearRewardUi.SetClearReward(clearReward);
        this.speedClearRewardUi.SetClearReward(speedClearReward);
        this.noContinueClearRewardUi.SetClearReward(noContinueReward);
        // With no first-clear reward this time, the quest's own first-clear reward is shown greyed
        // out as already obtained.
        if (firstClearRward != null)
        {
            this.firstClearRwardUi.SetClearReward(firstClearRward);
        }
        else
        {
            this.firstClearRwardUi.SetClearReward(quest.FirstClearReward);
            this.firstClearRwardUi.GetArleady();
        }
        this.clearExpText.text = clearExp.ToString();
        string partnerId = SingletonMonoBehaviour<OutGameDataContainer>.Instance.UserModel.ModelData.PartnerId;
        base.StartCoroutine(AssetBundleHelper.Partner.LoadMedal(partnerId, delegate(Sprite sprite)
        {
            this.clearMedalImage.sprite = sprite;
        }));
        this.clearMedalText.text = clearMedal.ToString();
        this.questInfo.SetQuest(quest);
        this.firstClearRwardUi.OpenReward();
        this.isAnimation = true;
        this.animationCoroutine = base.StartCoroutine(this.OpenAnimation());
    }

    public void SetDataController(ResultDataController controller)
    {
        this.dataController = controller;
    }

    /// <summary>
    /// Three waits of OpenTime each; with the default of 1, the rewards open at about 1, 2 and 3
    /// seconds.
    /// </summary>
    private IEnumerator OpenAnimation()
    {
        float t = 0f;
        while (t < this.OpenTime)
        {
            t += Time.deltaTime;
            yield return null;
        }
        this.clearRewardUi.OpenReward();

        t = 0f;
        while (t < this.OpenTime)
        {
            t += Time.deltaTime;
            yield return null;
        }
        this.speedClearRewardUi.OpenReward();

        t = 0f;
        while (t < this.OpenTime)
        {
            t += Time.deltaTime;
            yield return null;
        }
        this.noContinueClearRewardUi.OpenReward();

        this.isAnimation = false;
    }


    /// <summary>
    /// A tap during the reveal only skips, and the next tap advances. The coroutine keeps running
    /// with zero waits, so OpenReward is still called on the skipped items.
    /// </summary>
    public void OnTap()
    {
        if (this.isAnimation)
        {
            this.OpenTime = 0f;
            this.clearRewardUi.SkipReward();
            this.speedClearRewardUi.SkipReward();
            this.noContinueClearRewardUi.SkipReward();
            isAnimation = false;
        }
        else
        {
            this.dataController.NextStep();
        }
    }
}
