/*
 * Holds named value nodes that Engine builds from a step's JSON args and passes to
 * ArgumentsInjection.
 */
using System.Collections.Generic;

namespace Core.DependencyInjection
{
    /// <summary>
    /// 名前付きの引数の値
    /// </summary>
    public class Arguments
    {
        private readonly Dictionary<string, Data.Value.Object> values = new Dictionary<string, Data.Value.Object>();

        public IEnumerable<string> Keys
        {
            // A live view of the dictionary's keys; SkillPlay enumerates it to send every
            // argument.
            get { return values.Keys; }
        }

        public void SetValue(string key, Data.Value.Object value)
        {
            // A repeated key replaces the earlier value.
            values[key] = value;
        }

        /// <summary>
        /// 無ければnull
        /// </summary>
        public Data.Value.Object GetValue(string key)
        {
            Data.Value.Object v;
            values.TryGetValue(key, out v);
            return v;
        }
    }
}
