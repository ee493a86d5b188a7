using UnityEngine;

namespace LANLEDOR.List
{
	/// <summary>
	/// 項目をタイル状に column 個ずつ並べる ListLight
	/// </summary>
	public class TileListLight : ListLight
	{
		[SerializeField]
		private int column = 4;

		protected override int Columns
		{
			get { return column; }
		}
	}
}
