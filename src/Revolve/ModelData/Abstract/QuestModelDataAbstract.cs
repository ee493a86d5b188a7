using SQLiteTool;

namespace Revolve.ModelData.Abstract
{
    /// <summary>
    /// クエストのデータの抽象クラス.
    /// </summary>
    public abstract class QuestModelDataAbstract : ModelDataAbstract
    {
        /// <summary>
        /// クエストID.
        /// </summary>
        [SQLColumnName("quest_id")]
        public string QuestId;

        /// <summary>
        /// チャプターID.
        /// </summary>
        [SQLColumnName("chapter_id")]
        public int ChapterId;

        /// <summary>
        /// クエスト番号.
        /// </summary>
        [SQLColumnName("quest_no")]
        public string QuestNo;

        /// <summary>
        /// 章名前.
        /// </summary>
        [SQLColumnName("name")]
        public string Name;

        /// <summary>
        /// ソートナンバー.
        /// </summary>
        [SQLColumnName("sort_number")]
        public int SortNumber;

        /// <summary>
        /// 難易度ID.
        /// </summary>
        [SQLColumnName("difficult_id")]
        public int DifficultId;

        /// <summary>
        /// ユーザーデッキID.
        /// </summary>
        [SQLColumnName("user_deck_id")]
        public string QuestUserDeckId;

        /// <summary>
        /// 敵デッキID.
        /// </summary>
        [SQLColumnName("enemy_deck_id")]
        public string QuestEnemyDeckId;

        /// <summary>
        /// CPUのID.
        /// </summary>
        [SQLColumnName("cpu_id")]
        public string CpuId;

        /// <summary>
        /// CPUのコスチュームID.
        /// </summary>
        [SQLColumnName("cpu_costume")]
        public string CpuCostumeId;

        /// <summary>
        /// 前シナリオ.
        /// </summary>
        [SQLColumnName("start_adv")]
        public string StartAdv;

        /// <summary>
        /// 後シナリオ.
        /// </summary>
        [SQLColumnName("end_adv")]
        public string EndAdv;

        /// <summary>
        /// 開放条件.
        /// </summary>
        [SQLColumnName("open_quest")]
        public string OpenQuest;

        /// <summary>
        /// 背景.
        /// </summary>
        [SQLColumnName("battle_bg")]
        public string BattleBg;

        /// <summary>
        /// 背景BGM.
        /// </summary>
        [SQLColumnName("battle_bgm")]
        public string BattleBgm;

        /// <summary>
        /// 初回クリア報酬.
        /// </summary>
        [SQLColumnName("first_clear_reward")]
        public string FirstClearReward;

        /// <summary>
        /// 初回クリア報酬数.
        /// </summary>
        [SQLColumnName("first_clear_amount")]
        public int FirstClearRewardNum;

        /// <summary>
        /// メイン報酬.
        /// </summary>
        [SQLColumnName("main_reward")]
        public string MainReward;

        /// <summary>
        /// ユーザーデッキをシャッフルするか.
        /// </summary>
        [SQLColumnName("user_shuffle")]
        public int UserShuffle;

        /// <summary>
        /// 敵デッキをシャッフルするか.
        /// </summary>
        [SQLColumnName("enemy_shuffle")]
        public int EnemyShuffle;
    }
}
