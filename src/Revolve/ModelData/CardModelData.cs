using Revolve.ModelData.Abstract;
using SQLiteTool;

namespace Revolve.ModelData
{
    /// <summary>
    /// マスターカードデータのデータ.
    /// </summary>
    public class CardModelData : ModelDataAbstract
    {
        /// <summary>
        /// Row number taken from the integer "id" column. Other records refer to cards by string:
        /// deck leaders, quest deck slots, a profile's main card and user cards (read from
        /// "card_master_id"). Those strings match CardId, not this integer. Several fields here are
        /// named differently from their columns (SortId reads "sort_number", RarityId reads
        /// "rarity", EffectId reads "ef_id"). Renaming a field is harmless as long as its
        /// SQLColumnName stays the same. Changing the attribute instead breaks the mapping from the
        /// master table. Flags such as IsPrice, Available and Maintenance are stored as ints, so
        /// any check against them compares numbers rather than bools.
        /// </summary>
        [SQLColumnName("id")]
        public int Id;

        /// <summary>
        /// カードID.
        /// </summary>
        [SQLColumnName("card_id")]
        public string CardId;

        /// <summary>
        /// カードのイメージID.
        /// </summary>
        [SQLColumnName("card_image_id")]
        public string CardImageId;

        /// <summary>
        /// カードの背景ID.
        /// </summary>
        [SQLColumnName("card_bg_id")]
        public string CardBgId;

        /// <summary>
        /// 覆いカードの色.
        /// </summary>
        [SQLColumnName("silhouette_color")]
        public string SilhouetteColor;

        /// <summary>
        /// カードの絵ID.
        /// </summary>
        [SQLColumnName("image_id")]
        public string ImageId;

        /// <summary>
        /// 名前.
        /// </summary>
        [SQLColumnName("name")]
        public string Name;

        /// <summary>
        /// 名前のフリガナを含んだフォーマット.
        /// </summary>
        [SQLColumnName("rich_name")]
        public string RichName;

        /// <summary>
        /// 名前のフリガナを含んだフォーマットのフリガナ.
        /// </summary>
        [SQLColumnName("rich_ruby")]
        public string RichRuby;

        /// <summary>
        /// パック画面でのカードのグループID.
        /// </summary>
        [SQLColumnName("pack_group_id")]
        public string PackGroupId;

        /// <summary>
        /// 種族.
        /// </summary>
        [SQLColumnName("race")]
        public int Race;

        /// <summary>
        /// 属性.
        /// </summary>
        [SQLColumnName("element")]
        public int Element;

        /// <summary>
        /// ソートナンバー.
        /// </summary>
        [SQLColumnName("sort_number")]
        public int SortId;

        /// <summary>
        /// 売却グループID.
        /// </summary>
        [SQLColumnName("sell_group")]
        public string SellGroup;

        /// <summary>
        /// レア度.
        /// </summary>
        [SQLColumnName("rarity")]
        public int RarityId;

        /// <summary>
        /// レベル.
        /// </summary>
        [SQLColumnName("level")]
        public int Level;

        /// <summary>
        /// パワー.
        /// </summary>
        [SQLColumnName("power")]
        public int Power;

        /// <summary>
        /// リーチ.
        /// </summary>
        [SQLColumnName("reach")]
        public int Reach;

        /// <summary>
        /// 攻撃回数.
        /// </summary>
        [SQLColumnName("atk_count")]
        public int AttackCount;

        /// <summary>
        /// スキルID.
        /// </summary>
        [SQLColumnName("skill_id")]
        public int SkillId;

        /// <summary>
        /// アニマスキル.
        /// </summary>
        [SQLColumnName("anima_skill")]
        public string AnimaSkill;

        /// <summary>
        /// アニマスキルのトリガー.
        /// </summary>
        [SQLColumnName("anima_timing")]
        public string AnimaTiming;

        /// <summary>
        /// アニマスキルの効果.
        /// </summary>
        [SQLColumnName("anima_desc")]
        public string AnimaDesc;

        /// <summary>
        /// ギミックスキル.
        /// </summary>
        [SQLColumnName("gimmic_skill")]
        public string GimmicSkill;

        /// <summary>
        /// ギミックスキルのトリガー.
        /// </summary>
        [SQLColumnName("gimmic_timing")]
        public string GimmicTiming;

        /// <summary>
        /// ギミックスキルの効果.
        /// </summary>
        [SQLColumnName("gimmic_desc")]
        public string GimmicDesc;

        /// <summary>
        /// 有償.
        /// </summary>
        [SQLColumnName("is_price")]
        public int IsPrice;

        /// <summary>
        /// デッキ内上限枚数.
        /// </summary>
        [SQLColumnName("card_limit")]
        public int CardLimitInDeck;

        /// <summary>
        /// 利用可.
        /// </summary>
        [SQLColumnName("available")]
        public int Available;

        /// <summary>
        /// 整備状態.
        /// </summary>
        [SQLColumnName("maintenance")]
        public int Maintenance;

        /// <summary>
        /// 説明.
        /// </summary>
        [SQLColumnName("description")]
        public string Description;

        /// <summary>
        /// エフェクトID.
        /// </summary>
        [SQLColumnName("ef_id")]
        public int EffectId;
    }
}
