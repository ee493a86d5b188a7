using Revolve.ModelData.Abstract;
using SQLiteTool;

namespace Revolve.ModelData
{
    /// <summary>
    /// クエストの難易度設定テーブルのデータ.CPUの設定.
    /// </summary>
    public class QuestDifficultModelData: ModelDataAbstract
    {
        /// <summary>
        /// 条件ID.
        /// </summary>
        [SQLColumnName("difficult_id")]
        public int DifficultId;
        
        /// <summary>
        /// 条件名.
        /// </summary>
        [SQLColumnName("difficult")]
        public string Name;

        /// <summary>
        /// 自分のHP.
        /// </summary>
        [SQLColumnName("hp")]
        public int Hp;

        /// <summary>
        /// 相手のHP.
        /// </summary>
        [SQLColumnName("enemy_hp")]
        public int EnemyHp;

        /// <summary>
        /// 相手のAIパターン.
        /// </summary>
        [SQLColumnName("ai_pattern")]
        public string AiPattern;

        /// <summary>
        /// 制限ターン.
        /// </summary>
        [SQLColumnName("limit_turn")]
        public int LimitTurn;

        /// <summary>
        /// 継続フラグ.
        /// </summary>
        [SQLColumnName("continue_flag")]
        public int ContinueFlag;

        /// <summary>
        /// スピードクリアの制限ターン.
        /// </summary>
        [SQLColumnName("speed_clear_turn")]
        public int SpeedClearLimitTurn;

        /// <summary>
        /// プレイモード.
        /// </summary>
        [SQLColumnName("play_mode")]
        public int PlayMode;

        /// <summary>
        /// 相方の好相性時用の体力.
        /// </summary>
        [SQLColumnName("convenient_hp")]
        public int ConvenientHp;

        /// <summary>
        /// 相方の好相性時用のBGM.
        /// </summary>
        [SQLColumnName("convenient_bgm")]
        public string ConvenientBgm;

        /// <summary>
        /// 相方の苦手な属性時用の体力.
        /// </summary>
        [SQLColumnName("disfavour_hp")]
        public int DisfavourHp;

        /// <summary>
        /// 相方の苦手な属性時用のBGM.
        /// </summary>
        [SQLColumnName("disfavour_bgm")]
        public string DisfavourBgm;
    }
}
