using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Microsoft.Data.Sqlite;
using UnityEngine;

namespace jalriNor.Datas.Sqlites.Orm
{
	/// <summary>
	/// A SQLite database under Application.persistentDataPath, named by GetDbName. On opening,
	/// the generator creates every missing table and fills it with its seed rows. Each table is
	/// read once and its rows kept, so SelectAll returns the same instances, in table order, on
	/// every call; Update and InsertOrUpdate write a row by its primary key.
	/// </summary>
	public abstract class SqliteOrmModel
	{
		private string connectionString;
		private Dictionary<Type, IList> tableRows = new Dictionary<Type, IList>();

		protected SqliteOrmModel()
		{
			string path = Path.Combine(Application.persistentDataPath, GetDbName());
			connectionString = new SqliteConnectionStringBuilder { DataSource = path, Pooling = false }.ToString();
			using (SqliteConnection connection = Open())
			{
				NewGenerator().Generate(connection);
			}
		}

		protected abstract string GetDbName();

		protected abstract Generator NewGenerator();

		/// <summary>
		/// A new list holding the table's rows in table order; the rows are the same instances on
		/// every call.
		/// </summary>
		public List<T> SelectAll<T>()
		{
			return new List<T>(Rows<T>());
		}

		/// <summary>
		/// Writes every column of item to the stored row with the same primary key.
		/// </summary>
		public void Update<T>(T item)
		{
			Write<T>(item, TableInfo.Get(typeof(T)).UpdateSql(), false);
		}

		/// <summary>
		/// Writes item over the stored row with the same primary key, or adds it at the end.
		/// </summary>
		public void InsertOrUpdate<T>(T item)
		{
			Write<T>(item, TableInfo.Get(typeof(T)).InsertOrUpdateSql(), true);
		}

		private SqliteConnection Open()
		{
			SqliteConnection connection = new SqliteConnection(connectionString);
			connection.Open();
			return connection;
		}

		private List<T> Rows<T>()
		{
			IList rows;
			if (tableRows.TryGetValue(typeof(T), out rows))
			{
				return (List<T>)rows;
			}
			TableInfo info = TableInfo.Get(typeof(T));
			List<T> list = new List<T>();
			using (SqliteConnection connection = Open())
			using (SqliteCommand command = connection.CreateCommand())
			{
				command.CommandText = info.SelectSql();
				using (SqliteDataReader reader = command.ExecuteReader())
				{
					while (reader.Read())
					{
						list.Add((T)info.Read(reader));
					}
				}
			}
			tableRows.Add(typeof(T), list);
			return list;
		}

		/// <summary>
		/// Runs sql with item's columns as parameters, then puts item in the kept rows in place of
		/// the row with its key, or at the end when the sql inserts.
		/// </summary>
		private void Write<T>(T item, string sql, bool inserts)
		{
			TableInfo info = TableInfo.Get(typeof(T));
			using (SqliteConnection connection = Open())
			using (SqliteCommand command = connection.CreateCommand())
			{
				command.CommandText = sql;
				info.Bind(command, item);
				command.ExecuteNonQuery();
			}
			List<T> rows = Rows<T>();
			object key = info.GetKey(item);
			for (int i = 0; i < rows.Count; i++)
			{
				if (Equals(info.GetKey(rows[i]), key))
				{
					rows[i] = item;
					return;
				}
			}
			if (inserts)
			{
				rows.Add(item);
			}
		}
	}
}
