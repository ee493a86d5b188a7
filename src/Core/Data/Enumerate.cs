/*
 * Holds the number-to-name tables for elements and races, loaded synchronously from a JSON
 * resource whose top level must contain "Element" and "Race". Setup returns an already completed
 * observable so it can be chained with other setup steps.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UniRx;

namespace Core.Data
{
	/// <summary>
	/// 属性・種族などの番号と名前の表（リソースのマップから読む）
	/// </summary>
	public class Enumerate : Utility.Singleton<Enumerate>
	{
		public bool IsSetup { get; private set; }

		public Dictionary<int, string> Element { get; private set; } = new Dictionary<int, string>();

		public Dictionary<int, string> Race { get; private set; } = new Dictionary<int, string>();

		public IObservable<Unit> Setup(string mapName)
		{
			// A missing key in the map makes the indexers below throw before IsSetup is set.
			var map = JsonConvert.DeserializeObject<Dictionary<string, Dictionary<int, string>>>(UnityEngine.Resources.Load<UnityEngine.TextAsset>(mapName).text);
			Element = map["Element"];
			Race = map["Race"];
			IsSetup = true;
			return Observable.Return(Unit.Default);
		}
	}
}
