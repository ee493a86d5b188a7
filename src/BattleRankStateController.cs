/*
 * Shows a battle-rank experience bar, animates it from an old point total to a new one, and plays
 * a rank-up particle effect when the rank changed. SetExp stores the totals and draws the starting
 * fill. StartAnimation subscribes to a per-frame coroutine that fills the bar rank by rank and
 * calls EndBarAnimation when it finishes. EndBarAnimation snaps the bar to its final state and, if
 * a rank-up was flagged, starts the effect coroutine; isAnimation is cleared only once that effect
 * ends. While the effect runs, a further EndBarAnimation call sends the KillAll trigger, and only
 * after the effect has signalled that tapping is allowed.
 */
using Assets;
using Revolve.Models;
using Revolve.UI.Converter;
using Revolve.Utility;
using Revolve.Utility.MonoBehaviour;
using Revolve.Utility.Resource;
using Revolve.Utility.uGui;
using SPFX;
using System;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
public class BattleRankStateController : MonoBehaviour
{
    /// <summary>
    /// Trigger numbers passed to the effect's KickTrigger. Values start at 1, so GradeUp is 2, God
    /// is 3 and KillAll is 4.
    /// </summary>
    public enum RankUpPattern
    {
        Normal = 1,
        GradeUp,
        God,
        KillAll
    }

    /// <summary>
    /// Name of the texture slot in the rank-up effect that is replaced by the loaded rank icon.
    /// </summary>
    public const string SwapTextureName = "rankicon";

    [SerializeField]
    private SimpleSlider expBar;

    [SerializeField]
    private Text expValueText;

    /// <summary>
    /// Divisor for the per-frame step. A rank span of 1800 points moves 1800 / 180 = 10 points each
    /// frame, so crossing one rank takes about 180 frames.
    /// </summary>
    [SerializeField]
    private int animationSpeed = 180;

    [SerializeField]
    private GameObject rankUpEffectPrefab;

    private int prevExp;

    private int nowExp;

    private int nextExp;

    private bool isRankUp;

    /// <summary>
    /// Point total the running animation currently shows; the coroutine advances it each frame.
    /// </summary>
    private int workExp;

    private int workRankUpCount;

    private float workValue;

    /// <summary>
    /// Rank models that bracket workExp during the animation. animationNowRank's NeedPoint is the
    /// bar's zero and animationNextRank's NeedPoint is its full mark.
    /// </summary>
    private MasterBattleRankModel animationNextRank;

    private MasterBattleRankModel animationNowRank;

    private MasterBattleRankModel animationPrevRank;

    private IDisposable animationStream;

    private CriAtomExPlayback seInst;

    private CriAtomExPlayback sePlayer;

    /// <summary>
    /// Set by the effect's tapOK clip event. EndBarAnimation sends KillAll only once this is true
    /// and then clears it, so the trigger goes out once.
    /// </summary>
    private bool isRankUpTapAble;

    /// <summary>
    /// True from the start of the rank-up effect coroutine until the effect reports it has ended.
    /// While set, EndBarAnimation does nothing but send the KillAll trigger.
    /// </summary>
    private bool isPlayRankUpAnimation;

    private SPFXInstance rankUpEffect;

    private bool isAnimation;

    public bool IsAnimation
    {
        get
        {
            return this.isAnimation;
        }
    }

