using System.IO;
using Microsoft.Data.Sqlite;
using UnityEngine;

/// <summary>
/// マスターDBの準備
/// </summary>
public static class SQLiteStartUp
{
	/// <summary>
	/// マスターDBのパス
	/// </summary>
	public static string DbPath
	{
		get { return Path.Combine(Application.persistentDataPath, "mast-DB.db"); }
	}

	/// <summary>
	/// マスターDBが無ければResources/Master/master.sqlから作る
	/// </summary>
	public static void SetUpDb()
	{
		if (File.Exists(DbPath))
		{
			return;
		}
		// Built under another name first, so a failed build never leaves a half-filled database.
		var work = DbPath + ".tmp";
		File.Delete(work);
		using (var connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = work, Pooling = false }.ToString()))
		{
			connection.Open();
			using (var command = connection.CreateCommand())
			{
				command.CommandText = Resources.Load<TextAsset>("Master/master").text;
				command.ExecuteNonQuery();
			}
		}
		File.Move(work, DbPath);
	}
}
