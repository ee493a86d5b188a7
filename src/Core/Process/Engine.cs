/*
 * Builds named processes of steps from a JSON resource and runs them one step at a time, with each
 * step's result deciding whether to go on, wait for a command or switch process. The current
 * process, the step index and the pause flag persist across Processing calls. One ProcessingParam,
 * holding the communicator, the next process name and any handed-over arguments, is shared by
 * every step. Setup must run before Processing.
 */
using System;
using System.Collections.Generic;
using Core.Command.Communication;
using Core.DependencyInjection;
using Newtonsoft.Json.Linq;
using UniRx;

namespace Core.Process
{
	/// <summary>
	/// 処理マップ（リソースのJSON）に書かれた処理を、段ごとに進めるエンジン。
	/// {"start":名前, "processes":{名前:{"next":名前, "steps":[{"type":型名, "args":{名前:値}, "instances":[{"type":型名, "args":{..}}]}]}}}
	/// </summary>
	public class Engine
	{
		private class Process
		{
			public string next;
			public List<Behavior> steps = new List<Behavior>();
		}

		private readonly Dictionary<string, Process> processes = new Dictionary<string, Process>();
		private readonly ProcessingParam param = new ProcessingParam();
		private Process current;
		private int index;
		private bool paused;

		/// <summary>
		/// マップを読んで段を作り、URLに端点をつなぐ。最初の処理から始める
		/// </summary>
		public IObservable<Unit> Setup(string diMapName, string url)
		{
			var map = JObject.Parse(UnityEngine.Resources.Load<UnityEngine.TextAsset>(diMapName).text);
			foreach (var p in ((JObject)map["processes"]).Properties())
			{
				var process = new Process { next = (string)p.Value["next"] };
				foreach (JObject step in p.Value["steps"])
				{
					process.steps.Add((Behavior)Create(step));
				}
				processes[p.Name] = process;
			}
			param.communicator = Communicator.CreateLocalCommunicator();
			param.communicator.Connect(url);
			Start((string)map["start"]);
			return Observable.Return(Unit.Default);
		}

		/// <summary>
		/// 型名の物を作り、引数と中に入れる物を注入する
		/// </summary>
		internal static object Create(JObject def)
		{
			string typeName = (string)def["type"];
			// An unknown type name leaves type null, and Activator.CreateInstance then throws.
			Type type = Type.GetType(typeName) ?? typeof(Engine).Assembly.GetType(typeName);
			object obj = Activator.CreateInstance(type);
			var target = obj as IObject;
			if (target == null)
			{
				return obj;
			}
			var args = new Arguments();
			var argsDef = def["args"] as JObject;
			if (argsDef != null)
			{
				foreach (var a in argsDef.Properties())
				{
					// JSON integers become Integer values; every other token becomes a String of
					// its text, so true or 1.5 arrive as text.
					args.SetValue(a.Name, Data.Value.Object.Create(a.Value.Type == JTokenType.Integer ? "Integer" : "String", a.Value.ToString()));
				}
			}
			target.ArgumentsInjection(args);
			var instances = def["instances"] as JArray;
			if (instances != null)
			{
				for (int i = 0; i < instances.Count; i++)
				{
					// Instances are named "0", "1" and so on by position, and are built by the
					// same rules.
					target.InstanceInjection(i.ToString(), Create((JObject)instances[i]));
				}
			}
			return obj;
		}

		private void Start(string name)
		{
			// An empty or null name stops the engine; an unknown name throws from the dictionary.
			current = string.IsNullOrEmpty(name) ? null : processes[name];
			index = 0;
			paused = false;
			if (current != null)
			{
				foreach (var step in current.steps)
				{
					if (param.arguments != null)
					{
						step.ArgumentsInjection(param.arguments);
					}
					step.Setup();
				}
			}
		}

		/// <summary>
		/// 止まっていなければ段を進める。止まった段は命令が届いてから呼び直す。
		/// 段が次の処理と引数を決めて終えたら、その処理の段へ引数を渡して始める
		/// </summary>
		public void Processing()
		{
			while (current != null)
			{
				// After a Break, the same step is retried only once a command is waiting; the
				// index is not advanced.
				if (paused && !param.communicator.HasCommand)
				{
					return;
				}
				paused = false;
				var step = current.steps[index];
				switch (step.Processing(param))
				{
					case Behavior.ProcessResult.Break:
						paused = true;
						return;
					case Behavior.ProcessResult.Finish:
						string next = param.nextProcess;
						// The name is cleared before Start so it is not reused, and the arguments
						// are cleared only after Start has injected them into the new process's
						// steps.
						param.nextProcess = null;
						Start(next);
						param.arguments = null;
						return;
					default:
						if (++index >= current.steps.Count)
						{
							// 最後の段まで済んだら、処理の next へ（次のフレームから）
							Start(current.next);
							return;
						}
						break;
				}
			}
		}
	}
}
