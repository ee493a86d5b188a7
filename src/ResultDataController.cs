/*
 * Drives the quest result screen as a sequence of phases (clear rewards, drops, status, an
 * optional skill effect), each owned by a child controller. Callers first feed each child its data
 * through the Set methods, which also hand every child a reference back to this controller;
 * children call NextStep when their phase is done. resultStep records the current phase: TapArea
 * forwards taps to that phase's child, and NextStep hides the child, shows the next one and
 * advances the step. After the last phase, the scene changes to the one OutGameDataContainer
 * names.
 */
using Assets;
using Assets.Revolve.Scripts.Utility.Prefab;
using Revolve.DataContainer;
using Revolve.Models;
using Revolve.Utility;
using Revolve.Utility.MonoBehaviour;
using Revolve.Utility.uGui;
using SPFX;
using System;
using System.Collections;
using System.Collections.Generic;
using LANLEDOR.TransitionSystem;
using UniRx;
using UnityEngine;

public class ResultDataController : MonoBehaviour
{
    [SerializeField] private ClearResultController clearResult;
    [SerializeField] private DropResultController  dropResult;
    [SerializeField] private PrefabLoader          prefabLoader;
    [SerializeField] private StatusResultController statusResult;
    [SerializeField] private RankResultController rankResult;
    [SerializeField] private ExResultController    exResult;

    /// <summary>
    /// Saved by SetClearResult and passed on by SetDropResult, so clear results must be set before
    /// drops.
    /// </summary>
    private QuestCommonData questData;

    [SerializeField] private GameObject tapArea;

    // 各リザルトフェーズを管理するクラス
    private enum ResultStep
    {
        /// <summary>
        /// Numbering starts at 1; eNone matches no case in NextStep or TapArea, so once it is
        /// reached both ignore calls.
        /// </summary>
        eClearResult = 1, // クリア報酬フェイズ
        eDropResult,      // ドロップ報酬フェイズ
        eStatusResult,    // ステータスリザルトフェイズ
        eRankResult,      // ランク表示フェイズ
        eExResult,        // スパークスキルフェイズ
        eNone,
    }
    /// <summary>
    /// Starts at the clear phase; SetRankResult and SetStatusResult_IsStart jump straight to their
    /// own phases instead.
    /// </summary>
    private ResultStep resultStep = ResultStep.eClearResult;
    /// <summary>
    /// Gates TapArea; it starts true, and no method in this class sets it false.
    /// </summary>
    private bool canTap = true;
    public bool IsComplete { get { return isComplete; } }
    private bool isComplete = false;

    void Awake()
    {
    }

    public void SetClearResult(RewardModel clearReward, RewardModel speedClearReward, RewardModel noContinueReward, RewardModel firstClearRward, int clearExp, int clearMedal, QuestCommonData quest)
    {
        // The window title is the WindowTitle component on the prefab loader's instance, retitled
        // here and again when a run starts at the rank or status phase.
        WindowTitle wndControler = this.prefabLoader.GetInstance().GetComponent<WindowTitle>();
        wndControler.SetText("リザルト");

        this.clearResult.SetDataController(this);
        this.clearResult.SetClearResult(clearReward, speedClearReward, noContinueReward, firstClearRward, clearExp, clearMedal,quest);

        this.questData = quest;
    }

    public void SetDropResult(int rewardGold, List<RewardModel> dropRewards, List<RewardModel> rareDropRewards)
    {
        this.dropResult.SetDataController(this);
        this.dropResult.SetDropResult(dropRewards, rareDropRewards,questData,rewardGold);

        //リザルトの画像を使わなくなったため、とりあえずここで消す
        rankResult.gameObject.SetActive(false);
        dropResult.gameObject.SetActive(false);
    }

    public void SetStatusResult(UserRankModel prevUserRank, UserRankModel nowUserRank, int prevExp, int getExp)
    {
        this.statusResult.SetDataController(this);
        this.statusResult.SetStatusResult(prevUserRank, nowUserRank, prevExp, getExp);
        // The status panel is filled now but stays hidden until NextStep reaches it from the drop
        // phase.
        this.statusResult.gameObject.SetActive(false);
    }