    /// <summary>
    /// Stores the totals for StartAnimation and EndBarAnimation, then draws the bar for prevExp as
    /// the share of the current rank's span already earned. With rank NeedPoints 1000 and 1500 and
    /// prevExp 1200, nowPoint is 200 and the span is 500, so the text shows 300 and the bar 0.4. At
    /// or above the top rank the bar is full and the text reads MAX.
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
        // With no change in points the bar goes straight to its end state, with no sound or
        // coroutine.
        if (this.prevExp == this.nowExp)
        {
            this.EndBarAnimation();
            return;
        }
        this.seInst = SingletonMonoBehaviour<CRISoundPlayer>.Instance.PlaySe(CRISoundPlayer.SeTypeEnum.SE_31);
        this.isAnimation = true;
        // The stream emits once when the coroutine finishes or is cancelled, and EndBarAnimation
        // then finalises the bar. The subscription is kept so EndBarAnimation and OnDestroy can
        // stop it.
        this.animationStream = this.ExpUpAnimationAsObservable(this.prevExp, this.nowExp).Subscribe(delegate(Unit _)
        {
            this.EndBarAnimation();
        });
    }

    /// <summary>
    /// Runs both when the fill finishes and on a tap. It stops the loop sound and the fill stream,
    /// then draws the final state from nowExp and nextExp. With rank NeedPoint 1500, nowExp 1700
    /// and nextExp 2000, the bar shows 200 / 500 = 0.4 and the text shows 300.
    /// </summary>
    public void EndBarAnimation()
    {
        if (isPlayRankUpAnimation)
        {
            if (this.rankUpEffect != null && this.isRankUpTapAble)
            {
                this.rankUpEffect.KickTrigger((int)RankUpPattern.KillAll);
                this.isRankUpTapAble = false;
            }
        }
        else
        {
            // The sound is stopped only while it is preparing or playing.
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
            // isAnimation stays true until the rank-up effect finishes, so callers polling
            // IsAnimation wait for it as well.
            if (this.isRankUp)
            {
                MasterBattleRankModel prevRankModel = MasterBattleRankModel.NeedPointToRankModel(this.prevExp, 0);
                this.BattleRankUp(prevRankModel, nowRankModel).Subscribe(delegate(Unit _)
                {
                    this.isAnimation = false;
                });
            }
            else
            {
                this.isAnimation = false;
            }
        }
    }

    /// <summary>
    /// Tap entry point. The same call skips the bar fill and, during the rank-up effect, sends the
    /// closing trigger.
    /// </summary>
    public void TapEndAnimation()
    {
        this.EndBarAnimation();
    }

    /// <summary>
    /// Stops the sound and the fill stream if the object is destroyed mid-animation, which also
    /// cancels the coroutine.
    /// </summary>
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

    /// <summary>
    /// Wraps the fill coroutine as an observable. The coroutine starts on subscription, and
    /// disposing the subscription sets the cancellation token it checks each frame.
    /// </summary>
    public IObservable<Unit> ExpUpAnimationAsObservable(int startExp, int endExp)
    {
        return Observable.FromCoroutine<Unit>((observer, cancellationToken) => this.ExpUpAnimationCoroutine(observer, cancellationToken, startExp, endExp));
    }

    /// <summary>
    /// Advances workExp by a fixed step per frame until it reaches endExp. Each outer pass handles
    /// one rank, and the inner loop fills the bar toward animationNextRank's NeedPoint. The step is
    /// recomputed for each rank from that rank's span. The coroutine emits one value and completes
    /// whether it ends by reaching endExp, by cancellation, or at the top rank.
    /// </summary>
    private IEnumerator ExpUpAnimationCoroutine(IObserver<Unit> observer, CancellationToken cancellationToken, int startExp, int endExp)
    {
        this.animationNowRank = MasterBattleRankModel.NeedPointToRankModel(startExp, 0);
        // At the top rank there is no next model, so the current model stands in and the span
        // becomes zero.
        this.animationNextRank = this.animationNowRank.GetNextRankModel(1, 0) ?? this.animationNowRank;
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
                    observer.OnNext(Unit.Default);
                    observer.OnCompleted();
                    yield break;
                }
                // The last step is clamped so workExp lands exactly on endExp. With workExp 1995,
                // speed 10 and endExp 2000, workExp becomes 2000 rather than 2005.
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
                // The text shows points left to the next rank; for example, 2000 - 1995 = 5.
                this.expValueText.text = (this.animationNextRank.ModelData.NeedPoint - this.workExp).ToString();
                // Waits one frame per step so the fill is visible.
                yield return null;
            }
            // The top rank has no next rank, so finish here.
            if (MasterBattleRankModel.GetMaxRank(0) <= this.animationNowRank.ModelData.Rank)
            {
                observer.OnNext(Unit.Default);
                observer.OnCompleted();
                yield break;
            }
            // workRankUpCount counts the ranks crossed, and animationPrevRank keeps the rank just
            // left.
            this.workRankUpCount++;
            this.animationPrevRank = this.animationNowRank;
            this.animationNowRank = this.animationNextRank;
            this.animationNextRank = this.animationNowRank.GetNextRankModel(1, 0) ?? this.animationNowRank;
            speed = (this.animationNextRank.ModelData.NeedPoint - this.animationNowRank.ModelData.NeedPoint) / this.animationSpeed;
            if (speed <= 0)
            {
                speed = 1;
            }
        }
        observer.OnNext(Unit.Default);
        observer.OnCompleted();
        yield break;
    }

    /// <summary>
    /// Wraps the rank-up effect coroutine. It emits once after the effect has ended, or straight
    /// away if no effect instance exists after loading.
    /// </summary>
    private IObservable<Unit> BattleRankUp(MasterBattleRankModel prevRank, MasterBattleRankModel nowRank)
    {
        return Observable.FromCoroutine<Unit>((observer) => this.BattleRankUpCoroutine(observer, prevRank, nowRank));
    }

    /// <summary>
    /// Loads the new rank's icon, builds the effect from the prefab with that icon swapped in, and
    /// listens to the effect's clip events. It then picks the trigger: God when the new rank equals
    /// the maximum, GradeUp when the rank group changed, otherwise Normal. Finally it waits for the
    /// effect to report PlayEnded.
    /// </summary>
    private IEnumerator BattleRankUpCoroutine(IObserver<Unit> observer, MasterBattleRankModel prevRank, MasterBattleRankModel nowRank)
    {
        isPlayRankUpAnimation = true;
        yield return AssetBundleHelper.LoadRankImage(nowRank.ModelData.Rank.ToString(), delegate(Sprite sprite)
        {
            GameObject effectObject = UnityEngine.Object.Instantiate<GameObject>(this.rankUpEffectPrefab);
            this.rankUpEffect = effectObject.GetComponent<SPFXInstance>();
            this.rankUpEffect.SwapTexture(SwapTextureName, sprite.texture);
            // Clip events: SEstart plays a sound and tapOK enables the KillAll tap.
            // TakeUntilDisable ends this subscription when the component is disabled.
            SparkEvent.SparkEventAsObservable(this).TakeUntilDisable(this).Subscribe(delegate (CLIPEVENTDATA x)
            {
                if (!string.IsNullOrEmpty(x.StrParam1))
                {
                    if (x.StrParam1 == "SEstart")
                    {
                        SingletonMonoBehaviour<CRISoundPlayer>.Instance.PlaySe(CRISoundPlayer.SeTypeEnum.SE_15);
                    }
                    if (x.StrParam1 == "tapOK")
                    {
                        this.isRankUpTapAble = true;
                    }
                }
            });
            this.rankUpEffect.Load();
            this.rankUpEffect.Play();
            if (nowRank.ModelData.Rank == MasterBattleRankModel.GetMaxRank(0))
            {
                this.rankUpEffect.KickTrigger((int)RankUpPattern.God);
            }
            else if (nowRank.ModelData.RankGroup != prevRank.ModelData.RankGroup)
            {
                this.rankUpEffect.KickTrigger((int)RankUpPattern.GradeUp);
            }
            else
            {
                this.rankUpEffect.KickTrigger((int)RankUpPattern.Normal);
            }
        });
        // The wait is skipped when no effect instance exists, so the coroutine never waits on
        // null.
        if (this.rankUpEffect != null)
        {
            yield return new WaitUntil(() => this.rankUpEffect.PlayEnded);
        }
        // Clearing this flag lets EndBarAnimation run its normal path again.
        isPlayRankUpAnimation = false;
        observer.OnNext(Unit.Default);
        observer.OnCompleted();
    }
}
