/*
 * Animates a battle-rank bar from an old point total to a new one and shows static rank-up and
 * rank-change images for each rank crossed. SetExp stores the totals and draws the starting fill.
 * StartAnimation subscribes to the fill coroutine, which emits once per rank crossed. Each
 * emission shows the rank-up image at once and the from/to rank icons 500 ms later, and completion
 * calls EndAnimation, which snaps the bar to nowExp. TapEndAnimation ends early and first shows
 * the rank images if the coroutine had not yet crossed every rank.
 */
using Assets;
using Revolve.Models;
using Revolve.Utility;
using Revolve.Utility.MonoBehaviour;
using Revolve.Utility.Resource;
using Revolve.Utility.uGui;
using System;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
public class BattleResultRankController : MonoBehaviour
{
    [SerializeField]
    private SimpleSlider expBar;

    [SerializeField]
    private Text expValueText;

    /// <summary>
    /// Divisor for the fill step: the per-frame step is the rank span divided by this value, and at
    /// least 1.
    /// </summary>
    [SerializeField]
    private int animationSpeed = 180;

    [SerializeField]
    private GameObject rankUpImage;

    [SerializeField]
    private GameObject rankChangeImage;

    [SerializeField]
    private Image fromRankIcon;

    [SerializeField]
    private Image toRankIcon;

    private int prevExp;

    private int nowExp;

    private int nextExp;

    private bool isRankUp;

    private int workExp;

    /// <summary>
    /// Counts ranks crossed by the coroutine; TapEndAnimation compares it with the full rank
    /// difference.
    /// </summary>
    private int workRankUpCount;

    private float workValue;

    private MasterBattleRankModel animationNextRank;

    private MasterBattleRankModel animationNowRank;

    private MasterBattleRankModel animationPrevRank;

    private IDisposable animationStream;

    private CriAtomExPlayback seInst;

    private CriAtomExPlayback sePlayer;

    private bool isAnimation;

    public bool IsAnimation
    {
        get
        {
            return this.isAnimation;
        }
    }

    /// <summary>
    /// Stores the totals and draws the starting bar for prevExp. With rank NeedPoints 1000 and 1500
    /// and prevExp 1200, the text shows 300 and the fill is 0.4. At the top rank it shows MAX with
    /// a full bar.
    /// </summary>
    public void SetExp(bool isRankUp, int prevExp, int nowExp, int nextExp)
    {
        this.prevExp = prevExp;
        this.nowExp = nowExp;
        this.nextExp = nextExp;
        this.isRankUp = isRankUp;
        MasterBattleRankModel nowRankModel = MasterBattleRankModel.NeedPointToRankModel(prevExp, 0);
        this.expBar.MaxValue = 1f;
        if (MasterBattleRankModel.GetMaxRank(0) <= nowRankModel.ModelData.Rank)
        {
            this.expValueText.text = "MAX";
            this.expBar.Value = 1f;
            return;
        }
        MasterBattleRankModel nextRankModel = nowRankModel.GetNextRankModel(1, 0);
        float nowPoint = prevExp - nowRankModel.ModelData.NeedPoint;
        float nextNeedPoint = nextRankModel.ModelData.NeedPoint - nowRankModel.ModelData.NeedPoint;
        this.expValueText.text = (nextNeedPoint - nowPoint).ToString();
        // A zero or negative span is forced to 1 so the fill division cannot divide by zero.
        if (nextNeedPoint <= 0f)
        {
            nextNeedPoint = 1f;
        }
        this.expBar.Value = nowPoint / nextNeedPoint;
        Debug.Log(this.expBar.Value);
    }

    public void StartAnimation()
    {
        if (this.prevExp == this.nowExp)
        {
            this.EndAnimation();
            return;
        }
        this.seInst = SingletonMonoBehaviour<CRISoundPlayer>.Instance.PlaySe(CRISoundPlayer.SeTypeEnum.SE_31);
        this.isAnimation = true;
        // Do shows the rank-up image as each rank is crossed, Delay holds the icon swap for 500
        // ms, and the completion handler finalises the bar.
        this.animationStream = this.ExpUpAnimationAsObservable(this.prevExp, this.nowExp).Do(delegate(Unit _)
        {
            this.BattleRankUp();
        }).Delay(TimeSpan.FromMilliseconds(500.0)).Subscribe(delegate(Unit _)
        {
            this.BattleRankUpImage();
        }, delegate()
        {
            this.EndAnimation();
        });
    }

    /// <summary>
    /// Stops the sound and the stream, then draws the final bar from nowExp and nextExp. With rank
    /// NeedPoint 1500, nowExp 1700 and nextExp 2000, the bar shows 0.4 and the text 300. It clears
    /// isAnimation at once.
    /// </summary>
    public void EndAnimation()
    {
        if (this.seInst.status == CriAtomExPlayback.Status.Prep || this.seInst.status == CriAtomExPlayback.Status.Playing)
        {
            this.seInst.Stop();
        }
        if (this.animationStream != null)
        {
            this.animationStream.Dispose();
        }
        MasterBattleRankModel nowRankModel = MasterBattleRankModel.NeedPointToRankModel(this.nowExp, 0);
        if (MasterBattleRankModel.GetMaxRank(0) <= nowRankModel.ModelData.Rank)
        {
            this.expBar.Value = 1f;
            this.expValueText.text = "MAX";
        }
        else
        {
            float nowPoint = this.nowExp - nowRankModel.ModelData.NeedPoint;
            float nextNeedPoint = this.nextExp - nowRankModel.ModelData.NeedPoint;
            if (nextNeedPoint <= 0f)
            {
                nextNeedPoint = 1f;
            }
            this.expBar.Value = nowPoint / nextNeedPoint;
            this.expValueText.text = (this.nextExp - this.nowExp).ToString();
        }
        this.isAnimation = false;
    }