    public void SetRankResult(int prevExp,int getExp)
    {
        WindowTitle wndControler = this.prefabLoader.GetInstance().GetComponent<WindowTitle>();
        wndControler.SetText("リザルト");

        // The rank panel is activated before its data is set, and the other four panels are
        // hidden, so it is the only one showing.
        rankResult.gameObject.SetActive(true);
        this.rankResult.SetDataController(this);
        // The rank panel gets the total after the gain: prevExp 1200 with getExp 300 passes 1500,
        // not 300.
        this.rankResult.SetRankResult(prevExp, prevExp + getExp);
        clearResult.gameObject.SetActive(false);
        dropResult.gameObject.SetActive(false);
        statusResult.gameObject.SetActive(false);
        exResult.gameObject.SetActive(false);

        // From here NextStep goes on to the status phase, skipping clear and drop.
        resultStep = ResultStep.eRankResult;
    }

    public void StartRankResult()
    {
        // The animation starts only after FadeWait, so it is not played behind a running scene
        // fade.
        this.StartCoroutine(FadeWait(() =>
        {
            rankResult.StartAnimation();
        }));
    }

    /// <summary>
    /// ステータスリザルト画面の開始準備と、経験値バーなどのセット
    /// </summary>
    /// <param name="prevUserRank"></param>
    /// <param name="nowUserRank"></param>
    /// <param name="prevExp"></param>
    /// <param name="getExp"></param>
    public void SetStatusResult_IsStart(UserRankModel prevUserRank, UserRankModel nowUserRank, int prevExp, int getExp)
    {
        WindowTitle wndControler = this.prefabLoader.GetInstance().GetComponent<WindowTitle>();
        wndControler.SetText("リザルト");

        this.statusResult.gameObject.SetActive(true);


        this.statusResult.SetDataController(this);
        this.statusResult.SetStatusResult(prevUserRank, nowUserRank, prevExp, getExp);

        rankResult.gameObject.SetActive(false);
        clearResult.gameObject.SetActive(false);
        dropResult.gameObject.SetActive(false);
        exResult.gameObject.SetActive(false);
        
        // Setting the step here means the next NextStep call leaves the status phase, skipping the
        // clear and drop phases.
        resultStep = ResultStep.eStatusResult;
    }

    /// <summary>
    /// 経験値アニメーションの開始
    /// </summary>
    public void StartStatusResult()
    {
        this.StartCoroutine(FadeWait(() =>
        {
            statusResult.StartAnimation();
        }));
    }

    private IEnumerator FadeWait(Action func)
    {
        // Polls the fade flag every frame, then waits a further half second before running the
        // callback.
        yield return new WaitWhile(() => FadeSceneTransition.Instance.IsFading.Value);
        yield return new WaitForSeconds(0.5f);

        func();
    }

    public void SetExResult(string exQuestId)
    {
        this.exResult.SetDataController(this);
        // An empty id makes the status phase end the screen directly; any other id routes it
        // through the skill effect and the ex phase.
        this.exResult.gameObject.SetActive(false);
        this.exQuestId = exQuestId;
    }

