/*
 * Tests adoAccessManager and AccessOperation against a SQLite database file that each test
 * instance builds in its own temporary folder, with two tables and two indexes. Each instance
 * keeps its connection under a fresh GUID name, so no two tests share a name in the static
 * manager. Dispose removes that connection and deletes the folder. The tests check the 0 and -1
 * return codes, the messages, the schema lists and the lists left empty.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Linq;
using ado;
using Microsoft.Data.Sqlite;
using Xunit;

namespace cliext.Tests
{
    // adoAccessManager and AccessOperation on the Access stand-in: a SQLite file the test makes.
    public sealed unsafe class AccessManagerTests : IDisposable
    {
        private readonly string _folder = Directory.CreateTempSubdirectory().FullName;
        private readonly string _name = Guid.NewGuid().ToString();
        private readonly string _file;

        public AccessManagerTests()
        {
            _file = Path.Combine(_folder, "orders.accdb");
            // Pooling=False lets the file be released when the connection is disposed, so Dispose
            // can delete the folder.
            using (var connection = new SqliteConnection("Pooling=False;Data Source=" + _file))
            {
                connection.Open();
                SqliteCommand command = connection.CreateCommand();
                // orders gets three columns, a unique index on id and a descending index on
                // placed, which the schema test expects.
                command.CommandText = "CREATE TABLE orders (id INTEGER, customer TEXT, placed TEXT);" +
                    "CREATE UNIQUE INDEX ux_orders_id ON orders (id);" +
                    "CREATE INDEX ix_orders_placed ON orders (placed DESC);" +
                    "CREATE TABLE customer (name TEXT)";
                command.ExecuteNonQuery();
            }
        }

        public void Dispose()
        {
            // Runs even when a test never added a connection; the return code is not checked.
            adoAccessManager.removeConnection(_name);
            Directory.Delete(_folder, true);
        }

        private int AddConnection(string file, ref string dataSource, ref string message)
        {
            return adoAccessManager.addConnection(_name, "Provider=Microsoft.ACE.OLEDB.12.0;Data Source=" + file, ref dataSource, ref message);
        }

        [Fact]
        public void ConnectionIsKeptUnderItsNameUntilRemoved()
        {
            string dataSource = null, message = null;

            Assert.Equal(0, AddConnection(_file, ref dataSource, ref message));

            Assert.Equal(_file, dataSource);
            OleDbConnection connection = adoAccessManager.getConnection(_name);
            Assert.Equal(ConnectionState.Open, connection.State);
            Assert.Equal(0, adoAccessManager.removeConnection(_name));
            // Removal closes the connection as well as dropping it from the manager.
            Assert.Equal(ConnectionState.Closed, connection.State);
            Assert.Null(adoAccessManager.getConnection(_name));
        }

        [Fact]
        public void ANameAlreadyKeptIsNotReplacedAndTheAddFails()
        {
            string dataSource = null, message = null, other = Path.Combine(_folder, "other.accdb");
            // A real copy means the second add can fail only because the name is taken, not
            // because the file is missing.
            File.Copy(_file, other);
            AddConnection(_file, ref dataSource, ref message);

            Assert.Equal(-1, AddConnection(other, ref dataSource, ref message));

            Assert.Contains(_name, message);
            Assert.Equal(_file, adoAccessManager.getConnection(_name).DataSource);
        }

        [Fact]
        public void AMissingFileGivesTheMessageAndKeepsNothing()
        {
            string dataSource = null, message = null;

            Assert.Equal(-1, AddConnection(Path.Combine(_folder, "missing.accdb"), ref dataSource, ref message));

            Assert.Contains("missing.accdb", message);
            // After the failed add nothing is kept, so even listing tables under the name gives
            // -1.
            Assert.Null(adoAccessManager.getConnection(_name));
            var tables = new StringList();
            Assert.Equal(-1, adoAccessManager.databaseGetTableNames(_name, ref tables));
        }

        [Fact]
        public void SchemaGivesTablesColumnCountsAndIndexColumns()
        {
            string dataSource = null, message = null;
            AddConnection(_file, ref dataSource, ref message);

            var tables = new StringList();
            Assert.Equal(0, adoAccessManager.databaseGetTableNames(_name, ref tables));
            Assert.Equal(new[] { "customer", "orders" }, tables._Myarray.Take(tables._Mysize));

            int columns = 0;
            Assert.Equal(0, adoAccessManager.databaseGetColumnsCount(_name, "orders", &columns));
            Assert.Equal(3, columns);

            var indexes = new IndexInfoList();
            Assert.Equal(0, adoAccessManager.databaseGetIndexInfoForTable(_name, "orders", ref indexes));
            // Expected: ix_orders_placed is not unique and has collation 2, then ux_orders_id is
            // unique with collation 1, in that order.
            Assert.Equal(new[] { "ix_orders_placed placed False 2", "ux_orders_id id True 1" },
                indexes._Myarray.Take(indexes._Mysize).Select(i => $"{i.iName} {i.cName} {i.unique} {i.collation}"));
        }

        [Fact]
        public void AccessReadersAreNeverRegisteredSoOnlyUnknownQueryAnswersRun()
        {
            var fields = new StringList();

            // For a statement never passed to executeReader, readData returns -1 and leaves fields
            // empty, while closeReader still returns 0.
            Assert.Equal(-1, AccessOperation.readData("SELECT * FROM orders", ref fields));
            Assert.Equal(0, fields._Mysize);
            Assert.Equal(0, AccessOperation.closeReader("SELECT * FROM orders"));
        }
    }
}
