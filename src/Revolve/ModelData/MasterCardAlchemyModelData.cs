using Revolve.ModelData.Abstract;
using SQLiteTool;

namespace Revolve.ModelData
{
    /// <summary>
    /// クラフトのレシピデータ.
    /// </summary>
    public class MasterCardAlchemyModelData : ModelDataAbstract
    {
        /// <summary>
        /// ID.
        /// </summary>
        [SQLColumnName("recipe_id")]
        public int Id;

        /// <summary>
        /// エボルヴ先のカード.
        /// </summary>
        [SQLColumnName("evolve_card_id")]
        public string EvolveCardId;

        /// <summary>
        /// 必要ゴールド数.
        /// </summary>
        [SQLColumnName("gold")]
        public int Gold;

        /// <summary>
        ///  レシピのマテリアルID1.
        /// </summary>
        [SQLColumnName("material_id1")]
        public string MaterialId1;

        /// <summary>
        ///  レシピのマテリアル数1.
        /// </summary>
        [SQLColumnName("material_amount1")]
        public int MaterialAmount1;

        /// <summary>
        ///  レシピのマテリアルID2.
        /// </summary>
        [SQLColumnName("material_id2")]
        public string MaterialId2;

        /// <summary>
        ///  レシピのマテリアル数2.
        /// </summary>
        [SQLColumnName("material_amount2")]
        public int MaterialAmount2;

        /// <summary>
        ///  レシピのマテリアルID3.
        /// </summary>
        [SQLColumnName("material_id3")]
        public string MaterialId3;

        /// <summary>
        ///  レシピのマテリアル数3.
        /// </summary>
        [SQLColumnName("material_amount3")]
        public int MaterialAmount3;

        /// <summary>
        ///  レシピのマテリアルID4.
        /// </summary>
        [SQLColumnName("material_id4")]
        public string MaterialId4;

        /// <summary>
        ///  レシピのマテリアル数4.
        /// </summary>
        [SQLColumnName("material_amount4")]
        public int MaterialAmount4;
    }
}
