using UnityEngine;

/// <summary>
/// 項目をタイル状に column 個ずつ並べる FlexibleContent
/// </summary>
public class FlexibleTileContent : FlexibleContent
{
	[SerializeField]
	private int column = 4;

	protected override int Columns
	{
		get { return column; }
	}
}
