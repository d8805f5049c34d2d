/*
 * Keeps a process-wide registry of named OleDb connections in con_map, and of data readers keyed
 * by their query text in reader_map. addConnection opens a connection and registers it under a
 * caller-chosen name. getConnection hands back only entries that are still Open, and every schema
 * helper goes through it, so a name must be added before any table, column or index query can
 * succeed. Results come back through ref or pointer parameters, with 0 for success and -1 for
 * failure. Exceptions are caught and turned into -1 or null, never rethrown.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace ado
{
    internal class adoAccessManager : System.Object
    {
        /// <summary>
        /// Null until the first addConnection call; while it is null, getConnection returns null
        /// without a lookup.
        /// </summary>
        public static cliext.ConnectionMap con_map;

        /// <summary>
        /// Returns 0 when the connection opens and is stored under dbname, otherwise -1 with
        /// exMessage set. conDatabase receives the opened connection's DataSource even when the
        /// insert is then refused.
        /// </summary>
        public static int addConnection(string dbname, string conStr, ref string conDatabase, ref string exMessage)
        {
            System.Data.OleDb.OleDbConnection sqlCon = null;
            try
            {
                if (con_map == null)
                {
                    con_map = new cliext.ConnectionMap();
                }

                sqlCon = new System.Data.OleDb.OleDbConnection(conStr);
                // Opening comes before registration, so a bad connection string throws here and
                // lands in the catch, and nothing is added to the map.
                sqlCon.Open();
                conDatabase = sqlCon.DataSource;

                cliext.ConnectionInfo _Val = default(cliext.ConnectionInfo);
                Module1.InitOleDbConnectionWrapper(ref _Val, dbname, sqlCon);
                // Insert goes through the map's unique-insert path; if the name is already
                // present, the connection kept under it stays, and this one is closed.
                Microsoft.VisualC.StlClr.GenericPair<cliext.ConnectionIterator, bool> _Pair = default(Microsoft.VisualC.StlClr.GenericPair<cliext.ConnectionIterator, bool>);
                ((cliext.impl.IConnectionMapInserter)con_map).insert(ref _Pair, _Val);
                if (!_Pair.second)
                {
                    sqlCon.Close();
                    exMessage = "A connection named " + dbname + " already exists.";
                    return -1;
                }

                return 0;
            }
            catch (System.Exception e)
            {
                exMessage = e.Message;
                return -1;
            }

        }

        /// <summary>
        /// Returns the connection stored under dbName only when it is found and its State is Open.
        /// A null map, an absent name, a connection in any other state, or an exception during
        /// lookup all give null.
        /// </summary>
        public static System.Data.OleDb.OleDbConnection getConnection(string dbName)
        {
            bool con_exists = false;
            cliext.ConnectionIterator _Where;
            if (con_map == null)
            {
                return null;
            }
            try
            {
                _Where = con_map.find(dbName);
                cliext.ConnectionIterator _End = con_map.make_iterator(con_map._Myhead);
                if (!_Where.equal_to(ref _End) && _Where._Mynode._Value.second.State == System.Data.ConnectionState.Open)
                {
                    con_exists = true;
                }
            }
            catch (System.Exception e)
            {
                e.ToString();
                return null;
            }

            cliext.ConnectionIterator _Last = con_map.make_iterator(con_map._Myhead);
            if (!_Where.equal_to(ref _Last) && con_exists)
            {
                return _Where._Mynode._Value.second;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Closes and erases the named connection, then returns 0. An absent name, or a connection
        /// that is not Open, leaves the map unchanged and still returns 0. Any exception gives -1,
        /// including the one raised when nothing was ever added and con_map is still null.
        /// </summary>
        public static int removeConnection(string dbName)
        {
            cliext.ConnectionIterator _Where;
            try
            {
                _Where = con_map.find(dbName);
                cliext.ConnectionIterator _End = con_map.make_iterator(con_map._Myhead);
                if (!_Where.equal_to(ref _End))
                {
                    if (_Where._Mynode._Value.second.State == System.Data.ConnectionState.Open)
                    {
                        _Where._Mynode._Value.second.Close();
                        con_map.erase_node(con_map.get_node(_Where));
                    }
                }
            }
            catch (System.Exception e)
            {
                e.ToString();
                return -1;
            }
            return 0;
        }

        // table methods
        public static int databaseGetTableNames(string dbName, ref cliext.StringList tableList)
        {
            // Appends the TABLE_NAME of each row of the provider's "tables" schema to tableList,
            // in row order, without clearing it. For example, three schema rows added to a list
            // that already holds two names leave five entries. Returns -1 when dbName has no open
            // connection or the schema call throws; any names appended before the failure stay in
            // the list.
            int status = -1;
            try
            {
                System.Data.OleDb.OleDbConnection sqlCon = getConnection(dbName);
                if (sqlCon != null)
                {

                    System.Collections.IEnumerator enumerator = sqlCon.GetSchema("tables").Rows.GetEnumerator();
                    try
                    {
                        while (enumerator.MoveNext())
                        {
                            System.Data.DataRow row = (System.Data.DataRow)enumerator.Current;
                            string tName = row["TABLE_NAME"].ToString();
                            tableList.insert_n(tableList._Mysize, 1, tName);
                        }
                    }
                    finally
                    {   // destroy enumerator
                        System.IDisposable disposer = enumerator as System.IDisposable;
                        if (disposer != null)
                            disposer.Dispose();
                    }

                    
                    status = 0;
                }
                else {
                    status = -1;
                }
            }
            catch (System.Exception e)
            {
                e.ToString();
                status = -1;
            }
            return status;
        }

        /// <summary>
        /// Stores the row count of the "Columns" schema, filtered to table tName, in *colCount; a
        /// table with four columns gives 4. colCount is dereferenced only on that success path, so
        /// on failure it is left unwritten and -1 is returned.
        /// </summary>
        public static unsafe int databaseGetColumnsCount(string dbName, string tName, int* colCount)
        {
            int ans = -1;
            try
            {
                System.Data.OleDb.OleDbConnection sqlCon = getConnection(dbName);
                if (sqlCon != null)
                {
                    // The four restriction slots are catalog, schema, table name and column name,
                    // in OLE DB order. Null slots impose no filter, so only the table name narrows
                    // the rows.
                    string[] restrictions = new string[4];
                    restrictions[2] = tName;
                    System.Data.DataTable schemaTable = sqlCon.GetSchema("Columns", restrictions);
                    *colCount = schemaTable.Rows.Count;
                    ans = 0;
                }
                else {
                    ans = -1;
                }
            }
            catch (System.Exception e)
            {
                e.ToString();
                ans = -1;
            }
            return ans;
        }

        /// <summary>
        /// Appends one IndexInfo for each "Indexes" schema row whose TABLE_NAME equals tName under
        /// ordinal, case-sensitive string equality, and does not clear info first. Each matching
        /// row becomes its own entry, so an index the provider reports on several rows appears
        /// several times with the same iName.
        /// </summary>
        public static int databaseGetIndexInfoForTable(string dbName, string tName, ref cliext.IndexInfoList info)
        {
            int status = -1;
            try
            {
                System.Data.OleDb.OleDbConnection sqlCon = getConnection(dbName);
                if (sqlCon != null)
                {
                    // The schema is fetched unfiltered and narrowed in the loop below, so every
                    // index in the database is read even though only one table's rows are kept.
                    System.Collections.IEnumerator enumerator = sqlCon.GetSchema("Indexes").Rows.GetEnumerator();
                    try
                    {
                        while (enumerator.MoveNext())
                        {
                            System.Data.DataRow row = (System.Data.DataRow)enumerator.Current;
                            if (row["TABLE_NAME"].ToString() == tName)
                            {
                                IndexInfo indexInfo = new IndexInfo();
                                indexInfo.iName = row["INDEX_NAME"].ToString();
                                indexInfo.cName = row["COLUMN_NAME"].ToString();
                                indexInfo.unique = row["UNIQUE"].ToString();
                                indexInfo.collation = row["COLLATION"].ToString();
                                info.insert_n(info._Mysize, 1, indexInfo);

                            }
                        }
                    }
                    finally
                    {   // destroy enumerator
                        System.IDisposable disposer = enumerator as System.IDisposable;
                        if (disposer != null)
                            disposer.Dispose();
                    }


                    status = 0;
                }
                else {
                    status = -1;
                }
            }
            catch (System.Exception e)
            {
                e.ToString();
                status = -1;
            }
            return status;
        }
    }

    /// <summary>
    /// Reads rows from readers already stored in reader_map under their query text. Nothing in this
    /// class adds readers, so an entry must already exist before readData can return data.
    /// </summary>
    internal class AccessOperation : System.Object
    {
        public static cliext.ReaderMap reader_map;

        /// <summary>
        /// Advances the reader stored under mQuery by one row and appends each field's ToString
        /// text to fieldsData, so a three-field row adds three strings. Returns 0 only when a row
        /// was read. An empty query, an absent entry, the end of the results, or an exception (a
        /// null reader_map included) all give -1.
        /// </summary>
        public static int readData(string mQuery, ref cliext.StringList fieldsData)
        {
            int ans = -1;
            try
            {

                if (!string.IsNullOrEmpty(mQuery))
                {
                    cliext.ReaderIterator _Where = reader_map.find(mQuery);
                    if (_Where._Mynode._Value != null)
                    {
                        cliext.ReaderIterator _End = reader_map.make_iterator(reader_map._Myhead);
                        if (!_Where.equal_to(ref _End))
                        {
                            bool readStatus = _Where._Mynode._Value.second.Read();
                            if (readStatus)
                            {
                                for (int i = 0; i < _Where._Mynode._Value.second.FieldCount; i++)
                                {
                                    fieldsData.insert_n(fieldsData._Mysize, 1, _Where._Mynode._Value.second[i].ToString());
                                }
                                ans = 0;
                            }
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                e.ToString();
            }
            return ans;

        }

        /// <summary>
        /// Closes and erases the reader under mQuery when it is present and still open, then
        /// returns 0. A null map, an absent key or an already-closed reader also return 0, without
        /// erasing anything. Only an exception yields -1.
        /// </summary>
        public static int closeReader(string mQuery)
        {
            int ans = -1;
            try
            {
                if (reader_map == null) { return 0; }
                cliext.ReaderIterator _Where = reader_map.find(mQuery);
                cliext.ReaderIterator _End = reader_map.make_iterator(reader_map._Myhead);
                if (!_Where.equal_to(ref _End) && _Where._Mynode._Value.second != null && !_Where._Mynode._Value.second.IsClosed)
                {
                    _Where._Mynode._Value.second.Close();
                    reader_map.erase(mQuery);
                }
                ans = 0;
            }
            catch (System.Exception e)
            {
                e.ToString();
            }
            return ans;
        }
    }
}
