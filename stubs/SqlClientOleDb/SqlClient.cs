// Stand-in for System.Data.SqlClient: SQL Server cannot run here. The connection string's server
// ("Data Source" or "Server") is a folder on this machine, and each database is a SQLite file in it,
// picked by "Database" or "Initial Catalog" (master when none is given). Only the members that
// 001_cliext/src calls are here; the work is handed to Microsoft.Data.Sqlite.
using System.Data.Common;
using System.Data.StandIns;
using System.IO;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace System.Data.SqlClient
{
    public class SqlConnection
    {
        private readonly string _Database;
        internal SqliteConnection _Sqlite;

        /// <summary>
        /// The real SqlConnection throws ArgumentException on an unknown connection-string keyword.
        /// Here any keyword is accepted, and every keyword other than these four is ignored.
        /// </summary>
        public SqlConnection(string connectionString)
        {
            var builder = new DbConnectionStringBuilder { ConnectionString = connectionString };
            DataSource = Value(builder, "Data Source") ?? Value(builder, "Server");
            _Database = Value(builder, "Database") ?? Value(builder, "Initial Catalog") ?? "master";
        }

        private static string Value(DbConnectionStringBuilder builder, string keyword)
        {
            return builder.TryGetValue(keyword, out object value) ? (string)value : null;
        }

        public string DataSource { get; }

        public ConnectionState State
        {
            get { return _Sqlite == null ? ConnectionState.Closed : _Sqlite.State; }
        }

        internal string DatabaseFile(string database)
        {
            return Path.Combine(DataSource, database + ".sqlite");
        }

        public void Open()
        {
            if (!Directory.Exists(DataSource))
                throw new SqlException(53, 0, "The server was not found or was not accessible: '" + DataSource + "'.");
            bool master = string.Equals(_Database, "master", StringComparison.OrdinalIgnoreCase);
            if (!master && !File.Exists(DatabaseFile(_Database)))
                throw new SqlException(4060, 1, "Cannot open database \"" + _Database + "\" requested by the login. The login failed.");
            _Sqlite = SqliteCatalog.Open(DatabaseFile(_Database), SqliteOpenMode.ReadWriteCreate);
        }

        public void Close()
        {
            _Sqlite?.Close();
        }

        /// <summary>
        /// Only Tables, Columns and IndexColumns are answered here, and Tables ignores every
        /// restriction. The real SqlConnection filters Tables by its restrictions and also serves
        /// other collections, such as Indexes and Views, which throw here.
        /// </summary>
        public DataTable GetSchema(string collectionName, string[] restrictionValues = null)
        {
            string table = restrictionValues?[2];
            switch (collectionName.ToUpperInvariant())
            {
                case "TABLES": return SqliteCatalog.Tables(_Sqlite, _Database, "dbo", "BASE TABLE");
                case "COLUMNS": return SqliteCatalog.Columns(_Sqlite, table);
                case "INDEXCOLUMNS": return SqliteCatalog.IndexColumns(_Sqlite, table);
                default: throw new ArgumentException("The requested collection (" + collectionName + ") is not defined.");
            }
        }
    }

    public class SqlCommand
    {
        private static readonly Regex CreateDatabase = new Regex(@"^\s*CREATE\s+DATABASE\s+\[((?:[^\]]|\]\])*)\]\s*;?\s*$", RegexOptions.IgnoreCase);
        private static readonly Regex SysIndexes = new Regex(@"\bFROM\s+sys\.indexes\b", RegexOptions.IgnoreCase);
        private readonly SqlConnection _Connection;
        private readonly SqliteCommand _Command;

        public SqlCommand(string cmdText, SqlConnection connection)
        {
            _Connection = connection;
            _Command = new SqliteCommand(cmdText);
        }

        public SqliteParameterCollection Parameters
        {
            get { return _Command.Parameters; }
        }

        private SqliteCommand Command()
        {
            _Command.Connection = _Connection._Sqlite;
            return _Command;
        }

        /// <summary>
        /// CREATE DATABASE [name] makes the database's file, as SQL Server makes its data file.
        /// </summary>
        public int ExecuteNonQuery()
        {
            Match create = CreateDatabase.Match(_Command.CommandText);
            if (!create.Success)
                return Command().ExecuteNonQuery();
            string database = create.Groups[1].Value.Replace("]]", "]");
            string file = _Connection.DatabaseFile(database);
            if (File.Exists(file))
                throw new SqlException(1801, 3, "Database '" + database + "' already exists. Choose a different database name.");
            File.Create(file).Dispose();
            return -1;
        }

        public SqlDataReader ExecuteReader()
        {
            return new SqlDataReader(Command().ExecuteReader());
        }

        /// <summary>
        /// A query on sys.indexes by @indexName and @tableName is answered from SQLite's index list,
        /// with is_unique as a bool, as SQL Server's bit column reads.
        /// </summary>
        public object ExecuteScalar()
        {
            if (!SysIndexes.IsMatch(_Command.CommandText))
                return Command().ExecuteScalar();
            // The whole statement is replaced by this fixed query, so any other columns or
            // conditions in it are dropped, and the command keeps the new text afterwards. The
            // real SqlCommand runs the statement as written.
            _Command.CommandText = "SELECT \"unique\" FROM pragma_index_list(@tableName) WHERE name = @indexName";
            object isUnique = Command().ExecuteScalar();
            return isUnique == null ? null : (object)Convert.ToBoolean(isUnique);
        }
    }

    public class SqlDataReader
    {
        private readonly SqliteDataReader _Reader;

        internal SqlDataReader(SqliteDataReader reader)
        {
            _Reader = reader;
        }

        public int FieldCount
        {
            get { return _Reader.FieldCount; }
        }

        public object this[int i]
        {
            get { return _Reader.GetValue(i); }
        }

        public bool IsClosed
        {
            get { return _Reader.IsClosed; }
        }

        public bool Read()
        {
            return _Reader.Read();
        }

        public void Close()
        {
            _Reader.Close();
        }
    }

    public class SqlException : DbException
    {
        internal SqlException(int number, byte state, string message)
            : base(message)
        {
            Number = number;
            State = state;
        }

        public int Number { get; }
        public byte State { get; }
    }
}
