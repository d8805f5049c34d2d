// Stand-in for System.Data.OleDb: the Access (Jet/ACE) engine cannot run here, and the served
// System.Data.OleDb works on Windows only. "Data Source" in the connection string is the path of a
// SQLite file standing in for the .mdb/.accdb. Only the members that 001_cliext/src calls are here;
// the work is handed to Microsoft.Data.Sqlite.
using System.Data.Common;
using System.Data.StandIns;
using System.IO;
using Microsoft.Data.Sqlite;

namespace System.Data.OleDb
{
    public class OleDbConnection
    {
        private SqliteConnection _Sqlite;

        public OleDbConnection(string connectionString)
        {
            var builder = new DbConnectionStringBuilder { ConnectionString = connectionString };
            DataSource = builder.TryGetValue("Data Source", out object source) ? (string)source : "";
        }

        public string DataSource { get; }

        public ConnectionState State
        {
            get { return _Sqlite == null ? ConnectionState.Closed : _Sqlite.State; }
        }

        public void Open()
        {
            if (!File.Exists(DataSource))
                throw new FileNotFoundException("Could not find file '" + DataSource + "'.", DataSource);
            _Sqlite = SqliteCatalog.Open(DataSource, SqliteOpenMode.ReadWrite);
        }

        public void Close()
        {
            _Sqlite?.Close();
        }

        /// <summary>
        /// Columns takes the table from the third restriction; Indexes lists every table's.
        /// </summary>
        public DataTable GetSchema(string collectionName, string[] restrictionValues = null)
        {
            switch (collectionName.ToUpperInvariant())
            {
                case "TABLES": return SqliteCatalog.Tables(_Sqlite, null, null, "TABLE");
                case "COLUMNS": return SqliteCatalog.Columns(_Sqlite, restrictionValues?[2]);
                case "INDEXES": return SqliteCatalog.IndexColumns(_Sqlite, null);
                default: throw new ArgumentException("The requested collection (" + collectionName + ") is not defined.");
            }
        }
    }
}
