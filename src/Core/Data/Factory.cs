/*
 * Keeps the named templates loaded by Setup and builds new nodes from them; Setup must run before
 * Generate looks a template up by name.
 */
using System;
using System.Collections.Generic;
using Core.Data.BaseData;
using UniRx;

namespace Core.Data
{
	/// <summary>
	/// データマップ（リソース）に書かれた雛形から節を作る
	/// </summary>
	public class Factory : Utility.Singleton<Factory>
	{
		private Dictionary<string, Template> templates = new Dictionary<string, Template>();

		public bool IsSetup { get; private set; }

		public IObservable<Unit> Setup(string mapName)
		{
			templates = Template.Load(mapName);
			IsSetup = true;
			return Observable.Return(Unit.Default);
		}

		/// <summary>
		/// 雛形から新しい節を作る
		/// </summary>
		public Object Generate(string templateName, int n)
		{
			// An unknown template name throws KeyNotFoundException.
			return templates[templateName].Create();
		}
	}
}
