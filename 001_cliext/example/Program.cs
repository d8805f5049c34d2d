// Short example of the cliext library: calls each operation the way its native callers did and prints
// what comes back. Arguments: <server folder> <database> <access file> [statement ...]. Each
// statement runs in order on the database: a SELECT through executeReader, readData and
// closeReader, anything else through executeNonQuery.
using System;
using System.Linq;
using ado;
using cliext;

internal static unsafe class Program
{
    /// <summary>
    /// These three delegate types match the schema methods of both SqlManager and adoAccessManager,
    /// so PrintSchema walks either manager with the same code.
    /// </summary>
    private delegate int TableNames(string dbName, ref StringList tableList);
    private delegate int ColumnsCount(string dbName, string tName, int* colCount);
    private delegate int IndexInfoForTable(string dbName, string tName, ref IndexInfoList info);

    private static int Main(string[] args)
    {
        // Fewer than three arguments prints the usage line and exits with code 1.
        if (args.Length < 3)
        {
            Console.WriteLine("usage: cliext.Example <server folder> <database> <access file> [statement ...]");
            return 1;
        }
        string server = args[0], database = args[1], accessFile = args[2];
        string serverName = null, message = null;

        // Each code is printed beside what Module1.MapSqlTypeName returns for it, joined as
        // code=result.
        string[] codes = { "2", "3", "5", "7", "11", "14", "130", "131", "8" };
        Console.WriteLine("Module1.MapSqlTypeName: " + string.Join(", ", codes.Select(c => c + "=" + Module1.MapSqlTypeName(c))));

        // The connection string names only the server folder; the database is its own argument,
        // and serverName comes back through ref.
        int rc = SqlManager.addConnectionForCreation("main", "Data Source=" + server, ref serverName, database, ref message);
        Console.WriteLine($"SqlManager.addConnectionForCreation(main, {database}): {rc}, server {serverName}");
        // The second connection names a database called nonexistent, and its return code is
        // printed with the message it sets.
        rc = SqlManager.addConnection("other", $"Data Source={server};Database=nonexistent", ref serverName, ref message);
        Console.WriteLine($"SqlManager.addConnection(other, nonexistent): {rc}, {message}");

        foreach (string statement in args.Skip(3))
        {
            // Clearing message for each statement keeps the print after the branch from repeating
            // an earlier statement's message.
            message = null;
            // TrimStart and the case-blind test send "  select 1" down the reader path; anything
            // else, such as an UPDATE, goes to executeNonQuery.
            if (statement.TrimStart().StartsWith("SELECT", StringComparison.OrdinalIgnoreCase))
            {
                // The same statement text is passed to readData and closeReader, since readers are
                // looked up by it.
                rc = SqlOperation.executeReader(statement, SqlManager.getConnection("main"), ref message);
                Console.WriteLine($"SqlOperation.executeReader({statement}): {rc}");
                var fields = new StringList();
                // Each 0 from readData is one row in fields; the first other code ends the loop
                // and is printed after it.
                while ((rc = SqlOperation.readData(statement, ref fields)) == 0)
                {
                    // Only the first _Mysize slots are in use; the array can be longer.
                    Console.WriteLine("  readData: 0, " + string.Join(" | ", fields._Myarray.Take(fields._Mysize)));
                    fields = new StringList();
                }
                Console.WriteLine($"  readData: {rc}");
                Console.WriteLine($"SqlOperation.closeReader: {SqlOperation.closeReader(statement)}");
            }
            else
            {
                int rows = 0;
                // rows is passed by address and stays 0 if the call does not write it.
                rc = SqlOperation.executeNonQuery(statement, SqlManager.getConnection("main"), ref message, &rows);
                Console.WriteLine($"SqlOperation.executeNonQuery({statement}): {rc}, {rows} rows");
            }
            // Only the first line of a multi-line message is printed.
            if (message != null)
                Console.WriteLine("  " + message.Split('\n')[0]);
        }

        PrintSchema("SqlManager", "main", SqlManager.databaseGetTableNames, SqlManager.databaseGetColumnsCount, SqlManager.databaseGetIndexInfoForTable);
        // After removal getConnection is printed again, shown as null when it returns null.
        Console.WriteLine($"SqlManager.removeConnection(main): {SqlManager.removeConnection("main")}, getConnection: {SqlManager.getConnection("main")?.ToString() ?? "null"}");

        string source = null;
        rc = adoAccessManager.addConnection("access", "Provider=Microsoft.ACE.OLEDB.12.0;Data Source=" + accessFile, ref source, ref message);
        Console.WriteLine($"adoAccessManager.addConnection(access): {rc}, data source {source}");
        Console.WriteLine($"adoAccessManager.getConnection(access): {adoAccessManager.getConnection("access")?.State.ToString() ?? "null"}");
        PrintSchema("adoAccessManager", "access", adoAccessManager.databaseGetTableNames, adoAccessManager.databaseGetColumnsCount, adoAccessManager.databaseGetIndexInfoForTable);
        var accessFields = new StringList();
        // No executeReader ran for SELECT 1 here, so readData and closeReader report on a
        // statement with no reader opened.
        Console.WriteLine($"AccessOperation.readData: {AccessOperation.readData("SELECT 1", ref accessFields)}, closeReader: {AccessOperation.closeReader("SELECT 1")}");
        Console.WriteLine($"adoAccessManager.removeConnection(access): {adoAccessManager.removeConnection("access")}, getConnection: {adoAccessManager.getConnection("access")?.ToString() ?? "null"}");
        return 0;
    }

    /// <summary>
    /// Prints the table names, then each table's column count and indexes, with every call's return
    /// code.
    /// </summary>
    private static void PrintSchema(string manager, string dbName, TableNames tableNames, ColumnsCount columnsCount, IndexInfoForTable indexInfoForTable)
    {
        var tables = new StringList();
        int rc = tableNames(dbName, ref tables);
        Console.WriteLine($"{manager}.databaseGetTableNames: {rc}, " + string.Join(", ", tables._Myarray.Take(tables._Mysize)));
        foreach (string table in tables._Myarray.Take(tables._Mysize))
        {
            int count = 0;
            rc = columnsCount(dbName, table, &count);
            Console.WriteLine($"  {table}: databaseGetColumnsCount: {rc}, {count} columns");
            var indexes = new IndexInfoList();
            rc = indexInfoForTable(dbName, table, ref indexes);
            Console.WriteLine($"  {table}: databaseGetIndexInfoForTable: {rc}");
            // A null ordinal_pos or collation shows as a dash.
            foreach (IndexInfo info in indexes._Myarray.Take(indexes._Mysize))
                Console.WriteLine($"    {info.iName} ({info.cName}): unique {info.unique}, position {info.ordinal_pos ?? "-"}, collation {info.collation ?? "-"}");
        }
    }
}
