// Shared by the stand-ins for System.Data.SqlClient and System.Data.OleDb: opens the SQLite file
// that stands in for a database, and reads its catalog into schema tables.
using System;
using System.Data;
using Microsoft.Data.Sqlite;

namespace System.Data.StandIns
{
    internal static class SqliteCatalog
    {
        public static SqliteConnection Open(string file, SqliteOpenMode mode)
        {
            var builder = new SqliteConnectionStringBuilder { DataSource = file, Mode = mode, Pooling = false };
            var connection = new SqliteConnection(builder.ToString());
            connection.Open();
            return connection;
        }

        /// <summary>
        /// User tables and views; base tables are named by the provider's own word for them.
        /// </summary>
        public static DataTable Tables(SqliteConnection connection, string catalog, string schema, string baseTableType)
        {
            // TABLE_CATALOG and TABLE_SCHEMA only echo the caller's arguments on every row; they
            // are not read from the file.
            return Load(connection,
                "SELECT @p0 AS TABLE_CATALOG, @p1 AS TABLE_SCHEMA, name AS TABLE_NAME, " +
                "CASE type WHEN 'view' THEN 'VIEW' ELSE @p2 END AS TABLE_TYPE FROM sqlite_master " +
                "WHERE type IN ('table', 'view') AND name NOT LIKE 'sqlite!_%' ESCAPE '!' ORDER BY name",
                catalog, schema, baseTableType);
        }

        public static DataTable Columns(SqliteConnection connection, string table)
        {
            return Load(connection,
                "SELECT @p0 AS TABLE_NAME, name AS COLUMN_NAME, cid + 1 AS ORDINAL_POSITION, type AS DATA_TYPE " +
                "FROM pragma_table_info(@p0) ORDER BY cid",
                table);
        }

        /// <summary>
        /// A row per index column, of the one table named or, for null, of every table. COLLATION
        /// is 1 for ascending and 2 for descending.
        /// </summary>
        public static DataTable IndexColumns(SqliteConnection connection, string table)
        {
            DataTable indexColumns = Load(connection,
                "SELECT m.name AS TABLE_NAME, il.name AS INDEX_NAME, ii.name AS COLUMN_NAME, " +
                "ii.seqno + 1 AS ORDINAL_POSITION, il.\"unique\" AS \"UNIQUE\", " +
                "CASE ii.\"desc\" WHEN 1 THEN 2 ELSE 1 END AS COLLATION " +
                "FROM sqlite_master m JOIN pragma_index_list(m.name) il JOIN pragma_index_xinfo(il.name) ii " +
                "WHERE m.type = 'table' AND ii.key = 1 AND (@p0 IS NULL OR m.name = @p0) " +
                "ORDER BY m.name, il.name, ii.seqno",
                table);
            foreach (DataRow row in indexColumns.Rows)
            {
                row["UNIQUE"] = Convert.ToBoolean(row["UNIQUE"]);
            }
            return indexColumns;
        }

        private static DataTable Load(SqliteConnection connection, string sql, params object[] values)
        {
            using (SqliteCommand command = connection.CreateCommand())
            {
                command.CommandText = sql;
                for (int i = 0; i < values.Length; i++)
                {
                    command.Parameters.AddWithValue("@p" + i, values[i] ?? DBNull.Value);
                }
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    var table = new DataTable();
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        // Every column is typed object here, unlike the providers' own schema
                        // tables, whose columns have specific types.
                        table.Columns.Add(reader.GetName(i), typeof(object));
                    }
                    var row = new object[reader.FieldCount];
                    while (reader.Read())
                    {
                        reader.GetValues(row);
                        table.Rows.Add(row);
                    }
                    return table;
                }
            }
        }
    }
}
