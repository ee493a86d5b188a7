using Revolve.ModelData.Abstract;
using SQLiteTool;

namespace Revolve.ModelData
{
    /// <summary>
    /// マスターの複数存在するBGMのデータ.
    /// </summary>
    public class MasterMultiBgmData : ModelDataAbstract
    {
        /// <summary>
        /// ID.
        /// </summary>
        [SQLColumnName("id")]
        public int Id;

        /// <summary>
        /// バトルUIのBGM.
        /// </summary>
        [SQLColumnName("battle_bgm")]
        public string BattleBgm;

        /// <summary>
        /// 相方好感度が高い場合のBGM.
        /// </summary>
        [SQLColumnName("multi_convenient_bgm")]
        public string MultiConvenientBgm;

        /// <summary>
        /// 相方好感度が低い場合のBGM.
        /// </summary>
        [SQLColumnName("multi_disfavour_bgm")]
        public string MultiDisfavourBgm;
    }
}