    /// <summary>
    /// ステータスリザルト終了時はEXスキルリザルトへ
    /// EXスキルリザルト終了時はクエスト開始へ進むための締め
    /// </summary>
    public void NextStep()
    {
        // Each case hides the finished panel, starts the next one and records the new step;
        // eRankResult rejoins the normal flow at the status phase.
        switch (this.resultStep)
        {
            case ResultStep.eClearResult:
                this.clearResult.gameObject.SetActive(false);
                this.dropResult.gameObject.SetActive(true);
                this.dropResult.StartOpen();
                this.resultStep = ResultStep.eDropResult;
                break;
            case ResultStep.eDropResult:
                this.dropResult.gameObject.SetActive(false);
                this.statusResult.gameObject.SetActive(true);
                this.statusResult.StartAnimation();
                this.resultStep = ResultStep.eStatusResult;
                break;
            case ResultStep.eStatusResult:
                if (string.IsNullOrEmpty(this.exQuestId))
                {
                    var sequence = OutGameDataContainer.Instance.GetNextSceneNameEnum();
                    FadeSceneTransition.Instance.FadeChangeScene(sequence);
                    this.resultStep = ResultStep.eNone;
                }
                else
                {
                    // The step is cleared before the effect starts, so taps and NextStep calls
                    // during the effect do nothing until the callback sets eExResult.
                    resultStep = ResultStep.eNone;
                    //演出用　スキル花火を打ち上げる
                    //演出用　終わってから次に進む
                    StartCoroutine(PlayExEffect(() =>
                    {
                        //再生が終わったら
                        this.statusResult.gameObject.SetActive(false);
                        tapArea.SetActive(false);
                        this.exResult.gameObject.SetActive(true);
                        this.resultStep = ResultStep.eExResult;
                    }));
                }
                break;
            case ResultStep.eExResult:

                var proceedSequence = OutGameDataContainer.Instance.GetNextSceneNameEnum();
                FadeSceneTransition.Instance.FadeChangeScene(proceedSequence);
                this.resultStep = ResultStep.eNone;
                break;
            case ResultStep.eRankResult:
                rankResult.gameObject.SetActive(false);
                this.statusResult.gameObject.SetActive(true);
                this.statusResult.StartAnimation();
                this.resultStep = ResultStep.eStatusResult;
                break;

        }
    }

    /// <summary>
    /// Taps go to whichever child owns the current step; in eNone nothing is forwarded.
    /// </summary>
    public void TapArea()
    {
        if (canTap)
        {
            switch (this.resultStep)
            {
                case ResultStep.eClearResult:
                    this.clearResult.OnTap();
                    break;
                case ResultStep.eDropResult:
                    this.dropResult.OnTap();
                    break;
                case ResultStep.eStatusResult:
                    this.statusResult.OnTap();
                    break;
                case ResultStep.eExResult:
                    this.exResult.OnTap();
                    break;
                case ResultStep.eRankResult:
                    rankResult.OnTap();
                    break;
            }
        }
    }

    #region EXスキル演出
    private string exQuestId = string.Empty;
    [SerializeField]
    private GameObject ExEffectObject;
    /// <summary>
    /// Null until PlayExEffect assigns it.
    /// </summary>
    private IObservable<CLIPEVENTDATA> _sparkEventAsObservable = null;
    public IObservable<CLIPEVENTDATA> SparkEventAsObservable
    {
        get
        {
            // Each read wraps the stored stream in Publish().RefCount(), so that wrapper's
            // subscribers share one event registration.
            return this._sparkEventAsObservable.Publish().RefCount();
        }
    }
    private IEnumerator PlayExEffect(Action act)
    {
        // Background music is paused for the effect and resumed only after the effect instance
        // stops playing.
        SingletonMonoBehaviour<CRISoundPlayer>.Instance.BGMPause();
        GameObject effect = Instantiate(ExEffectObject);
        SPFXInstance instance = effect.GetComponent<SPFXInstance>();

        //演出用　スパーク演出用の処理
        this._sparkEventAsObservable = Observable.FromEvent<SPFXSystem.ClipEventEvent, CLIPEVENTDATA>(
            h => new SPFXSystem.ClipEventEvent(h),
            h => SPFXSystem.ClipEventEventCallback += h,
            h => SPFXSystem.ClipEventEventCallback -= h);
        // Each subscription waits for the first clip event whose StrParam1 names its cue and plays
        // one sound effect; First then completes it, so each sound plays at most once per effect.
        this.SparkEventAsObservable
                .Where(x => x.StrParam1 == "SEemergence")
                .First()
                .Subscribe(_ =>
                {
                    SingletonMonoBehaviour<CRISoundPlayer>.Instance.PlaySe(CRISoundPlayer.SeTypeEnum.SE_27);
                });

        this.SparkEventAsObservable
                .Where(x => x.StrParam1 == "SEwarning")
                .First()
                .Subscribe(_ =>
                {
                    SingletonMonoBehaviour<CRISoundPlayer>.Instance.PlaySe(CRISoundPlayer.SeTypeEnum.SE_13);
                });

        while (instance.Playing) yield return null;
        // Polling Playing each frame keeps act from running until the effect instance has
        // finished.
        SingletonMonoBehaviour<CRISoundPlayer>.Instance.BGMResume();
        act();
    }
    #endregion
}
