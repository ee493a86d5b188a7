/*
 * Result screen controller. During preprocessing it posts the stored result, drops and log, plus
 * the quest and rank match ids, to battle/result. It then reloads user data and releases the
 * window once both requests finish or either fails. On open it picks the flow by battle mode: rank
 * match shows status and points, a quest win fills clear, drop, status and ex results, and
 * anything else starts the status result. A failed post leaves response null and goes straight to
 * the next scene.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LANLEDOR.TransitionSystem;
using Revolve.ApiModels;
using Revolve.ApiResponseData;
using Revolve.DataContainer;
using Revolve.ModelData;
using Revolve.Models;
using Revolve.Utility;
using UniRx;
using UnityEngine;

/// <summary>
/// バトル後のリザルト画面。ResultDataContainerの結果をサーバーに送り、返った経験値・報酬・ポイントを各フェイズに渡す。
/// クエストの勝利はクリア報酬から、ランクマッチはポイントから、それ以外はステータスから始まる
/// </summary>
public class ResultWindowController : WindowControllerAbstract
{
    /// <summary>
    /// Maps the quest_type argument to the loader for that kind of quest. A type not listed here
    /// throws on lookup in onWindowOpen.
    /// </summary>
    private static readonly Dictionary<string, Func<string, QuestCommonData>> questLoaders = new Dictionary<string, Func<string, QuestCommonData>>
    {
        { "story", id => StoryQuestModel.GetQuest(id).ToCommonData() },
        { "partner", id => PartnerQuestModel.GetQuest(id).ToCommonData() },
        { "event", id => MasterEventQuestModel.GetQuest(id).ToCommonData() },
        { "daily", id => MasterDailyQuestModel.GetQuest(id).ToCommonData() },
        { "ex", id => MasterExQuestModel.GetQuest(id).ToCommonData() },
        { "scenario", id => ScenarioQuestModel.GetQuest(id).ToCommonData() },
    };

    private ResultDataContainer result;
    private BattleResultResponse response;
    private bool isLoading;

    public override void preProcessing()
    {
        result = ResultDataContainer.Instance;
        var outGameData = OutGameDataContainer.Instance;
        // Log lines are joined with newlines and drop card lists with commas, and a null log sends
        // an empty string. quest_type and quest_id are null when those arguments are absent or are
        // not strings.
        var param = new Dictionary<string, string>
        {
            { "battle_mode", result.BattleMode.ToString() },
            { "result", result.BattleResult.ToString() },
            { "end_type", result.BattlEndType.ToString() },
            { "turn", result.BattleTurn.ToString() },
            { "continue_count", result.ContinueCount.ToString() },
            { "log", string.Join("\n", result.GameEngineLog ?? new List<string>()) },
            { "quest_type", TransitionSystem.GetArgement("quest_type") as string },
            { "quest_id", TransitionSystem.GetArgement("quest_id") as string },
            { "rank_match_id", outGameData.LastBattleRankMatchId },
            { "drop_coin", result.DropCoin.ToString() },
            { "drop_cards", string.Join(",", result.DropNormalCards) },
            { "rare_drop_cards", string.Join(",", result.DropRareCards) },
        };
        isLoading = true;
        // SelectMany chains the user data request after the result post, so user data is read only
        // once the server has taken the result.
        new JsonApiModel().PostRequest<BattleResultResponse>("battle/result", param, outGameData.SessionModel.GetHeaderData())
            .SelectMany(res =>
            {
                response = res;
                // 結果で変わった経験値・ゴールド・ポイント・戦績を読み直す
                return new JsonApiModel().GetRequest<UserDataResponse>("user/data", outGameData.SessionModel.GetHeaderData());
            })
            .Subscribe(data =>
            {
                outGameData.SetUserData(outGameData.SessionModel, data);
                outGameData.ChangeUserModel();
                isLoading = false;
            }, e =>
            {
                // Loading ends on either failure. If the post itself failed, response stays null.
                Debug.LogError(e);
                isLoading = false;
            });
    }

    public override bool isPreProcessing()
    {
        return isLoading;
    }

    public override void onWindowCreate()
    {
    }

    public override void onWindowDestroy()
    {
    }

    public override void onWindowOpen()
    {
        // 送れなければ結果は出さずに次のシーンへ
        if (response == null)
        {
            FadeSceneTransition.Instance.FadeChangeScene(OutGameDataContainer.Instance.GetNextSceneNameEnum());
            return;
        }
        var controller = parent.GetComponent<ResultDataController>();
        // Both ranks come from the same base exp. For example, prev 900 plus get 150 is looked up
        // as 1050.
        var prevRank = UserRankModel.ExpToRankModel(response.PrevExp);
        var nowRank = UserRankModel.ExpToRankModel(response.PrevExp + response.GetExp);
        if (result.BattleMode == BattleDataContainer.BattleModeEnum.RankMatch)
        {
            controller.SetStatusResult(prevRank, nowRank, response.PrevExp, response.GetExp);
            controller.SetRankResult(response.PrevPoint, response.GetPoint);
            controller.StartRankResult();
        }
        else if (result.BattleMode == BattleDataContainer.BattleModeEnum.Quest && result.BattleResult == GameEngine.GameResultEnum.Win)
        {
            // quest_type selects the loader and quest_id the quest, whose first-clear reward is
            // passed only when FirstClear is set.
            var quest = questLoaders[(string)TransitionSystem.GetArgement("quest_type")]((string)TransitionSystem.GetArgement("quest_id"));
            controller.SetClearResult(ToModel(response.ClearReward), ToModel(response.SpeedClearReward), ToModel(response.NoContinueReward),
                response.FirstClear ? quest.FirstClearReward : null, response.GetExp, response.Medal, quest);
            controller.SetDropResult(response.Gold, response.DropRewards.Select(ToModel).ToList(), response.RareDropRewards.Select(ToModel).ToList());
            controller.SetStatusResult(prevRank, nowRank, response.PrevExp, response.GetExp);
            controller.SetExResult(response.ExQuestId);
        }
        else
        {
            // Other modes and quest losses show only the status result and start it directly.
            controller.SetStatusResult_IsStart(prevRank, nowRank, response.PrevExp, response.GetExp);
            controller.StartStatusResult();
        }
    }

    private static RewardModel ToModel(RewadModelData data)
    {
        // Null reward data maps to null, so absent rewards pass through as null.
        return data == null ? null : data.ToModel<RewardModel, RewadModelData>();
    }

    public override void onWindowClose()
    {
    }

    public override void onUpdate()
    {
    }
}
