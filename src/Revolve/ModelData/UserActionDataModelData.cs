using Newtonsoft.Json;
using Revolve.ModelData.Abstract;

namespace Revolve.ModelData
{
    /// <summary>
    /// ユーザーの戦績情報のデータ.
    /// </summary>
    [JsonObject("action_data")]
    public class UserActionDataModelData : ModelDataAbstract
    {
        /// <summary>
        /// プレイ回数.
        /// </summary>
        [JsonProperty("play_count")]
        public int PlayCount;

        /// <summary>
        ///  勝利回数.
        /// </summary>
        [JsonProperty("win_count")]
        public int WinCount;

        /// <summary>
        /// コンティニューせずに勝利した回数.
        /// </summary>
        [JsonProperty("no_continue_count")]
        public int NoContinueCount;

        /// <summary>
        ///  フリーバトルでのプレイ回数.
        /// </summary>
        [JsonProperty("free_play_count")]
        public int FreePlayCount;

        /// <summary>
        /// フリーバトルでの勝利回数.
        /// </summary>
        [JsonProperty("free_win_count")]
        public int FreeWinCount;

        /// <summary>
        ///  フリーバトルの連勝記録.
        /// </summary>
        [JsonProperty("free_succession")]
        public int FreeSuccession;

        /// <summary>
        ///  フリーバトルでの最高連勝記録.
        /// </summary>
        [JsonProperty("highest_free_succession")]
        public int HighestFreeSuccession;

        /// <summary>
        ///  ランクマッチでのプレイ回数.
        /// </summary>
        [JsonProperty("rank_play_count")]
        public int RankPlayCount;

        /// <summary>
        /// ランクマッチでの勝利回数.
        /// </summary>
        [JsonProperty("rank_win_count")]
        public int RankWinCount;

        /// <summary>
        ///  ランクマッチの連勝記録.
        /// </summary>
        [JsonProperty("rank_succession")]
        public int RankSuccession;

        /// <summary>
        ///  ランクマッチでの最高連勝記録.
        /// </summary>
        [JsonProperty("highest_rank_succession")]
        public int HighestRankSuccession;

        /// <summary>
        ///  最高ランク.
        /// </summary>
        [JsonProperty("highest_rank")]
        public int HighestRank;

        /// <summary>
        ///  ログインした総出現日.
        /// </summary>
        [JsonProperty("login_count")]
        public int LoginCount;

        /// <summary>
        /// 連続ログインした日数.
        /// </summary>
        [JsonProperty("login_succession")]
        public int LoginSuccession;
    
        /// <summary>
        /// 所持ゴールド.
        /// </summary>
        [JsonProperty("total_gold")]
        public int TotalGold;

        /// <summary>
        /// カード進化回数.
        /// </summary>
        [JsonProperty("card_evolution")]
        public int CardEvolution;

        /// <summary>
        /// カード錬成回数.
        /// </summary>
        [JsonProperty("card_create")]
        public int CardCreate;

        /// <summary>
        /// デッキ変更回数.
        /// </summary>
        [JsonProperty("deck_change_flag")]
        public int DeckChangeFlag;

        /// <summary>
        /// カード売却回数.
        /// </summary>
        [JsonProperty("card_sell_flag")]
        public int CardSellFlag;

        /// <summary>
        /// カード錬成所での自動錬成実行回数.
        /// </summary>
        [JsonProperty("card_analysis_flag")]
        public int CardAnalysisFlag;
    }
}
