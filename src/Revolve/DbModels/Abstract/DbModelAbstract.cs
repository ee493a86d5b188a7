/*
 * Shared base that passes a raw SQL string to SQLiteTool.Utility and returns the rows as typed
 * objects.
 */
using System.Collections.Generic;

namespace Revolve.DbModels.Abstract
{
    public class DbModelAbstract
    {
        public static List<T> Get<T>(string sql) where T : class, new()
        {
            return SQLiteTool.Utility.Get<T>(sql);
        }
    }
}
