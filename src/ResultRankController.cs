/*
 * Animates the experience bar and the label showing points to the next rank. SetExp draws the
 * starting state from the experience before the gain and stores the end and next-rank totals.
 * StartAnimation then runs a coroutine, wrapped as an observable, that raises the experience frame
 * by frame and signals each rank crossed, so RankUp can show the rank-up image and play its sound.
 * Completion, or a tap through TapEndAnimation, ends in EndAnimation, which stops the sound,
 * disposes the stream and draws the final state from the stored end values.
 */
using Assets;
using Revolve.Models;
using Revolve.Utility;
using Revolve.Utility.MonoBehaviour;
using Revolve.Utility.uGui;
using System;
using System.Collections;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class ResultRankController : MonoBehaviour
{
    // 1ランク分の経験値を何フレームで増やすか
    [SerializeField]
    private int animationSpeed = 180;
    [SerializeField] private SimpleSlider expBar;
    [SerializeField] private Text expValueText;
    [SerializeField] private GameObject rankUpImage;

    int prevExp;
    int nowExp;
    int nextExp;

    /// <summary>
    /// workExp and workRankUpCount track the running animation's experience and the rank-ups it has
    /// signalled.
    /// </summary>
    int workExp;
    int workRankUpCount;
    float workValue;

    UserRankModel animationNextRank;
    UserRankModel animationNowRank;

    IDisposable animationStream;

    CriAtomExPlayback seInst;
    CriAtomExPlayback sePlayer;
    bool isRankUp;

    bool isAnimation;
    public bool IsAnimation { get { return isAnimation; } }

    /// <summary>
    /// The bar is drawn from prevExp; nowExp and nextExp are only stored here, for EndAnimation and
    /// the coroutine.
    /// </summary>
    public void SetExp(bool isRankUp,int prevExp, int nowExp, int nextExp)
    {
        this.prevExp = prevExp;
        this.nowExp = nowExp;
        this.nextExp = nextExp;
        this.isRankUp = isRankUp;

        UserRankModel nowUserRank = UserRankModel.ExpToRankModel(prevExp);


        expBar.MaxValue = 1;

        //ランクマックスだったら
        if(UserRankModel.GetMaxRank() <= nowUserRank.ModelData.Rank)
        {
            expValueText.text ="MAX";
            expBar.Value = 1;
        }else
        {
            UserRankModel nextUserRank = nowUserRank.GetNextRankModel();

            //現在いるランクで貯まっている経験値
            float nowPoint = prevExp - nowUserRank.ModelData.TotalExp;
            //次のランクに必要な経験値
            float nextNeedPoint = nextUserRank.ModelData.TotalExp - nowUserRank.ModelData.TotalExp;
            // The label shows points still needed: with rank totals 100 and 300 and prevExp 150 it
            // reads 150, and the bar sits at 50 / 200 = 0.25.
            expValueText.text = (nextNeedPoint - nowPoint).ToString();

            //0除算できないようにしとく
            if(nextNeedPoint <= 0)
            {
                nextNeedPoint = 1;
            }
            expBar.Value = nowPoint / nextNeedPoint;
            Debug.Log(expBar.Value);
        }
    }

    public void StartAnimation()
    {
        // No gain means no sound and no stream; the final state is drawn at once.
        if (prevExp == nowExp)
        {
            EndAnimation();
            return;
        }
        //演出用 経験値アニメーション時のSEを再生
        seInst = SingletonMonoBehaviour<CRISoundPlayer>.Instance.PlaySe(CRISoundPlayer.SeTypeEnum.SE_31);
        isAnimation = true;

        // Each OnNext is one rank crossed; on completion, EndAnimation draws the final state.
        animationStream = ExpUpAnimationAsObservable(prevExp, nowExp).Subscribe(_ =>
         {
             RankUp();
           
         }, () => { this.EndAnimation(); });

    }

    private void RankUp()
    {
        // An image already showing from an earlier rank-up replays its start state; the first
        // rank-up just activates it.
        if (rankUpImage.GetActive())
        {
            Animator rankUpAnimator = rankUpImage.GetComponent<Animator>();
            rankUpAnimator.Play("start");
        }else
        {
            rankUpImage.SetActive(true);
        }

        SingletonMonoBehaviour<CRISoundPlayer>.Instance.PlaySe(CRISoundPlayer.SeTypeEnum.SE_15);
    }

    /// <summary>
    /// 結果ランクのアニメーションを終了する
    /// すべてのリクエストはうけつけなくなる
    /// </summary>
    public void EndAnimation()
    {
        //演出用 経験値アニメーション終了時にSEを停止
        if (seInst.status == CriAtomExPlayback.Status.Playing || seInst.status == CriAtomExPlayback.Status.Prep)
        {
            seInst.Stop();
        }

        // Disposing the subscription cancels the coroutine through its token, so a tap can end the
        // animation part way through.
        if (animationStream != null)
        {
            animationStream.Dispose();
        }

        UserRankModel nowUserRank = UserRankModel.ExpToRankModel(nowExp);

        if (UserRankModel.GetMaxRank() <= nowUserRank.ModelData.Rank)
        {
            expBar.Value = 1;
            expValueText.text = "MAX";
        }
        else
        {
            //現在いるランクで貯まっている経験値
            float nowPoint = nowExp - nowUserRank.ModelData.TotalExp;
            //次のランクに必要な経験値
            float nextNeedPoint = this.nextExp - nowUserRank.ModelData.TotalExp;

            // The divisor uses the caller's nextExp rather than a lookup from nowExp; the clamp to
            // 1 keeps the division defined when the two totals match.
            if(nextNeedPoint <= 0)
            {
                nextNeedPoint = 1;
            }

            expBar.Value = nowPoint / nextNeedPoint;
            // For example, nowExp 400 and nextExp 600 show 200.
            expValueText.text = (nextExp - nowExp)+"";
        }

        // Clearing the flag makes StatusResultController's next tap advance the screen instead of
        // skipping again.
        isAnimation = false;
    }

    /// <summary>
    /// ランクアップアニメーションが再生中にタップした場合
    /// </summary>
    public void TapEndAnimation()
    {

        //ランクアップがあったかを調べる
        if (isRankUp)
        {
            //経験値アニメーション開始時にランクを取得しておく
            UserRankModel prevUserRankModel = UserRankModel.ExpToRankModel(prevExp);
            //今のランクを取得しておく
            animationNowRank = UserRankModel.ExpToRankModel(nowExp);
            //ランクアップ差を調べる
            int rankUp = animationNowRank.ModelData.Rank - prevUserRankModel.ModelData.Rank;

            //差が1以上（=ランクアップしているのか）
            if (workRankUpCount < rankUp)
            {
                //演出的にランクアップマークを出しておく
                RankUp();
            }

        }
       
        // If the skipped animation had not yet signalled every rank gained, one rank-up mark is
        // shown before jumping to the end, so a skipped rank-up still shows its mark.
        this.EndAnimation();
    }
   

    /// <summary>
    /// The experience sound is stopped here too, in case the object is destroyed while it plays.
    /// </summary>
    void OnDestroy()
    {
        //演出用 経験値アニメーション終了時にSEを停止
        if (seInst.status == CriAtomExPlayback.Status.Playing || seInst.status == CriAtomExPlayback.Status.Prep)
        {
            seInst.Stop();
        }
    }

    public IObservable<Unit> ExpUpAnimationAsObservable(int startExp, int endExp)
    {
        // FromCoroutine hands the coroutine an observer and a cancellation token; disposing the
        // subscription sets the token.
        return Observable.FromCoroutine<Unit>((observer, cancellationToken) => ExpUpAnimationCoroutine(observer, cancellationToken, startExp, endExp));
    }

    private IEnumerator ExpUpAnimationCoroutine(IObserver<Unit> observer, CancellationToken cancellationToken
                                                    ,int startExp,int endExp)
    {
        //アニメーションの元ランク
        animationNowRank = UserRankModel.ExpToRankModel(startExp);
        //次のランク
        animationNextRank = animationNowRank.GetNextRankModel() ?? animationNowRank;

        // Example: ranks at 100 and 1000 with animationSpeed 180 give a speed of 900 / 180 = 5
        // points per frame; a span under 180 divides to 0 and is raised to 1.
        workExp = startExp;

        //現ランクから次のランクの経験値の差をさっさと終わらせるための変数を用意
        int speed = (animationNextRank.ModelData.TotalExp - animationNowRank.ModelData.TotalExp) / animationSpeed;

        //0以下になったら1に更新
        if (speed <= 0)
        {
            speed = 1;
        }
        //獲得後の経験値まで回す
        while (workExp < endExp)
        {
            //次のランクまでの経験値になるまで回す
            while (workExp < animationNextRank.ModelData.TotalExp)
            {
                //獲得後の経験値に来たら終わる
                if (endExp <= workExp || cancellationToken.IsCancellationRequested)
                {
                    // Cancellation is checked only here, once per frame inside the inner loop.
                    observer.OnCompleted();
                    yield break;
                }

                //現在の経験値から今ランクでの増分を足して
                //獲得後の経験値を超ている損じゃないか
                if (endExp <= workExp + speed)
                {
                    //獲得後の経験値に更新する
                    workExp = endExp;
                }
                else
                {
                    //経験値を増やす
                    workExp += speed;
                }

                //ゲージの%を出すのに必要な経験値を出す
                float nowPoint = workExp - animationNowRank.ModelData.TotalExp;
                float nextNeedPoint = animationNextRank.ModelData.TotalExp - animationNowRank.ModelData.TotalExp;
                if(nextNeedPoint <= 0)
                {
                    nextNeedPoint = 1;
                }
                expBar.Value = nowPoint / nextNeedPoint;
                //達した経験値-今回経験値で次ランクに必要分をだす
                expValueText.text = (animationNextRank.ModelData.TotalExp - workExp)+"";
                // Yielding after each step gives one bar update per frame.
                yield return null;
            }
            //最大ランクに達したか?
            if (UserRankModel.GetMaxRank() <= animationNowRank.ModelData.Rank)
            {
                // At max rank the animation stops even if endExp has not been reached.
                observer.OnCompleted();
                yield break;
            }
            //ランクアップカウントを増やす
            workRankUpCount++;
            //次のランクを現在のランクにする
            animationNowRank = animationNextRank;
            //今のランクの次のランクを取得する
            animationNextRank = animationNowRank.GetNextRankModel() ?? animationNowRank;

            //次に増える経験値を計算する
            speed = (animationNextRank.ModelData.TotalExp - animationNowRank.ModelData.TotalExp) / animationSpeed;

            //0だったら1をいれとく
            if(speed <= 0)
            {
                speed = 1;
            }
            //1ランクアップ出来たから通知する
            observer.OnNext(Unit.Default);
        }

        // Reached when a rank boundary lands exactly on endExp, after that rank's OnNext; for
        // example, startExp 150 with ranks at 300 and 600 and endExp 400 climbs 150 frames to 300,
        // signals once, then completes inside the inner loop at 400.
        observer.OnCompleted();

    }
}
