/*
 * Holds one row of the item master table; each string field is filled from the SQL column named in
 * its SQLColumnName attribute.
 */
using Revolve.ModelData.Abstract;
using SQLiteTool;

namespace Revolve.ModelData
{
    /// <summary>
    /// The only key is the string ItemId, with no integer id column, so code that looks up an item
    /// must compare text values.
    /// </summary>
    public class MasterItemModelData : ModelDataAbstract
    {
        /// <summary>
        /// アイテムID.
        /// </summary>
        [SQLColumnName("item_id")]
        public string ItemId;

        /// <summary>
        /// アイテム名.
        /// </summary>
        [SQLColumnName("name")]
        public string Name;

        /// <summary>
        /// アイテム詳細.
        /// </summary>
        [SQLColumnName("description")]
        public string Description;
    }
}
