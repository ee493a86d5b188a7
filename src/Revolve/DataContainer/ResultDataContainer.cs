using System.Collections.Generic;
using Revolve.Utility.MonoBehaviour;

namespace Revolve.DataContainer
{
    /// <summary>
    /// Scene-wide holder for the last battle's outcome, read by the result screen.
    /// </summary>
    public class ResultDataContainer : SingletonMonoBehaviour<ResultDataContainer>
    {
        /// <summary>
        /// バトルモード
        /// </summary>
        public BattleDataContainer.BattleModeEnum BattleMode { get; set; }

        /// <summary>
        /// バトル結果
        /// </summary>
        public GameEngine.GameResultEnum BattleResult { get; set; }

        /// <summary>
        /// バトル終了時点のタイプ
        /// </summary>
        public GameEngine.ButtleEndTypeEnum BattlEndType { get; set; }

        /// <summary>
        /// 敵情報
        /// </summary>
        public BattleUserDataModel EnemyData;

        /// <summary>
        /// バトルターン数
        /// </summary>
        public int BattleTurn;


        /// <summary>
        /// ゲームエンジンの経過記録
        /// </summary>
        /// <remarks>
        /// 送信するため変数名大文字はじめ
        /// </remarks>
        public List<string> GameEngineLog { get; set; }

        /// <remarks>
        /// 送信するため変数名大文字はじめ
        /// </remarks>
        public int ContinueCount;

        /// <summary>
        /// クエストで落としたコインの数と、通常・レアドロップのカードID
        /// </summary>
        public int DropCoin;
        public List<string> DropNormalCards = new List<string>();
        public List<string> DropRareCards = new List<string>();
    }

}
