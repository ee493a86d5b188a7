/*
 * Holds one rank-match ID, set before reopening the rank-point reward screen and read by it.
 */
using Revolve.Utility.MonoBehaviour;

namespace Revolve.DataContainer
{
    /// <summary>
    /// ランクポイント報酬の画面を開き直すときに、表示するランクマッチ(前回の期間)を渡す
    /// </summary>
    public class MatchRankingRewardDataContainer : SingletonMonoBehaviour<MatchRankingRewardDataContainer>
    {
        public string MatchRankingId { get; set; }
    }
}
