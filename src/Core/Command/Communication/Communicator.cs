/*
 * Passes string commands in-process between endpoints grouped by a URL string. Connect registers
 * an endpoint in a static, lock-guarded table of weak references, so endpoints that are garbage
 * collected drop out without any disconnect call. Send gathers the live targets under the table
 * lock, then enqueues into each target's own queue under that queue's lock. Receivers poll
 * HasCommand and GetCommand.
 */
using System;
using System.Collections.Generic;

namespace Core.Command.Communication
{
	/// <summary>
	/// 同じURLにつながった端点どうしで文字列の命令をやり取りする。送った命令は自分以外の端点の待ち行列に入る。
	/// </summary>
	public class Communicator
	{
		private static readonly Dictionary<string, List<WeakReference<Communicator>>> channels = new Dictionary<string, List<WeakReference<Communicator>>>();

		private readonly Queue<string> commands = new Queue<string>();
		private string url;

		/// <summary>
		/// この機械の中だけでつながる端点を作る
		/// </summary>
		public static Communicator CreateLocalCommunicator()
		{
			return new Communicator();
		}

		public void Connect(string url)
		{
			lock (channels)
			{
				this.url = url;
				List<WeakReference<Communicator>> list;
				if (!channels.TryGetValue(url, out list))
				{
					list = new List<WeakReference<Communicator>>();
					channels[url] = list;
				}
				// Prunes dead weak references whenever a new endpoint joins this URL.
				list.RemoveAll(x => !x.TryGetTarget(out _));
				list.Add(new WeakReference<Communicator>(this));
			}
		}

		public bool HasCommand
		{
			get { lock (commands) return commands.Count > 0; }
		}

		/// <summary>
		/// 先頭の命令を取り出す
		/// </summary>
		public string GetCommand()
		{
			// Returns null on an empty queue instead of throwing.
			lock (commands) return commands.Count > 0 ? commands.Dequeue() : null;
		}

		/// <summary>
		/// 同じURLの他の端点すべてに命令を送る
		/// </summary>
		public void Send(string json)
		{
			// An endpoint that has never called Connect sends nothing.
			if (url == null)
			{
				return;
			}
			// Targets are collected first, so the table lock is not held while each queue's lock
			// is taken.
			List<Communicator> targets = new List<Communicator>();
			lock (channels)
			{
				foreach (var r in channels[url])
				{
					Communicator c;
					if (r.TryGetTarget(out c) && c != this)
					{
						targets.Add(c);
					}
				}
			}
			foreach (var c in targets)
			{
				lock (c.commands) c.commands.Enqueue(json);
			}
		}
	}
}
