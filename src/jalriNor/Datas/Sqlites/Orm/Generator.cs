using System;
using System.Collections.Generic;
using Microsoft.Data.Sqlite;
using LitJson;
using UnityEngine;

namespace jalriNor.Datas.Sqlites.Orm
{
	/// <summary>
	/// Knows the tables of a model and where their seed rows come from. A subclass names each
	/// table in DeclareTables; Generate creates every table the database lacks and fills it with
	/// its seed rows in their order.
	/// </summary>
	public abstract class Generator
	{
		private class SeededTable
		{
			public TableInfo info;
			public string seedPath;
		}

		private List<SeededTable> tables;

		/// <summary>
		/// Calls Table once per table of the model.
		/// </summary>
		protected abstract void DeclareTables();

		/// <summary>
		/// Declares the table of T. Its seed rows are the TextAsset at seedPath (a Resources path):
		/// a JSON array with one object per row, keyed by column name.
		/// </summary>
		protected void Table<T>(string seedPath)
		{
			tables.Add(new SeededTable { info = TableInfo.Get(typeof(T)), seedPath = seedPath });
		}

		/// <summary>
		/// Creates each declared table missing from the database and inserts its seed rows, one
		/// transaction per table.
		/// </summary>
		public void Generate(SqliteConnection connection)
		{
			if (tables == null)
			{
				tables = new List<SeededTable>();
				DeclareTables();
			}
			for (int i = 0; i < tables.Count; i++)
			{
				SeededTable table = tables[i];
				if (TableExists(connection, table.info.name))
				{
					continue;
				}
				using (SqliteTransaction transaction = connection.BeginTransaction())
				{
					using (SqliteCommand create = connection.CreateCommand())
					{
						create.Transaction = transaction;
						create.CommandText = table.info.CreateSql();
						create.ExecuteNonQuery();
					}
					using (SqliteCommand insert = connection.CreateCommand())
					{
						insert.Transaction = transaction;
						insert.CommandText = table.info.InsertSql();
						List<object> rows = LoadSeed(table);
						for (int r = 0; r < rows.Count; r++)
						{
							table.info.Bind(insert, rows[r]);
							insert.ExecuteNonQuery();
						}
					}
					transaction.Commit();
				}
			}
		}

		private static bool TableExists(SqliteConnection connection, string name)
		{
			using (SqliteCommand command = connection.CreateCommand())
			{
				command.CommandText = "SELECT COUNT(*) FROM sqlite_master WHERE type = 'table' AND name = @name";
				command.Parameters.AddWithValue("@name", name);
				return Convert.ToInt64(command.ExecuteScalar()) > 0;
			}
		}

		private static List<object> LoadSeed(SeededTable table)
		{
			TextAsset asset = Resources.Load(table.seedPath) as TextAsset;
			JsonData data = JsonMapper.ToObject(asset.text);
			List<object> rows = new List<object>();
			for (int i = 0; i < data.Count; i++)
			{
				JsonData item = data[i];
				object row = Activator.CreateInstance(table.info.type, true);
				for (int c = 0; c < table.info.columns.Count; c++)
				{
					string column = table.info.columns[c].Name;
					if (item.ContainsKey(column))
					{
						TableInfo.SetValue(row, table.info.columns[c], JsonValue(item[column]));
					}
				}
				rows.Add(row);
			}
			return rows;
		}

		private static object JsonValue(JsonData value)
		{
			if (value.IsString)
			{
				return (string)value;
			}
			if (value.IsBoolean)
			{
				return (bool)value;
			}
			if (value.IsInt)
			{
				return (int)value;
			}
			return (double)value;
		}
	}
}
