using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using Microsoft.Data.Sqlite;
using jalriNor.Datas.Sqlites.Orm.Attributes;

namespace jalriNor.Datas.Sqlites.Orm
{
	/// <summary>
	/// How a row class maps onto its table: the table is named after the class, every public
	/// instance field not marked Ignore is a column, and the IsPrimaryKey field is the key.
	/// string is TEXT, int and long INTEGER, bool INTEGER 0/1, float and double REAL.
	/// </summary>
	internal class TableInfo
	{
		private static Dictionary<Type, TableInfo> sInfos = new Dictionary<Type, TableInfo>();

		public static TableInfo Get(Type type)
		{
			TableInfo info;
			if (!sInfos.TryGetValue(type, out info))
			{
				info = new TableInfo(type);
				sInfos.Add(type, info);
			}
			return info;
		}

		public readonly Type type;
		public readonly string name;
		public readonly List<FieldInfo> columns = new List<FieldInfo>();
		public readonly FieldInfo primaryKey;

		private TableInfo(Type type)
		{
			this.type = type;
			name = type.Name;
			foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				ColumnAttribute column = (ColumnAttribute)Attribute.GetCustomAttribute(field, typeof(ColumnAttribute));
				if (column != null && column.Ignore)
				{
					continue;
				}
				columns.Add(field);
				if (column != null && column.IsPrimaryKey)
				{
					primaryKey = field;
				}
			}
		}

		public string CreateSql()
		{
			StringBuilder sql = new StringBuilder();
			sql.Append("CREATE TABLE \"").Append(name).Append("\" (");
			for (int i = 0; i < columns.Count; i++)
			{
				if (i > 0)
				{
					sql.Append(", ");
				}
				sql.Append('"').Append(columns[i].Name).Append("\" ").Append(SqlType(columns[i].FieldType));
				if (columns[i] == primaryKey)
				{
					sql.Append(" PRIMARY KEY");
				}
			}
			sql.Append(")");
			return sql.ToString();
		}

		public string SelectSql()
		{
			return "SELECT " + ColumnList() + " FROM \"" + name + "\" ORDER BY rowid";
		}

		public string InsertSql()
		{
			return "INSERT INTO \"" + name + "\" (" + ColumnList() + ") VALUES (" + ParameterList() + ")";
		}

		public string UpdateSql()
		{
			StringBuilder sql = new StringBuilder();
			sql.Append("UPDATE \"").Append(name).Append("\" SET ");
			bool first = true;
			for (int i = 0; i < columns.Count; i++)
			{
				if (columns[i] == primaryKey)
				{
					continue;
				}
				if (!first)
				{
					sql.Append(", ");
				}
				first = false;
				sql.Append('"').Append(columns[i].Name).Append("\" = @p").Append(i);
			}
			sql.Append(" WHERE \"").Append(primaryKey.Name).Append("\" = @p").Append(columns.IndexOf(primaryKey));
			return sql.ToString();
		}

		/// <summary>
		/// An upsert that keeps the row's place (rowid) when the key is already stored.
		/// </summary>
		public string InsertOrUpdateSql()
		{
			StringBuilder sql = new StringBuilder(InsertSql());
			sql.Append(" ON CONFLICT(\"").Append(primaryKey.Name).Append("\") DO UPDATE SET ");
			bool first = true;
			for (int i = 0; i < columns.Count; i++)
			{
				if (columns[i] == primaryKey)
				{
					continue;
				}
				if (!first)
				{
					sql.Append(", ");
				}
				first = false;
				sql.Append('"').Append(columns[i].Name).Append("\" = excluded.\"").Append(columns[i].Name).Append('"');
			}
			return sql.ToString();
		}

		/// <summary>
		/// Binds every column of row as @p0, @p1, … in column order.
		/// </summary>
		public void Bind(SqliteCommand command, object row)
		{
			command.Parameters.Clear();
			for (int i = 0; i < columns.Count; i++)
			{
				object value = columns[i].GetValue(row);
				if (value is bool)
				{
					value = (bool)value ? 1 : 0;
				}
				command.Parameters.AddWithValue("@p" + i, value ?? DBNull.Value);
			}
		}

		/// <summary>
		/// Builds a row from a reader positioned on a row of SelectSql.
		/// </summary>
		public object Read(SqliteDataReader reader)
		{
			object row = Activator.CreateInstance(type, true);
			for (int i = 0; i < columns.Count; i++)
			{
				SetValue(row, columns[i], reader.IsDBNull(i) ? null : reader.GetValue(i));
			}
			return row;
		}

		public object GetKey(object row)
		{
			return primaryKey.GetValue(row);
		}

		/// <summary>
		/// Stores value in field, converted to the field's type (numbers and text are converted
		/// with the invariant culture; 0 is false and any other number true).
		/// </summary>
		public static void SetValue(object row, FieldInfo field, object value)
		{
			Type fieldType = field.FieldType;
			if (value == null)
			{
				field.SetValue(row, fieldType.IsValueType ? Activator.CreateInstance(fieldType) : null);
				return;
			}
			field.SetValue(row, Convert.ChangeType(value, fieldType, CultureInfo.InvariantCulture));
		}

		private static string SqlType(Type type)
		{
			if (type == typeof(int) || type == typeof(long) || type == typeof(bool))
			{
				return "INTEGER";
			}
			if (type == typeof(float) || type == typeof(double))
			{
				return "REAL";
			}
			return "TEXT";
		}

		private string ColumnList()
		{
			StringBuilder list = new StringBuilder();
			for (int i = 0; i < columns.Count; i++)
			{
				if (i > 0)
				{
					list.Append(", ");
				}
				list.Append('"').Append(columns[i].Name).Append('"');
			}
			return list.ToString();
		}

		private string ParameterList()
		{
			StringBuilder list = new StringBuilder();
			for (int i = 0; i < columns.Count; i++)
			{
				if (i > 0)
				{
					list.Append(", ");
				}
				list.Append("@p").Append(i);
			}
			return list.ToString();
		}
	}
}
