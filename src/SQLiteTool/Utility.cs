/*
 * Reads and writes the master SQLite database at SQLiteStartUp.DbPath. Get runs a query and maps
 * each row onto a new T by matching column names to fields tagged with SQLColumnNameAttribute,
 * converting each value through ToValue. Insert upserts a batch of column-to-value rows inside one
 * transaction. Both open a fresh unpooled connection per call and log failures to the Unity
 * console instead of throwing them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Microsoft.Data.Sqlite;
using UnityEngine;

namespace SQLiteTool
{
	/// <summary>
	/// マスターDBの読み書き
	/// </summary>
	public static class Utility
	{
		/// <summary>
		/// 既存のマスターDBを開く (無ければ失敗する)
		/// </summary>
		internal static SqliteConnection Open(SqliteOpenMode mode = SqliteOpenMode.ReadWrite)
		{
			// With pooling off, disposing the connection really closes the database file.
			var builder = new SqliteConnectionStringBuilder { DataSource = SQLiteStartUp.DbPath, Mode = mode, Pooling = false };
			var connection = new SqliteConnection(builder.ToString());
			connection.Open();
			return connection;
		}

		/// <summary>
		/// SQLの結果をSQLColumnNameの付いたフィールドに詰めて返す. 失敗時はnull
		/// </summary>
		public static List<T> Get<T>(string sql) where T : class, new()
		{
			// Only public instance fields are considered. Two fields tagged with the same column
			// name make ToDictionary throw here, outside the try, so that exception reaches the
			// caller.
			var fields = typeof(T).GetFields()
				.Where(f => f.GetCustomAttribute<SQLColumnNameAttribute>() != null)
				.ToDictionary(f => f.GetCustomAttribute<SQLColumnNameAttribute>().Name);
			try
			{
				using (var connection = Open())
				using (var command = connection.CreateCommand())
				{
					command.CommandText = sql;
					using (var reader = command.ExecuteReader())
					{
						var list = new List<T>();
						while (reader.Read())
						{
							var row = new T();
							for (int i = 0; i < reader.FieldCount; i++)
							{
								FieldInfo field;
								// Columns with no matching field, and NULL values, are skipped,
								// leaving that field at the default from new T().
								if (fields.TryGetValue(reader.GetName(i), out field) && !reader.IsDBNull(i))
								{
									field.SetValue(row, ToValue(reader.GetValue(i), field.FieldType));
								}
							}
							list.Add(row);
						}
						return list;
					}
				}
			}
			catch (Exception e)
			{
				Debug.LogError(e.Message);
				// Any failure, including a conversion error in a single row, discards the rows
				// read so far and returns null rather than an empty list.
				return null;
			}
		}

		static object ToValue(object value, Type type)
		{
			// Nullable field types convert to their underlying type. NULL values never reach this
			// method.
			type = Nullable.GetUnderlyingType(type) ?? type;
			if (type == typeof(bool))
			{
				// SQLite has no boolean type, so integers map to bool: 0 is false and anything
				// else is true.
				return Convert.ToInt64(value, CultureInfo.InvariantCulture) != 0;
			}
			if (type == typeof(DateTime))
			{
				// Dates stored as text are parsed with the invariant culture.
				return DateTime.Parse(Convert.ToString(value, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
			}
			return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// 行ごとに「カラム名→値」を登録する. 同じキーの行は置き換える
		/// </summary>
		public static void Insert(string table, List<Dictionary<string, string>> rows)
		{
			try
			{
				using (var connection = Open())
				using (var transaction = connection.BeginTransaction())
				{
					foreach (var row in rows)
					{
						using (var command = connection.CreateCommand())
						{
							var keys = row.Keys.ToList();
							// Column names are quoted and values go through $p0, $p1… parameters.
							// Example: keys id and name give INSERT OR REPLACE INTO t
							// ("id","name") VALUES ($p0,$p1);.
							command.CommandText = string.Format("INSERT OR REPLACE INTO {0} ({1}) VALUES ({2});", table,
								string.Join(",", keys.Select(k => "\"" + k + "\"")), string.Join(",", keys.Select((k, i) => "$p" + i)));
							for (int i = 0; i < keys.Count; i++)
							{
								// A null string value is bound as SQL NULL.
								command.Parameters.AddWithValue("$p" + i, (object)row[keys[i]] ?? DBNull.Value);
							}
							command.ExecuteNonQuery();
						}
					}
					// Commit is reached only after every row succeeds. An exception disposes the
					// transaction uncommitted, so no row from the batch is kept.
					transaction.Commit();
				}
			}
			catch (Exception e)
			{
				Debug.LogError(e.Message);
			}
		}
	}
}