    public void TapEndAnimation()
    {
        // When a rank-up happened but the coroutine crossed fewer ranks than the full difference,
        // the rank models are reset to the first and last rank and the images shown for that pair.
        // For example, prev rank 3, now rank 5 and workRankUpCount 1 gives 1 < 2.
        if (this.isRankUp)
        {
            this.animationPrevRank = MasterBattleRankModel.NeedPointToRankModel(this.prevExp, 0);
            this.animationNowRank = MasterBattleRankModel.NeedPointToRankModel(this.nowExp, 0);
            int rankUpCount = this.animationNowRank.ModelData.Rank - this.animationPrevRank.ModelData.Rank;
            if (this.workRankUpCount < rankUpCount)
            {
                this.BattleRankUp();
                this.BattleRankUpImage();
            }
        }
        this.EndAnimation();
    }

    public void OnDestroy()
    {
        if (this.seInst.status == CriAtomExPlayback.Status.Prep || this.seInst.status == CriAtomExPlayback.Status.Playing)
        {
            this.seInst.Stop();
        }
        if (this.animationStream != null)
        {
            this.animationStream.Dispose();
        }
    }

    public IObservable<Unit> ExpUpAnimationAsObservable(int startExp, int endExp)
    {
        return Observable.FromCoroutine<Unit>((observer, cancellationToken) => this.ExpUpAnimationCoroutine(observer, cancellationToken, startExp, endExp));
    }

    /// <summary>
    /// Emits OnNext each time a rank is crossed and completes at the end. Reaching endExp,
    /// cancellation or the top rank completes it without a further emission.
    /// </summary>
    private IEnumerator ExpUpAnimationCoroutine(IObserver<Unit> observer, CancellationToken cancellationToken, int startExp, int endExp)
    {
        this.animationNowRank = MasterBattleRankModel.NeedPointToRankModel(startExp, 0);
        this.animationNextRank = this.animationNowRank.GetNextRankModel(1, 0);
        this.workExp = startExp;
        int speed = (this.animationNextRank.ModelData.NeedPoint - this.animationNowRank.ModelData.NeedPoint) / this.animationSpeed;
        if (speed <= 0)
        {
            speed = 1;
        }
        while (this.workExp < endExp)
        {
            while (this.workExp < this.animationNextRank.ModelData.NeedPoint)
            {
                if (endExp <= this.workExp || cancellationToken.IsCancellationRequested)
                {
                    observer.OnCompleted();
                    yield break;
                }
                // The last step is clamped to endExp; with workExp 1995, speed 10 and endExp 2000,
                // workExp becomes 2000.
                if (endExp <= this.workExp + speed)
                {
                    this.workExp = endExp;
                }
                else
                {
                    this.workExp += speed;
                }
                float nowPoint = this.workExp - this.animationNowRank.ModelData.NeedPoint;
                float nextNeedPoint = this.animationNextRank.ModelData.NeedPoint - this.animationNowRank.ModelData.NeedPoint;
                if (nextNeedPoint <= 0f)
                {
                    nextNeedPoint = 1f;
                }
                this.expBar.Value = nowPoint / nextNeedPoint;
                this.expValueText.text = (this.animationNextRank.ModelData.NeedPoint - this.workExp).ToString();
                yield return null;
            }
            if (MasterBattleRankModel.GetMaxRank(0) <= this.animationNowRank.ModelData.Rank)
            {
                observer.OnCompleted();
                yield break;
            }
            this.workRankUpCount++;
            this.animationPrevRank = this.animationNowRank;
            this.animationNowRank = this.animationNextRank;
            this.animationNextRank = this.animationNowRank.GetNextRankModel(1, 0);
            speed = (this.animationNextRank.ModelData.NeedPoint - this.animationNowRank.ModelData.NeedPoint) / this.animationSpeed;
            if (speed <= 0)
            {
                speed = 1;
            }
            // Emitted after the rank models advance, so subscribers find the new pair in
            // animationPrevRank and animationNowRank.
            observer.OnNext(Unit.Default);
        }
        observer.OnCompleted();
        yield break;
    }

    /// <summary>
    /// If the image is already shown, its Animator is replayed from the start state; otherwise the
    /// image is only activated. A sound plays either way.
    /// </summary>
    private void BattleRankUp()
    {
        if (this.rankUpImage.GetActive())
        {
            Animator rankUpAnimator = this.rankUpImage.GetComponent<Animator>();
            rankUpAnimator.Play("start");
        }
        else
        {
            this.rankUpImage.SetActive(true);
        }
        SingletonMonoBehaviour<CRISoundPlayer>.Instance.PlaySe(CRISoundPlayer.SeTypeEnum.SE_15);
    }

    /// <summary>
    /// Replays or activates the rank-change image the same way, then loads both icons
    /// asynchronously. The icons use the rank numbers held in animationPrevRank and
    /// animationNowRank at the moment of the call.
    /// </summary>
    private void BattleRankUpImage()
    {
        if (this.rankChangeImage.GetActive())
        {
            Animator rankChangeAnimator = this.rankChangeImage.GetComponent<Animator>();
            rankChangeAnimator.Play("start");
        }
        else
        {
            this.rankChangeImage.SetActive(true);
        }
        base.StartCoroutine(AssetBundleHelper.LoadRankImage(this.animationPrevRank.ModelData.Rank.ToString(), delegate(Sprite sprite)
        {
            this.fromRankIcon.sprite = sprite;
        }));
        base.StartCoroutine(AssetBundleHelper.LoadRankImage(this.animationNowRank.ModelData.Rank.ToString(), delegate(Sprite sprite)
        {
            this.toRankIcon.sprite = sprite;
        }));
    }
}
