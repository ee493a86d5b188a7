/*
 * Builds simple SELECT statements for one table and runs them through the inherited Get. When the
 * query yields no list, it logs the statement and returns null.
 */
using System.Collections.Generic;
using System.Linq;
using Revolve.DbModels.Abstract;
using Revolve.ModelData;
using Revolve.Utility;
using UnityEngine;

namespace Revolve.DbModels
{
    public class DbModel : DbModelAbstract
    {
        /// <summary>
        /// 同階層のデータを検索
        /// </summary>
        public static List<T> SimpleSelect<T>(string table, string key, string value) where T : class, new()
        {
            // Doubling single quotes keeps the value inside its quotes, so O'Neil becomes O''Neil.
            // A null value formats as empty, giving = ''.
            string escapedValue = value == null ? null : value.Replace("'", "''");
            string sql = string.Format("SELECT * from {0} where {1} = '{2}';", table, key, escapedValue);

            var result = Get<T>(sql);

            if (result == null)
            {
                Debug.LogError(string.Format("SELECT * from {0} where {1} = '{2}';", table, key, escapedValue));
                return null;
            }

            return result;
        }

        /// <summary>
        /// 同階層の全件を検索
        /// </summary>
        public static List<T> SimpleSelectAll<T>(string table) where T : class, new()
        {
            // Returns every row of the table, with the same null-and-log handling as SimpleSelect.
            string sql = string.Format("SELECT * from {0};", table);

            var result = Get<T>(sql);

            if (result == null)
            {
                Debug.LogError(string.Format("SELECT * from {0};", table));
                return null;
            }

            return result;
        }

    }
}
