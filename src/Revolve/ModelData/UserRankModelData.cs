using Revolve.ModelData.Abstract;
using SQLiteTool;

namespace Revolve.ModelData
{
    /// <summary>
    /// ユーザーランクのデータ.
    /// </summary>
    public class UserRankModelData : ModelDataAbstract
    {
        /// <summary>
        /// ランク.
        /// </summary>
        [SQLColumnName("rank")]
        public int Rank;

        /// <summary>
        /// このランクに必要な累計経験値.
        /// </summary>
        [SQLColumnName("total_exp")]
        public int TotalExp;

        /// <summary>
        /// 最大デッキ数.
        /// </summary>
        [SQLColumnName("max_deck_num")]
        public int MaxDeckNum;

        /// <summary>
        /// フォロー数上限.
        /// </summary>
        [SQLColumnName("max_follow_num")]
        public int MaxFollowNum;
    }
}
