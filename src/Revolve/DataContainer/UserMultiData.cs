/*
 * Per-match rank data keyed by RankMatchId, built from the login list. Lookups go through Get,
 * which adds a fresh entry for any unknown ID, so reading a match never fails but does grow the
 * dictionary. Rank and reward checks combine this data with the master schedule, rank and reward
 * models.
 */
using System.Collections.Generic;
using System.Linq;
using Revolve.ModelData;
using Revolve.Models;

namespace Revolve.DataContainer
{
    /// <summary>
    /// ユーザーのランクマッチの成績と受取済みの報酬 (ランクマッチIDごと)
    /// </summary>
    public class UserMultiData
    {
        readonly Dictionary<string, UserRankMatchModelData> rankMatches;

        public UserMultiData(IEnumerable<UserRankMatchModelData> list)
        {
            // ToDictionary throws if two entries share a RankMatchId.
            rankMatches = list.ToDictionary(x => x.RankMatchId);
        }

        /// <summary>
        /// まだ遊んでいないランクマッチは0ポイントで作る
        /// </summary>
        UserRankMatchModelData Get(string rankMatchId)
        {
            UserRankMatchModelData data;
            if (!rankMatches.TryGetValue(rankMatchId, out data))
            {
                // The new entry is stored, so later reads and ReceiveRankMatchReward work on the
                // same object.
                data = rankMatches[rankMatchId] = new UserRankMatchModelData { RankMatchId = rankMatchId };
            }
            return data;
        }

        public int GetRankMatchPoint(string rankMatchId)
        {
            return Get(rankMatchId).Point;
        }

        /// <summary>
        /// 累計獲得ポイント (報酬の達成判定に使う)
        /// </summary>
        public int GetRankMatchGainPoint(string rankMatchId)
        {
            return Get(rankMatchId).GainPoint;
        }

        /// <summary>
        /// 今のポイントで届いているランク
        /// </summary>
        public MasterBattleRankModel GetMasterBattleRankModel(string rankMatchId)
        {
            var schedule = MasterRankMatchScheduleModel.GetModel(rankMatchId);
            // The rank comes from the current Point, not GainPoint, within the schedule's rank
            // group.
            return MasterBattleRankModel.NeedPointToRankModel(GetRankMatchPoint(rankMatchId), schedule.ModelData.BattleRankGroupId);
        }

        /// <summary>
        /// 受取済みの報酬ID
        /// </summary>
        public List<string> GetRankMatchReward(string rankMatchId)
        {
            return Get(rankMatchId).ReceiveRewardIds;
        }

        public void ReceiveRankMatchReward(string rankMatchId, string rewardId)
        {
            Get(rankMatchId).ReceiveRewardIds.Add(rewardId);
        }

        /// <summary>
        /// 達成済みで未受取の報酬があるか. IDが空なら開催中のランクマッチすべてを見る
        /// </summary>
        public bool CheckRecieveReward(string rankMatchId)
        {
            // A null or empty ID checks every schedule GetCurrentModel returns; otherwise only the
            // named one.
            var schedules = string.IsNullOrEmpty(rankMatchId) ? MasterRankMatchScheduleModel.GetCurrentModel()
                : new List<MasterRankMatchScheduleModel> { MasterRankMatchScheduleModel.GetModel(rankMatchId) };
            return schedules.Any(schedule =>
            {
                var id = schedule.ModelData.RankMatchId;
                // A null reward list counts as no rewards.
                var rewards = MasterBattlePointRewardModel.GetAll(schedule.ModelData.RewardGroupId) ?? new List<MasterBattlePointRewardModel>();
                // Example: GainPoint 500 with rewards at 300, already received, and at 450, not
                // received, gives true through the 450 reward.
                return rewards.Any(x => x.ModelData.Point <= GetRankMatchGainPoint(id) && !GetRankMatchReward(id).Contains(x.ModelData.RewartId));
            });
        }
    }
}
