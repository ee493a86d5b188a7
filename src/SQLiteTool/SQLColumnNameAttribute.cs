/*
 * Names the result column that Utility.Get writes into the marked field.
 */
using System;

namespace SQLiteTool
{
	/// <summary>
	/// フィールドに対応するテーブルのカラム名
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class SQLColumnNameAttribute : Attribute
	{
		public string Name { get; private set; }

		public SQLColumnNameAttribute(string name)
		{
			Name = name;
		}
	}
}
