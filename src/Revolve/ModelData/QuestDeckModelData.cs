using Revolve.ModelData.Abstract;
using SQLiteTool;

namespace Revolve.ModelData
{
    /// <summary>
    /// クエストのデッキのデータを保持するのためのクラス.
    /// </summary>
    public class QuestDeckModelData : ModelDataAbstract
    {
        /// <summary>
        /// Row number from the integer "id" column. Quest records point at a deck through the
        /// string QuestDeckId instead (user_deck_id and enemy_deck_id are strings). A quest deck is
        /// a fixed layout: one leader column plus exactly twenty card columns, card1 to card20. A
        /// deck with more cards needs new columns and fields, each with its own SQLColumnName. Code
        /// walking the slots must know the count, because nothing here enumerates them.
        /// DeckModelData instead keeps all of a player deck's card ids in the single "cards"
        /// string.
        /// </summary>
        [SQLColumnName("id")]
        public int Id;

        /// <summary>
        /// クエストデッキid.
        /// </summary>
        [SQLColumnName("deck_id")]
        public string QuestDeckId;

        /// <summary>
        /// リーダーのカードid.
        /// </summary>
        [SQLColumnName("leader_card")]
        public string LeaderCardId;

        /// <summary>
        /// カード1のID.
        /// </summary>
        [SQLColumnName("card1")]
        public string Card1;

        /// <summary>
        /// カード2のID.
        /// </summary>
        [SQLColumnName("card2")]
        public string Card2;

        /// <summary>
        /// カード3のID.
        /// </summary>
        [SQLColumnName("card3")]
        public string Card3;

        /// <summary>
        /// カード4のID.
        /// </summary>
        [SQLColumnName("card4")]
        public string Card4;

        /// <summary>
        /// カード5のID.
        /// </summary>
        [SQLColumnName("card5")]
        public string Card5;

        /// <summary>
        /// カード6のID.
        /// </summary>
        [SQLColumnName("card6")]
        public string Card6;

        /// <summary>
        /// カード7のID.
        /// </summary>
        [SQLColumnName("card7")]
        public string Card7;

        /// <summary>
        /// カード8のID.
        /// </summary>
        [SQLColumnName("card8")]
        public string Card8;

        /// <summary>
        /// カード9のID.
        /// </summary>
        [SQLColumnName("card9")]
        public string Card9;

        /// <summary>
        /// カード10のID.
        /// </summary>
        [SQLColumnName("card10")]
        public string Card10;

        /// <summary>
        /// カード11のID.
        /// </summary>
        [SQLColumnName("card11")]
        public string Card11;

        /// <summary>
        /// カード12のID.
        /// </summary>
        [SQLColumnName("card12")]
        public string Card12;

        /// <summary>
        /// カード13のID.
        /// </summary>
        [SQLColumnName("card13")]
        public string Card13;

        /// <summary>
        /// カード14のID.
        /// </summary>
        [SQLColumnName("card14")]
        public string Card14;

        /// <summary>
        /// カード15のID.
        /// </summary>
        [SQLColumnName("card15")]
        public string Card15;

        /// <summary>
        /// カード16のID.
        /// </summary>
        [SQLColumnName("card16")]
        public string Card16;

        /// <summary>
        /// カード17のID.
        /// </summary>
        [SQLColumnName("card17")]
        public string Card17;

        /// <summary>
        /// カード18のID.
        /// </summary>
        [SQLColumnName("card18")]
        public string Card18;

        /// <summary>
        /// カード19のID.
        /// </summary>
        [SQLColumnName("card19")]
        public string Card19;

        /// <summary>
        /// カード20のID.
        /// </summary>
        [SQLColumnName("card20")]
        public string Card20;
    }
}
