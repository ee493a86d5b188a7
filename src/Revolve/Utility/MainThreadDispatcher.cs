/*
 * Lets code on any thread queue work for the main thread. Enqueue adds to a locked static queue,
 * and the singleton's Update drains it each frame. The first Enqueue with no dispatcher present
 * creates one and keeps it across scenes.
 */
using System;
using System.Collections.Generic;
using Revolve.Utility.MonoBehaviour;
using UnityEngine;

namespace Revolve.Utility
{
	/// <summary>
	/// 登録した処理を次のフレームのUpdateでメインスレッドから実行する
	/// </summary>
	public class MainThreadDispatcher : SingletonMonoBehaviour<MainThreadDispatcher>
	{
		static readonly Queue<Action> actions = new Queue<Action>();

		public static void Enqueue(Action action)
		{
			lock (actions)
			{
				actions.Enqueue(action);
			}
			if (Instance == null)
			{
				new GameObject("MainThreadDispatcher").AddComponent<MainThreadDispatcher>().KeepDestory();
			}
		}

		void Update()
		{
			while (true)
			{
				Action action;
				lock (actions)
				{
					if (actions.Count == 0) return;
					action = actions.Dequeue();
				}
				// The action runs outside the lock, so it can Enqueue more work without deadlock.
				// That new work also runs in this same loop.
				action();
			}
		}
	}
}
