using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using ado;
using Xunit;

namespace cliext.Tests
{
    // SqlManager and SqlOperation on the SQL Server stand-in: the server is a temporary folder.
    public sealed unsafe class SqlManagerTests : IDisposable
    {
        private readonly string _server = Directory.CreateTempSubdirectory().FullName;
        /// <summary>
        /// SqlManager is reached only through static calls, so a fresh name per test keeps one
        /// test's connection apart from the others.
        /// </summary>
        private readonly string _name = Guid.NewGuid().ToString();

        public void Dispose()
        {
            // removeConnection of a name that was never added still returns 0, so this works for
            // tests that keep nothing. Removing comes first, so the connection is closed before
            // its database file is deleted.
            SqlManager.removeConnection(_name);
            Directory.Delete(_server, true);
        }

        private int CreateDatabase(string name, string database, ref string message)
        {
            string serverName = null;
            // The server name given back is dropped. Callers only see 0 or -1 and the message.
            return SqlManager.addConnectionForCreation(name, "Data Source=" + _server, ref serverName, database, ref message);
        }

        private int NonQuery(string statement)
        {
            string message = null;
            int rows = -1;
            // executeNonQuery writes the affected row count through the pointer, for example 2 for
            // the two-row INSERT below.
            Assert.Equal(0, SqlOperation.executeNonQuery(statement, SqlManager.getConnection(_name), ref message, &rows));
            return rows;
        }

        private static string[] ReadRow(string statement)
        {
            var fields = new StringList();
            // StringList's array can be longer than its count, so only the first _Mysize items
            // make up the row. A nonzero return, meaning no further row, a closed reader or a
            // failed statement, gives null.
            return SqlOperation.readData(statement, ref fields) == 0 ? fields._Myarray.Take(fields._Mysize).ToArray() : null;
        }

        [Fact]
        public void AddConnectionForCreationCreatesTheDatabaseAndKeepsItsConnection()
        {
            string serverName = null, message = null;

            // The connection is made to the server alone, and then "shop" is created on it. The
            // later connection naming Database=shop can only open if that database file now
            // exists.
            Assert.Equal(0, SqlManager.addConnectionForCreation(_name, "Data Source=" + _server, ref serverName, "shop", ref message));

            Assert.Equal(_server, serverName);
            Assert.Equal(ConnectionState.Open, SqlManager.getConnection(_name).State);
            string other = Guid.NewGuid().ToString();
            Assert.Equal(0, SqlManager.addConnection(other, $"Data Source={_server};Database=shop", ref serverName, ref message));
            SqlManager.removeConnection(other);
        }

        [Fact]
        public void AddConnectionForCreationFailsOnlyOnErrorsOtherThanAnExistingDatabase()
        {
            string message = null;
            Assert.Equal(0, CreateDatabase(Guid.NewGuid().ToString(), "shop", ref message));

            // Creating an existing database still returns 0 and keeps the connection, with only a
            // message. A server folder that does not exist, by contrast, gives -1 and keeps
            // nothing.
            Assert.Equal(0, CreateDatabase(_name, "shop", ref message));
            Assert.Contains("already exists", message);
            Assert.NotNull(SqlManager.getConnection(_name));

            string serverName = null, missing = Guid.NewGuid().ToString();
            Assert.Equal(-1, SqlManager.addConnectionForCreation(missing, "Data Source=" + Path.Combine(_server, "none"), ref serverName, "shop", ref message));
            Assert.Null(SqlManager.getConnection(missing));
        }

        [Fact]
        public void AddConnectionOpensAndKeepsTheConnectionUnderItsName()
        {
            string serverName = null, message = null;
            CreateDatabase(Guid.NewGuid().ToString(), "shop", ref message);

            // "Server" and "Initial Catalog" are the alternate keywords for the server and the
            // database.
            Assert.Equal(0, SqlManager.addConnection(_name, $"Server={_server};Initial Catalog=shop", ref serverName, ref message));

            Assert.Equal(_server, serverName);
            Assert.Equal(ConnectionState.Open, SqlManager.getConnection(_name).State);
        }

        [Fact]
        public void AddConnectionThatFailsGivesTheMessageAndKeepsNothing()
        {
            string serverName = null, message = null;

            // A database that cannot be opened gives -1 with a message naming it, leaves
            // serverName untouched, and keeps nothing under the name.
            Assert.Equal(-1, SqlManager.addConnection(_name, $"Data Source={_server};Database=missing", ref serverName, ref message));
            Assert.Contains("missing", message);
            Assert.Null(serverName);
            Assert.Null(SqlManager.getConnection(_name));

            Assert.Equal(-1, SqlManager.addConnection(_name, "Data Source=" + Path.Combine(_server, "none"), ref serverName, ref message));
            Assert.Null(SqlManager.getConnection(_name));
        }

