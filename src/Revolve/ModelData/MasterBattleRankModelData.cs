using Revolve.ModelData.Abstract;
using SQLiteTool;

namespace Revolve.ModelData
{
    /// <summary>
    /// マスターのランクデータのデータ.
    /// </summary>
    public class MasterBattleRankModelData : ModelDataAbstract
    {
        /// <summary>
        /// ランクグループID.
        /// </summary>
        [SQLColumnName("group_id")]
        public int GroupId;

        /// <summary>
        /// ランク.
        /// </summary>
        [SQLColumnName("rank")]
        public int Rank;

        /// <summary>
        /// ランクグループ.
        /// </summary>
        [SQLColumnName("rank_group")]
        public int RankGroup;

        /// <summary>
        /// ランク名.
        /// </summary>
        [SQLColumnName("name")]
        public string RankName;

        /// <summary>
        /// 取得に必要なポイント.
        /// </summary>
        [SQLColumnName("need_point")]
        public int NeedPoint;
    }
}
