// Stand-in for BDFramework's config queries (BDFramework.Sql): the config tables come from the
// SQL script Resources/LocalDB.sql, loaded into an in-memory SQLite database (Microsoft.Data.Sqlite).
// A query names its table by the row class (cfg_school …) and keeps the game's WHERE text as given;
// array columns hold JSON text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;
using BDFramework.ResourceMgr;
using Microsoft.Data.Sqlite;

namespace BDFramework.Sql
{
    public static class SqliteHelper
    {
        static SQLiteService db;

        public static SQLiteService DB => db ?? (db = new SQLiteService(Path.Combine(BResources.Root, "LocalDB.sql")));
    }

    public class SQLiteService
    {
        readonly SqliteConnection connection;

        internal SQLiteService(string script)
        {
            connection = new SqliteConnection("Data Source=:memory:");
            connection.Open();
            using (SqliteCommand command = connection.CreateCommand())
            {
                command.CommandText = File.ReadAllText(script);
                command.ExecuteNonQuery();
            }
        }

        public TableQueryForILRuntime GetTableRuntime() => new TableQueryForILRuntime(connection);
    }

    public class TableQueryForILRuntime
    {
        readonly SqliteConnection connection;
        readonly List<string> conditions = new List<string>();

        internal TableQueryForILRuntime(SqliteConnection connection) => this.connection = connection;

        public TableQueryForILRuntime Where(string where)
        {
            conditions.Add(where);
            return this;
        }

        public TableQueryForILRuntime And => this;

        /// <summary>The first matching row, or null.</summary>
        public T From<T>(string selection) where T : new()
        {
            List<T> rows = FromAll<T>(selection);
            return rows.Count > 0 ? rows[0] : default;
        }

        /// <summary>Every matching row, in the table's order.</summary>
        public List<T> FromAll<T>(string selection) where T : new()
        {
            List<T> rows = new List<T>();
            using (SqliteCommand command = connection.CreateCommand())
            {
                command.CommandText = "SELECT " + selection + " FROM " + typeof(T).Name
                    + (conditions.Count > 0 ? " WHERE " + string.Join(" AND ", conditions) : "");
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        T row = new T();
                        for (int i = 0; i < reader.FieldCount; i++)
                        {
                            Set(row, reader.GetName(i), reader.GetValue(i));
                        }
                        rows.Add(row);
                    }
                }
            }
            return rows;
        }

        static void Set(object row, string column, object value)
        {
            PropertyInfo property = row.GetType().GetProperty(column);
            FieldInfo field = row.GetType().GetField(column);
            Type type = property?.PropertyType ?? field?.FieldType;
            if (type == null || value is DBNull)
            {
                return;
            }
            object converted = type.IsArray
                ? JsonSerializer.Deserialize((string)value, type)
                : Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            if (property != null)
            {
                property.SetValue(row, converted);
            }
            else
            {
                field.SetValue(row, converted);
            }
        }
    }
}
