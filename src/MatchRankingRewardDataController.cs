/*
 * Picks which rank-match period to show and runs the cumulative rank-point reward window for it.
 * Start chooses the period in one of three ways: the one now running, else the latest one that has
 * ended, or, when a MatchRankingRewardDataContainer singleton exists, the period whose id
 * OnPastButton stored in it. The chosen schedule's id is passed to the info panel and to the list
 * controller, and the list controller reports item taps back to OnEnterItem. OnEnterItem claims
 * the reward through the server and then redraws the list. The back and previous buttons both
 * replace this window with a fresh copy, so the container is the only state carried from one copy
 * to the next.
 */
using CRI.HypeRTC.Clover.Deprecated;
using Revolve;
using Revolve.Utility;
using Revolve.DataContainer;
using Revolve.Models;
using Revolve.EventSystems;
using Revolve.List;
using System.Collections.Generic;
using System.Linq;
using System;
using LANLEDOR.List;
using UnityEngine;
using UnityEngine.UI;
using LANLEDOR.TransitionSystem;
using Revolve.ApiModels;
using Revolve.ApiResponseData;
using Revolve.Utility.Resource;
using UnityEngine.EventSystems;
using Assets;
using Assets.Revolve.Scripts.Utility;
using Revolve.Utility.MonoBehaviour;
using Assets.Revolve.Scripts.Utility.Prefab;
using UniRx;

public class MatchRankingRewardDataController : MonoBehaviour
{
    [SerializeField]
    private PrefabLoader windowHeader;
    [SerializeField]
    private PrefabLoader rankMatchInfo;
    [SerializeField]
    private MatchRankingRewardListController listController;
    /// <summary>
    /// Null when no period could be chosen; in that case only the header is set, and no info or
    /// list is shown.
    /// </summary>
    private MasterRankMatchScheduleModel targetModel;
    /// <summary>
    /// Stays at none when no period was found, which makes the back button simply close the window.
    /// </summary>
    private PageMode pageMode;
    void Start()
    {
        WindowHeaderManager header = windowHeader.GetScript<WindowHeaderManager>();
        // With no container this is a normal open, not one reached through the previous-period
        // button.
        if (SingletonMonoBehaviour<MatchRankingRewardDataContainer>.Instance == null)
        {
            List<MasterRankMatchScheduleModel> currentlist = MasterRankMatchScheduleModel.GetCurrentModel();
            // 期間中のルームマッチ取得
            try
            {
                // Indexing throws when no period is running, so control falls through to the
                // lookup of ended periods.
                targetModel = currentlist[0];
                pageMode = PageMode.currentMode;
            }
            catch
            {
                // Max throws on an empty sequence, so if no period has ended the inner catch
                // leaves targetModel null. Example: ended periods with OpenIndex 3 and 4 select
                // the one with 4.
                try
                {
                    // 開催終了済みの最新のルームマッチを設定
                    int lastOpenId = MasterRankMatchScheduleModel.GetAllModel().FindAll(x => x.EndAtDateTime <= DateTime.Now).Max(x => x.ModelData.OpenIndex);

                    targetModel = MasterRankMatchScheduleModel.GetAllModel()
                        .Find(x => x.ModelData.OpenIndex == lastOpenId);
                    pageMode = PageMode.pastOnly;
                }
                catch
                {
                    targetModel = null;
                }
            }   
        }
        else
        {
            // The container is single-use. It is destroyed and unregistered here so that the next
            // copy of this window opens in current mode again.
            Destroy(SingletonMonoBehaviour<MatchRankingRewardDataContainer>.Instance.gameObject);
            SingletonMonoBehaviour<MatchRankingRewardDataContainer>.Remove();
            targetModel = MasterRankMatchScheduleModel.GetModel(SingletonMonoBehaviour<MatchRankingRewardDataContainer>.Instance.MatchRankingId);
            pageMode = PageMode.pastMode;
        }

        Window window = GetComponent<Window>();
        if(targetModel == null)
        {
            header.SetHeaderText("累計ランクポイント報酬", () => OnBackButton());
            rankMatchInfo.gameObject.SetActive(false);
        }
        else
        {
            // 開催期間情報格納
            Assets.Revolve.Scripts.Utility.Lazy<MasterRankMatchScheduleModel> past = new Assets.Revolve.Scripts.Utility.Lazy<MasterRankMatchScheduleModel>(() => 
            MasterRankMatchScheduleModel.GetAllModel().Find(x => 
            x.ModelData.OpenIndex == targetModel.ModelData.OpenIndex - 1));

            // 先月の期間情報が格納されていなければ 先月ボタンを非アクティブにする
            if (pageMode != PageMode.currentMode || past.value == null || MasterBattlePointRewardModel.GetAll(past.value.ModelData.RewardGroupId) == null)
            {
                // The previous-period button appears only in current mode, and only when the
                // schedule with OpenIndex one lower exists and has reward data. The ||
                // short-circuits, so the lazy lookup of that schedule runs only in current mode.
                header.SetHeaderText("累計ランクポイント報酬", () => OnBackButton());
            }
            else
            {
                // Adds the previous-period button, which OnPastButton handles.
                header.SetHeaderText("累計ランクポイント報酬", "戻る", () => OnBackButton(), "前回", () => OnPastButton());
            }
            MatchRankingRewardInfoController info = rankMatchInfo.GetScript<MatchRankingRewardInfoController>();
            info.SetRankMatch(targetModel.ModelData.RankMatchId);
            SetRewardList();
        }
    }

