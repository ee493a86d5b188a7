/*
 * Singleton that the battle setup fills and the battle scene reads: the mode, which side the
 * player controls, both decks and leaders, life points, turn limits, shuffle and continue rules,
 * partners and field art. It only stores values; nothing here validates them or resets them
 * between battles, so every field keeps its last value until it is overwritten.
 */
using System.Collections.Generic;
using Revolve.Models;
using Revolve.Utility.MonoBehaviour;

namespace Revolve.DataContainer
{
    /// <summary>
    /// 次のバトルの設定（モード・デッキ・ライフ・相手など）。バトルシーンのGameEngineが読む。
    /// </summary>
    public class BattleDataContainer : SingletonMonoBehaviour<BattleDataContainer>
    {
        public enum BattleModeEnum
        {
            Quest,
            Single,
            Room,
            FreeMatch,
            RankMatch,
            Tutorial,
        }

        /// <summary>
        /// 自分が操作するプレイヤー
        /// </summary>
        public GameEngine.ControllerType Controller { get; set; }

        public BattleModeEnum BattleMode { get; set; }

        public List<CardModel> UserDeckCardList { get; private set; }

        public List<CardModel> EnemyDeckCardList { get; private set; }

        public void SetUserDeckCardList(List<CardModel> list)
        {
            // The list is stored by reference, so later changes to the caller's list show up here.
            UserDeckCardList = list;
        }

        public void SetEnemyDeckCardList(List<CardModel> list)
        {
            EnemyDeckCardList = list;
        }

        public string UserLeaderCardId { get; set; }

        string enemyLeaderCardId;

        /// <summary>
        /// 相手のリーダーカード。無ければ (CPU戦) 自分のと同じ
        /// </summary>
        public string EnemyLeaderCardId
        {
            // Example: with UserLeaderCardId "L1" and nothing set, the enemy leader is "L1";
            // setting null restores that fallback.
            get { return enemyLeaderCardId ?? UserLeaderCardId; }
            set { enemyLeaderCardId = value; }
        }

        public int PlayerLifePoint { get; set; }

        public int EnemyLifePoint { get; set; }

        public int LimitTurn { get; set; }

        public int SpeedClearTurn { get; set; }

        /// <summary>
        /// ライフがこれ以下で不利の演出（BGM・表情）
        /// </summary>
        public int DisfavourLifePoint { get; set; }

        /// <summary>
        /// ライフがこれ以上で有利の演出
        /// </summary>
        public int ConvenientLifePoint { get; set; }

        public bool IsUserShuffle { get; set; }

        public bool IsEnemyShuffle { get; set; }

        /// <summary>
        /// 負けたときにコンティニューできる (クエストの難易度の継続フラグ)
        /// </summary>
        public bool IsContinue { get; set; }

        /// <summary>
        /// The Continue values are separate fields, so setting up a continue leaves PlayerLifePoint
        /// and EnemyLifePoint unchanged.
        /// </summary>
        public int ContinueCount { get; set; }

        public int ContinuePlayerLifePoint { get; set; }

        public int ContinueEnemyLifePoint { get; set; }

        /// <summary>
        /// コンティニューの前に落としたもの (コインの数、通常・レアのカードID)。やり直したバトルはその続きから数える
        /// </summary>
        public int ContinueDropCoin { get; set; }
        /// <summary>
        /// The drop lists have no initializer and stay null until set.
        /// </summary>
        public List<string> ContinueDropNormalCards { get; set; }
        public List<string> ContinueDropRareCards { get; set; }

        public PartnerDataModel PartnerData { get; set; }

        public PartnerDataModel EnemyPartnerData { get; set; }

        public BattleUserDataModel UserData { get; set; }

        public BattleUserDataModel EnemyData { get; set; }

        /// <summary>
        /// Only SetBattleFieldData writes this; it stays null until that is called.
        /// </summary>
        public BattleFieldDataModel BattleFieldData { get; private set; }

        public void SetBattleFieldData(BattleFieldDataModel data)
        {
            BattleFieldData = data;
        }
    }

    /// <summary>
    /// バトルの背景とBGM
    /// </summary>
    public class BattleFieldDataModel
    {
        /// <summary>
        /// Bg and Bgm are the defaults; ConvenientBgm and DisfavourBgm pair with the life
        /// thresholds on the container.
        /// </summary>
        public string Bg { get; set; }
        public string Bgm { get; set; }
        public string ConvenientBgm { get; set; }
        public string DisfavourBgm { get; set; }
    }

    /// <summary>
    /// バトルに出るユーザーの名前と衣装
    /// </summary>
    public class BattleUserDataModel
    {
        /// <summary>
        /// UserData and EnemyData each hold one of these.
        /// </summary>
        public string UserName { get; set; }
        public string PartnerCostumeId { get; set; }
    }
}