        [Fact]
        public void ANameAlreadyKeptIsNotReplaced()
        {
            string serverName = null, message = null, otherServer = Directory.CreateTempSubdirectory().FullName;
            SqlManager.addConnection(_name, "Data Source=" + _server, ref serverName, ref message);

            // A second add under a name already kept fails, and the first connection, still
            // pointing at _server, stays.
            Assert.Equal(-1, SqlManager.addConnection(_name, "Data Source=" + otherServer, ref serverName, ref message));

            Assert.Equal(_server, SqlManager.getConnection(_name).DataSource);
            Directory.Delete(otherServer, true);
        }

        [Fact]
        public void RemoveConnectionClosesAndForgetsIt()
        {
            string serverName = null, message = null;
            SqlManager.addConnection(_name, "Data Source=" + _server, ref serverName, ref message);
            SqlConnection connection = SqlManager.getConnection(_name);

            Assert.Equal(0, SqlManager.removeConnection(_name));

            Assert.Equal(ConnectionState.Closed, connection.State);
            Assert.Null(SqlManager.getConnection(_name));
            // A second removal of the same name is not an error.
            Assert.Equal(0, SqlManager.removeConnection(_name));
        }

        [Fact]
        public void SchemaGivesTablesColumnCountsAndIndexColumns()
        {
            string message = null;
            CreateDatabase(_name, "shop", ref message);
            NonQuery("CREATE TABLE item (code TEXT, name TEXT, size INTEGER)");
            NonQuery("CREATE UNIQUE INDEX ux_item_code ON item (code)");
            NonQuery("CREATE INDEX ix_item_name ON item (name, size)");

            var tables = new StringList();
            Assert.Equal(0, SqlManager.databaseGetTableNames(_name, ref tables));
            Assert.Equal(new[] { "item" }, tables._Myarray.Take(tables._Mysize));

            int columns = 0;
            Assert.Equal(0, SqlManager.databaseGetColumnsCount(_name, "item", &columns));
            Assert.Equal(3, columns);

            var indexes = new IndexInfoList();
            Assert.Equal(0, SqlManager.databaseGetIndexInfoForTable(_name, "item", ref indexes));
            // Index columns come sorted by index name, then position. The two-column index gives
            // one entry per column, with ordinals 1 and 2, and only ux_item_code is unique.
            Assert.Equal(new[] { "ix_item_name name 1 False", "ix_item_name size 2 False", "ux_item_code code 1 True" },
                indexes._Myarray.Take(indexes._Mysize).Select(i => $"{i.iName} {i.cName} {i.ordinal_pos} {i.unique}"));
        }

        [Fact]
        public void SchemaOfAnUnknownConnectionGivesMinusOne()
        {
            var tables = new StringList();
            var indexes = new IndexInfoList();
            int columns = 0;

            // Every schema call on a name that is not kept returns -1 without touching its output.
            Assert.Equal(-1, SqlManager.databaseGetTableNames(_name, ref tables));
            Assert.Equal(-1, SqlManager.databaseGetColumnsCount(_name, "item", &columns));
            Assert.Equal(-1, SqlManager.databaseGetIndexInfoForTable(_name, "item", ref indexes));
        }

        [Fact]
        public void StatementsRunAndReadersGiveRowsUntilClosed()
        {
            string message = null;
            CreateDatabase(_name, "shop", ref message);
            NonQuery("CREATE TABLE stock (name TEXT, amount INTEGER)");
            Assert.Equal(2, NonQuery("INSERT INTO stock VALUES ('nail', 40), ('screw', NULL)"));
            const string select = "SELECT name, amount FROM stock ORDER BY name";

            Assert.Equal(0, SqlOperation.executeReader(select, SqlManager.getConnection(_name), ref message));
            Assert.Equal(new[] { "nail", "40" }, ReadRow(select));
            // The NULL amount is read as an empty string. After the last row, readData gives null.
            Assert.Equal(new[] { "screw", "" }, ReadRow(select));
            Assert.Null(ReadRow(select));

            // Running the same statement again starts a fresh reader from the first row.
            // closeReader ends it early, after which no more rows come.
            Assert.Equal(0, SqlOperation.executeReader(select, SqlManager.getConnection(_name), ref message));
            Assert.Equal(new[] { "nail", "40" }, ReadRow(select));
            Assert.Equal(0, SqlOperation.closeReader(select));
            Assert.Null(ReadRow(select));
        }

        [Fact]
        public void StatementsThatFailGiveMinusOneAndTheMessage()
        {
            string message = null;
            int rows = 0;
            CreateDatabase(_name, "shop", ref message);

            Assert.Equal(-1, SqlOperation.executeNonQuery("DELETE FROM nowhere", SqlManager.getConnection(_name), ref message, &rows));
            Assert.Contains("nowhere", message);
            message = null;
            Assert.Equal(-1, SqlOperation.executeReader("SELECT * FROM nowhere", SqlManager.getConnection(_name), ref message));
            Assert.Contains("nowhere", message);
            // readData on a statement whose reader never opened gives null as well.
            Assert.Null(ReadRow("SELECT * FROM nowhere"));
        }
    }
}