    /// <summary>
    /// In past mode, back returns to the current period by reopening the window without a
    /// container; in every other mode it closes the window.
    /// </summary>
    private void OnBackButton()
    {
        if(pageMode != PageMode.pastMode)
        {
            Window window = GetComponent<Window>();
            window.asyncCloseWindow(string.Empty);
        }
        else
        {
            Window window = GetComponent<Window>();
            window.asyncReplaceWindow("MatchRankingRewardWindow", true);
        }
    }
    /// <summary>
    /// currentMode is a running period, pastMode is one reached through the previous button, and
    /// pastOnly is the newest ended period when none is running. The value stays none when nothing
    /// was found.
    /// </summary>
    private enum PageMode
    {
        none,
        currentMode,
        pastMode,
        pastOnly
    }
    /// <summary>
    /// Stores the previous period's rank match id in a new container and reopens the window; the
    /// new window's Start then reads that id in past mode. The button is only shown when Start
    /// found that period.
    /// </summary>
    private void OnPastButton()
    {
        // 先月の期間情報格納
        MasterRankMatchScheduleModel past = MasterRankMatchScheduleModel.GetAllModel().Find(x => x.ModelData.OpenIndex == targetModel.ModelData.OpenIndex - 1);

        GameObject container = new GameObject("MatchRankingRewardDataContainer");
        container.AddComponent<MatchRankingRewardDataContainer>();
        SingletonMonoBehaviour<MatchRankingRewardDataContainer>.Instance.MatchRankingId = past.ModelData.RankMatchId;

        Window window = GetComponent<Window>();
        window.asyncReplaceWindow("MatchRankingRewardWindow", true);


    }

    private void Update()
    {
    }

    /// <summary>
    /// Also called after a claim, so the claimed item moves to the end of the list and is dimmed.
    /// </summary>
    public void SetRewardList()
    {
        listController.SetReward(targetModel.ModelData.RankMatchId, OnEnterItem);
    }

    /// <summary>
    /// Claims one reward. It shows a communicating dialog and blocks the UI until open becomes
    /// true.
    /// </summary>
    public void OnEnterItem(MasterBattlePointRewardModel model)
    {
        var param = new Dictionary<string, string> ();
        param.Add("reward_ids", model.ModelData.RewartId);
        param.Add("rank_match_id", targetModel.ModelData.RankMatchId);

        TransitionSystem.openDialog("Dialog/NoButtonDialog", "通信中", false);

        // Captured by the blocking predicate and both callbacks. It becomes true after the user
        // dismisses the result dialog, or when the request fails.
        bool open = false;
        FrontWindowEffecter.BlockingUi(this, () => { if (open) { return true; } return false; });
        SessionModel session = OutGameDataContainer.Instance.SessionModel;
        JsonApiModel jsonApi = JsonApiModel.Instance;
        jsonApi.GetRequest<SuccessResponse>("room/reward_receive", param, session.GetHeaderData(), null)
            .Subscribe(res =>
           {
               // データ受け取りチェック
               OutGameDataContainer.Instance.Multi.ReceiveRankMatchReward(targetModel.ModelData.RankMatchId, model.ModelData.RewartId);

               //報酬の付与
               ReceiveManager.RecieveItem(model.ModelData.ItemId, model.ModelData.ItemAmount);
               // Local data is updated before the result dialog opens, so the redraw in the OK
               // handler already sees the reward as received.
               OutGameDataContainer.Instance.ChangeUserModel();

               TransitionSystem.closeDialog(false);

               SingletonMonoBehaviour<CRISoundPlayer>.Instance.PlaySe(CRISoundPlayer.SeTypeEnum.SE_32);

               // レシーブ画面を出す
               TransitionSystem.openDialog("Dialog/ReceivedItemDialog", "報酬を受け取りました。", true);
               TransitionSystem.GetDialogObject(true).GetComponent<ReceivedItemDialog>().SetRankMatchRewrdData(model);
               TransitionSystem.bindDialogPositiveButton(() =>
               {
                   TransitionSystem.closeDialog(false);
                   // The redraw reads the updated received list and places this reward below the
                   // unreceived ones.
                   SetRewardList();
                   open = true;
               }, true);
          },
               (System.Exception error) =>
               { open = true;}
               );

    }
}
