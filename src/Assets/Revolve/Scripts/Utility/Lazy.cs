/*
 * create runs on the first read of value, and its result is cached and returned on every later
 * read, even when it is null.
 */
using System;

namespace Assets.Revolve.Scripts.Utility
{
	/// <summary>
	/// 初めて value を読んだときに一度だけ作る値
	/// </summary>
	public class Lazy<T>
	{
		private readonly Func<T> create;
		private bool isCreated;
		private T created;

		public Lazy(Func<T> create)
		{
			this.create = create;
		}

		public T value
		{
			get
			{
				if (!isCreated)
				{
					// If create throws, isCreated stays false and the next read calls it again.
					created = create();
					isCreated = true;
				}
				return created;
			}
		}
	}
}
