/*
 * Base of every model: it holds exactly one row object in ModelData, set after construction.
 */
using Revolve.ModelData.Abstract;

namespace Revolve.Models.Abstract
{
	/// <summary>
	/// データを一つ持つモデルの基底
	/// </summary>
	public abstract class ModelAbstract<TData> where TData : ModelDataAbstract
	{
		public TData ModelData { get; set; }
	}
}
