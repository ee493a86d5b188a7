/*
 * Builds the drop-result list with one icon per rare and normal reward, then reveals the icons in
 * order. SetDropResult instantiates the icons, rare ones first, and adds them to the tile list.
 * StartOpen runs OpenAnimation, which puts every icon in its pre-open state, opens each rare icon
 * after its own OpenTime wait, waits once more, then opens all normal icons together. OnTap skips
 * while the reveal runs and otherwise calls the data controller's NextStep.
 */
using Assets;
using Revolve.Models;
using Revolve.Utility;
using Revolve.Utility.MonoBehaviour;
using LANLEDOR.TransitionSystem;
using System;
using System.Collections;
using System.Collections.Generic;
using LANLEDOR.List;
using UnityEngine;
using UnityEngine.UI;
public class DropResultController : MonoBehaviour
{
    [SerializeField]
    private TileList dropResultContent;

    [SerializeField]
    private ResultQuestInfo resultQuestInfo;

    [SerializeField]
    private Text rewardGoldText;

    /// <summary>
    /// Rare icons in creation order, opened one at a time with a wait before each.
    /// </summary>
    private List<EffectOpenIconController> rareDropReard = new List<EffectOpenIconController>();

    private List<EffectOpenIconController> normalDropReard = new List<EffectOpenIconController>();

    private ResultDataController dataController;

    /// <summary>
    /// Seconds before each reveal step. OnTap sets it to 0 so the remaining waits end on the next
    /// frame.
    /// </summary>
    public float OpenTime = 1f;

    private bool isAnimation;

    private bool isFirstAnimation;

    private Coroutine animationCoroutine;

    /// <summary>
    /// Rare icons are added to the list before normal ones, so they appear first. The flag passed
    /// to SetRewardModel is true for rare icons and false for normal ones.
    /// </summary>
    public void SetDropResult(List<RewardModel> dropRewards, List<RewardModel> rareDropRewards, QuestCommonData quest, int rewardGold)
    {
        this.resultQuestInfo.SetQuest(quest);
        this.rewardGoldText.text = rewardGold.ToString();
        GameObject iconPrefab = TransitionSystemLoader.load<GameObject>("Common/EffectOpenIcon");
        foreach (RewardModel rareReward in rareDropRewards)
        {
            GameObject rareIconObject = UnityEngine.Object.Instantiate<GameObject>(iconPrefab);
            EffectOpenIconController rareIcon = rareIconObject.GetComponent<EffectOpenIconController>();
            rareIcon.SetRewardModel(rareReward, true);
            rareIcon.transform.localScale = new Vector2(0.8f, 0.8f);
            this.rareDropReard.Add(rareIcon);
            this.dropResultContent.AddItem(rareIconObject);
        }
        foreach (RewardModel normalReward in dropRewards)
        {
            GameObject normalIconObject = UnityEngine.Object.Instantiate<GameObject>(iconPrefab);
            EffectOpenIconController normalIcon = normalIconObject.GetComponent<EffectOpenIconController>();
            normalIcon.SetRewardModel(normalReward, false);
            normalIcon.transform.localScale = new Vector2(0.8f, 0.8f);
            this.normalDropReard.Add(normalIcon);
            this.dropResultContent.AddItem(normalIconObject);
        }
        // Resized once, after every icon has been added.
        this.dropResultContent.ResizeScrollArea();
    }

    public void SetDataController(ResultDataController controller)
    {
        this.dataController = controller;
    }

    public void StartOpen()
    {
        this.isAnimation = true;
        this.isFirstAnimation = true;
        this.animationCoroutine = base.StartCoroutine(this.OpenAnimation());
    }

    /// <summary>
    /// With OpenTime 1 and two rare drops, the first rare icon opens at about 1 s, the second at 2
    /// s, and all normal icons at 3 s.
    /// </summary>
    private IEnumerator OpenAnimation()
    {
        using (List<EffectOpenIconController>.Enumerator rareOpenIt = this.rareDropReard.GetEnumerator())
        {
            while (rareOpenIt.MoveNext())
            {
                EffectOpenIconController rareIcon = rareOpenIt.Current;
                rareIcon.StartResultFirstAnimation();
            }
        }
        using (List<EffectOpenIconController>.Enumerator normalOpenIt = this.normalDropReard.GetEnumerator())
        {
            while (normalOpenIt.MoveNext())
            {
                EffectOpenIconController normalIcon = normalOpenIt.Current;
                normalIcon.StartResultFirstAnimation();
            }
        }
        float t = 0f;
        using (List<EffectOpenIconController>.Enumerator rareOpenIt = this.rareDropReard.GetEnumerator())
        {
            while (rareOpenIt.MoveNext())
            {
                EffectOpenIconController rareIcon = rareOpenIt.Current;
                t = 0f;
                while (t < this.OpenTime)
                {
                    t += Time.deltaTime;
                    yield return null;
                }
                // Each open animation runs as its own coroutine, so this loop does not wait for it
                // to finish.
                base.StartCoroutine(rareIcon.StartResultOpenAnimation(delegate
                {
                    SingletonMonoBehaviour<CRISoundPlayer>.Instance.PlaySe(CRISoundPlayer.SeTypeEnum.SE_35);
                }, delegate
                {
                }));
            }
        }
        this.isFirstAnimation = false;
        t = 0f;
        while (t < this.OpenTime)
        {
            t += Time.deltaTime;
            yield return null;
        }
        int max = this.normalDropReard.Count;
        for (int step = 0; step < max; step++)
        {
            EffectOpenIconController normalIcon = this.normalDropReard[step];
            // Only the first normal icon plays a sound, so opening many icons at once gives a
            // single sound.
            if (step == 0)
            {
                base.StartCoroutine(normalIcon.StartResultOpenAnimation(delegate
                {
                    SingletonMonoBehaviour<CRISoundPlayer>.Instance.PlaySe(CRISoundPlayer.SeTypeEnum.SE_34);
                }, delegate
                {
                }));
            }
            else
            {
                base.StartCoroutine(normalIcon.StartResultOpenAnimation(delegate
                {
                }, delegate
                {
                }));
            }
        }
        this.isAnimation = false;
    }
    /// <summary>
    /// During the reveal, a tap skips every icon and zeroes OpenTime. isAnimation is not cleared
    /// here, so further taps keep skipping until OpenAnimation finishes on a later frame.
    /// </summary>
    public void OnTap()
    {
        if (this.isAnimation)
        {
            this.OpenTime = 0f;
            using (List<EffectOpenIconController>.Enumerator rareOpenIt = this.rareDropReard.GetEnumerator())
            {
                while (rareOpenIt.MoveNext())
                {
                    EffectOpenIconController rareIcon = rareOpenIt.Current;
                    rareIcon.Skip();
                }
            }
            using (List<EffectOpenIconController>.Enumerator normalOpenIt = this.normalDropReard.GetEnumerator())
            {
                while (normalOpenIt.MoveNext())
                {
                    EffectOpenIconController normalIcon = normalOpenIt.Current;
                    normalIcon.Skip();
                }
            }
        }
        else
        {
            this.dataController.NextStep();
        }
    }
}
