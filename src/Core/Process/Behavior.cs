/*
 * Base class of a processing step. Engine creates it from the map and injects its arguments and
 * instances, calls Setup each time its process starts or restarts, and then calls Processing,
 * whose result decides what runs next.
 */
using Core.DependencyInjection;

namespace Core.Process
{
	/// <summary>
	/// 処理の一段。Processingの結果で、次の段へ進む・この段で止まる・処理を終えるが決まる。
	/// </summary>
	public abstract class Behavior : IObject
	{
		public enum ProcessResult
		{
			/// <summary>この段は済み。同じ呼び出しで次の段へ</summary>
			Running,
			/// <summary>この段で止まり、命令が届いたらこの段をもう一度呼ぶ</summary>
			Break,
			/// <summary>処理を終える。nextProcessがあればそれを始める</summary>
			Finish,
		}

		/// <summary>
		/// 処理が始まる（やり直す）たびに呼ばれる
		/// </summary>
		protected internal virtual void Setup() { }

		protected internal abstract ProcessResult Processing(ProcessingParam param);

		public virtual void ArgumentsInjection(Arguments args) { }

		public virtual void InstanceInjection(string name, object instance) { }
	}
}
