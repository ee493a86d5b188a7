/*
 * Base of every row type; ToModel wraps this row in a new model of the matching type, with the row
 * as its ModelData.
 */
using Revolve.Models.Abstract;

namespace Revolve.ModelData.Abstract
{
    /// <summary>
    /// データの抽象クラス.
    /// </summary>
    public abstract class ModelDataAbstract
    {
        /// <summary>
        /// このデータを持つモデルを作る.
        /// </summary>
        public TModel ToModel<TModel, TData>() where TModel : ModelAbstract<TData>, new() where TData : ModelDataAbstract
        {
            // The cast needs this object's runtime type to be TData or a type derived from it.
            return new TModel { ModelData = (TData)this };
        }
    }
}
