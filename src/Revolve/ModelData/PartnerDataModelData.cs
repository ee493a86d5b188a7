using Revolve.ModelData.Abstract;
using SQLiteTool;

namespace Revolve.ModelData
{
    /// <summary>
    /// 相方のデータ.
    /// </summary>
    public class PartnerDataModelData : ModelDataAbstract
    {
        /// <summary>
        /// ID.
        /// </summary>
        [SQLColumnName("partner_id")]
        public string PartnerId;

        /// <summary>
        /// 名前.
        /// </summary>
        [SQLColumnName("name")]
        public string Name;

        /// <summary>
        /// デフォルトのコスチュームID.
        /// </summary>
        [SQLColumnName("default_costume_id")]
        public string DefaultCostumeId;

        /// <summary>
        /// 報酬グループ.
        /// </summary>
        [SQLColumnName("reward_group")]
        public string RewardGroup;

        /// <summary>
        /// メダルイメージ.
        /// </summary>
        [SQLColumnName("medal_image")]
        public string MedalImage;

        /// <summary>
        /// バトル音声名.
        /// </summary>
        [SQLColumnName("battle_voice_name")]
        public string BattleVoiceName;

        /// <summary>
        /// 利用可.
        /// </summary>
        [SQLColumnName("available_flag")]
        public int AvailableFlag;

        /// <summary>
        /// 好き属性.
        /// </summary>
        [SQLColumnName("convenient")]
        public string Convenient;

        /// <summary>
        /// 嫌い属性.
        /// </summary>
        [SQLColumnName("disfavour")]
        public string Disfavour;
    }
}
