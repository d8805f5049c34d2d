/*
 * Keeps named, open SQL Server connections in a shared static map and runs schema lookups and
 * statements through them. addConnection or addConnectionForCreation opens a connection and stores
 * it under a name the caller chooses. getConnection hands that connection back only while it is
 * still open, and the schema functions go through this lookup. SqlOperation keeps a second static
 * map of open data readers keyed by statement text, so executeReader must run before readData can
 * step through rows, and closeReader ends that pairing. Functions return 0 for success and -1 for
 * failure, with error text in a ref string where one is given.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Microsoft.VisualC.StlClr;
using cliext;

namespace ado{

	/// <summary>
	/// Plain holder for one column's schema properties, with every field public and unset until a
	/// caller assigns it.
	/// </summary>
	internal class ColumnInfo{
		public string cName; //Column Name
		public string dType; //Data Type
		public string cNull; //Is Nullable
		public int mLenth; //Maximum Length
		public int nPrecision; //Numeric precision
		public int cScale; //Column scale
	}

	/// <summary>
	/// One entry per column of an index; unique and ordinal_pos hold text, such as "True" or
	/// "False" and the position, not typed values.
	/// </summary>
	internal class IndexInfo{
		public string iName; //Index Name
		public string cName; //Column Name
		public string unique; //Is it Unique
		public string collation; //Asc or Desc
		public string ordinal_pos; //Position in index
	}

	/// <summary>
	/// All members are static; con_map stays null until the first add function creates it.
	/// </summary>
	internal class SqlManager{

		/*Map that holds connection*/
		public static ConnectionMap con_map;

		/*Function that adds a connection to a database*/
		public static int addConnection(string dbname, string conStr, ref string serverName, ref string exMessage){

			try{
				// Filled through the ref call below with the name and the opened connection, then
				// inserted as the map entry.
				SqlConnectionWrapper con = default(SqlConnectionWrapper);
				GenericPair<ConnectionMapIterator, bool> insertResult = null;

				if(con_map == null){
					con_map = new ConnectionMap();
				}

				// Open throws on a bad connection string or an unreachable server; the catch turns
				// that into -1 with the message, and nothing is inserted.
				SqlConnection myConnection = new SqlConnection(conStr);
				myConnection.Open();
				// serverName is written only after a successful open.
				serverName = myConnection.DataSource;
				Module1.InitSqlConnectionWrapper(ref con, dbname, myConnection);

				/*Push into the map*/
				con_map.insert(ref insertResult, con);
				// A name already kept keeps its connection; this one is closed and the add fails.
				if(!insertResult.second){
					myConnection.Close();
					exMessage = "A connection named " + dbname + " already exists.";
					return -1;
				}

			}catch(Exception exception){
				// Any exception on this path, including a failed open, is reported through its
				// Message text only.
				exMessage = exception.Message;
				return -1;
			}
			return 0;
		}

		/// <summary>
		/// Runs CREATE DATABASE for newDb over conStr, then opens a second connection to newDb and
		/// stores it under dbname, as addConnection does. A database that already exists is
		/// tolerated, and the connect step still runs.
		/// </summary>
		public static int addConnectionForCreation(string dbname, string conStr, ref string serverName, string newDb, ref string exMessage){

			SqlConnection master_con;
			SqlConnectionWrapper con = default(SqlConnectionWrapper);
			GenericPair<ConnectionMapIterator, bool> insertResult = null;
			string sqlCreateDBQuery;
			SqlCommand myCommand = null;
			master_con = null;
			try{
				//Use master database to create the db
				sqlCreateDBQuery = "CREATE DATABASE " + "[" + (newDb ?? string.Empty).Replace("]", "]]") + "]";
				master_con = new SqlConnection(conStr);
				master_con.Open();
				myCommand = new SqlCommand(sqlCreateDBQuery, master_con);
				myCommand.ExecuteNonQuery();
			}catch(SqlException sqlException){
				//Close the connection to master db
				if(master_con.State == ConnectionState.Open){
					master_con.Close();
				}
				exMessage = sqlException.Message;
				// exMessage keeps the message even when the error is tolerated; any error other
				// than number 1801 with state 3 returns -1.
				int errNumber = sqlException.Number;
				byte errState = sqlException.State;
				//Database exists
				if(errNumber == 1801 && errState == 3){
					//do nothing but continue
				}else{
					return -1;
				}
			}

			//Close the connection to master db
			if(master_con.State == ConnectionState.Open){
				master_con.Close();
			}

			//Now connect to the user database
			conStr = conStr + ";" + "database=" + newDb;
			try{
				SqlConnection my_con = new SqlConnection(conStr);
				my_con.Open();
				serverName = my_con.DataSource;

				// The map is created only once the create step has passed, so a failed create
				// leaves con_map untouched.
				if(con_map == null){
					con_map = new ConnectionMap();
				}

				Module1.InitSqlConnectionWrapper(ref con, dbname, my_con);

				/*Push into the map*/
				con_map.insert(ref insertResult, con);
				// A name already kept keeps its connection; this one is closed and the add fails.
				if(!insertResult.second){
					my_con.Close();
					exMessage = "A connection named " + dbname + " already exists.";
					return -1;
				}

			}catch(Exception exception){
				exMessage = exception.Message;
				return -1;
			}

			return 0;
		}

		/// <summary>
		/// Returns the connection only if dbName is present and its State is Open. A missing name,
		/// a closed connection, a null map or a lookup exception all give null, and the entry stays
		/// in the map in every case.
		/// </summary>
		public static SqlConnection getConnection(string dbName){
			bool isValid = false;
			if(con_map == null){
				return null;
			}
			// The iterator built from the head node is what the code compares against to mean not
			// found.
			ConnectionMapIterator _Where_con = con_map.make_iterator(con_map._Myhead);
			try{
				_Where_con = con_map.find(dbName);
				ConnectionMapIterator _End = con_map.make_iterator(con_map._Myhead);
				if(!_Where_con.equal_to(ref _End)){
					if(_Where_con._Mynode._Value.second.State == ConnectionState.Open){
						isValid = true;
					}else{
						isValid = false;
					}
				}

			}catch(Exception ex){
				ex.ToString();
				return null;
			}
			ConnectionMapIterator _Last = con_map.make_iterator(con_map._Myhead);
			// isValid stays false for a missing name, and the end check keeps the node value of
			// the head from being read.
			if(!_Where_con.equal_to(ref _Last) && isValid == true){
				return _Where_con._Mynode._Value.second;
			}else{
				return null;
			}
		}

		/*Function that removes a connection from a database*/
		public static int removeConnection(string dbName){

			ConnectionMapIterator _Where;

			// A name that is not in the map returns 0. A null con_map makes find throw, and the
			// catch turns that into -1.
			try{
				_Where = con_map.find(dbName);
				ConnectionMapIterator _End = con_map.make_iterator(con_map._Myhead);
				if(!_Where.equal_to(ref _End)){
					if(_Where._Mynode._Value.second.State == ConnectionState.Open){
						// The connection is closed before its entry is erased, so removing it also
						// ends the session; one that is already closed is only dropped.
						_Where._Mynode._Value.second.Close();
					}
					/*Remove the connection from the map*/
					_Where = con_map.make_iterator(con_map.erase_node(con_map.get_node(_Where)));
				}
			}catch(Exception ex){
				ex.ToString();
				return -1;
			}
			return 0;
		}

		/*Function to get the names of the tables*/
		public static int databaseGetTableNames(string dbName, ref StringList tableList){

			try{
				SqlConnection conn;
				conn = getConnection(dbName);

				if(conn != null){
					// Each TABLE_NAME is appended after whatever tableList already holds; a name
					// with no open connection returns -1 and leaves the list unchanged.
					DataTable schemaTable = conn.GetSchema("tables");
					foreach(DataRow dr in schemaTable.Rows){
						string tableName = dr["TABLE_NAME"].ToString();
						// Inserting one element at position _Mysize appends it after the last
						// element.
						tableList.insert_n(tableList._Mysize, 1, tableName);
					}
					return 0;
				}else{
					return -1;
				}
			}catch(Exception ex){
				ex.ToString();
				return -1;
			}
		}

		/*Function to get the number of columns for a given table*/
		public static unsafe int databaseGetColumnsCount(string dbName, string tName, int * colCount){
			try{
				SqlConnection conn;
				conn = getConnection(dbName);
				if(conn != null){
					// The Columns restrictions are catalog, owner, table and column, and only the
					// table is set, so same-named tables in different schemas are counted
					// together; an unknown table gives a count of 0 and still returns 0.
					string[] constraints = {null, null, tName, null};
					DataTable schemaTable = conn.GetSchema("Columns", constraints);
					*colCount = schemaTable.Rows.Count;
					return 0;
				}else{
					return -1;
				}

			}catch(Exception ex){
				ex.ToString();
				return -1;
			}
		}

		/*Function to get the Index Info*/
		public static int databaseGetIndexInfoForTable(string dbName, string tName, ref IndexInfoList info){
			try{
				IndexInfo indexInfo;
				SqlConnection conn;
				conn = getConnection(dbName);
				if(conn != null){
					// The third restriction is again the table. Each returned row is one column of
					// one index, so a two-column index yields two entries that share iName.
					string[] constraints = {null, null, tName, null};
					DataTable schemaTable = conn.GetSchema("IndexColumns", constraints);

					foreach(DataRow dr in schemaTable.Rows){
						indexInfo = new IndexInfo();
						indexInfo.iName = dr["INDEX_NAME"].ToString();
						indexInfo.cName = dr["COLUMN_NAME"].ToString();
						indexInfo.ordinal_pos = dr["ORDINAL_POSITION"].ToString();
						string isUnique;
						// Uniqueness is queried once per row, which costs one round trip per index
						// column. If that query fails, the call returns -1, and entries already
						// appended stay in info.
						bool uniqueness = getUniquePropertyOfIndex(conn, tName, indexInfo.iName);
						if(uniqueness == true ){
							isUnique = "True";
						}else{
							isUnique = "False";
						}
						indexInfo.unique = isUnique;
						info.insert_n(info._Mysize, 1, indexInfo);
					}
					return 0;
				}else{
					return -1;
				}

			}catch(Exception ex){
				ex.ToString();
				return -1;
			}
		}

		/*Function to get the Uniqueness property of Index*/
		public static bool getUniquePropertyOfIndex( SqlConnection conn, string tableName, string indexName){

			/*Query to find out uniqueness in each index*/
			string sqlQueryForUniqueIndex;
			// Parameters keep both names out of the SQL text, and a null name is sent as SQL NULL.
			// The bool cast expects exactly one matching row: with no match, ExecuteScalar yields
			// null, the cast throws, and databaseGetIndexInfoForTable catches the exception.
			sqlQueryForUniqueIndex = "SELECT is_unique FROM sys.indexes WHERE name = @indexName AND " +"object_id = OBJECT_ID(@tableName)";
			SqlCommand uniqueCommand = new SqlCommand(sqlQueryForUniqueIndex, conn);
			uniqueCommand.Parameters.AddWithValue("@indexName", (object)indexName ?? DBNull.Value);
			uniqueCommand.Parameters.AddWithValue("@tableName", (object)tableName ?? DBNull.Value);
			return (bool)uniqueCommand.ExecuteScalar();
		}
	}


	/// <summary>
	/// Runs statements on a connection the caller supplies and keeps at most one open reader per
	/// statement text, so that text is both the query and the handle later passed to readData and
	/// closeReader.
	/// </summary>
	internal class SqlOperation{

		/// <summary>
		/// Keyed by statement text; created on the first executeReader call.
		/// </summary>
		public static ReaderMap reader_map;

		/*Function to execute a Reader*/
		public static int executeReader(string statement, SqlConnection cObj, ref string exMessage){
			SqlCommand cmd = null;
			SqlDataReader dr = null;
			SqlReaderWrapper reader = default(SqlReaderWrapper);
			GenericPair<ReaderMapIterator, bool> insertResult = null;
			ReaderMapIterator _Where;
			int returnValue = -1;

			try{
				if(reader_map == null){
					reader_map = new ReaderMap();
				}
			// Running the same statement again first closes and drops its earlier reader, so the
			// map never holds two readers under one key and the new reader starts at the first
			// row.
			_Where = reader_map.find(statement);
			ReaderMapIterator _End = reader_map.make_iterator(reader_map._Myhead);
			if(!_Where.equal_to(ref _End)){
				closeReader(statement);
			}
			cmd = new SqlCommand(statement, cObj);
			// The reader stays open on cObj until closeReader runs, so cObj cannot run other
			// commands meanwhile unless the connection allows multiple active result sets.
			dr = cmd.ExecuteReader();
			Module1.InitSqlReaderWrapper(ref reader, statement, dr);
			reader_map.insert(ref insertResult, reader);
			returnValue = 0;
			}catch(Exception exception){
				// ToString gives the exception type, message and stack trace, not only the
				// message; on failure no entry is added.
				exMessage = exception.ToString();
			}
			return returnValue;
		}

		/*Function to execute Non Reader Queries*/
		public static unsafe int executeNonQuery(string statement, SqlConnection cObj, ref string exMessage, int * numOfRows){
			// ExecuteNonQuery reports -1 rows for statements other than INSERT, UPDATE and DELETE.
			// numOfRows is written only on success, so read it only when 0 is returned.
			int returnValue = -1;
			try{
				SqlCommand cmd = new SqlCommand(statement, cObj);
				*numOfRows = cmd.ExecuteNonQuery();
				returnValue = 0;
			}catch(Exception ex){
				exMessage = ex.ToString();
			}
			return returnValue;
		}

		/*Function to read Data into a vector*/
		public static int readData(string statement, ref StringList fieldsData){
			SqlDataReader dr;
			int returnValue;
			ReaderMapIterator _Where;
			dr = null;
			returnValue = -1;
			try{
				// Each call advances the stored reader by one row and appends all of that row's
				// fields, as text, in column order. It returns 0 for each row read and -1 once
				// rows run out, for an unknown statement, or on any error, including a null
				// reader_map before any executeReader call. Looping until -1 walks the whole
				// result set.
				_Where = reader_map.find(statement);
				ReaderMapIterator _End = reader_map.make_iterator(reader_map._Myhead);
				if(!_Where.equal_to(ref _End)){
					dr = _Where._Mynode._Value.second;
					if(dr.Read()){
					for(int i = 0; i < dr.FieldCount; i++){
						fieldsData.insert_n(fieldsData._Mysize, 1, dr[i].ToString());
					}
					returnValue = 0;
					}
				}
			}catch(Exception ex){
				ex.ToString();
			}
			return returnValue;
		}

		/*Function to close a reader*/
		public static int closeReader(string statement){
			// Returns 0 both for a null map and for an unknown statement; executeReader also calls
			// it to replace a reader.
			int returnValue = -1;
			ReaderMapIterator _Where;
			try{
				if(reader_map == null){
					return 0;
				}
				_Where = reader_map.find(statement);
				ReaderMapIterator _End = reader_map.make_iterator(reader_map._Myhead);
				if(!_Where.equal_to(ref _End)){
					// Closing the reader frees the connection for other commands; an entry whose
					// reader is null or already closed is still erased.
					if(_Where._Mynode._Value.second != null && _Where._Mynode._Value.second.IsClosed == false){
						_Where._Mynode._Value.second.Close();
					}
					reader_map.erase(statement);
				}
				returnValue = 0;
			}catch(Exception exception){
				exception.ToString();
			}
			return returnValue;
		}
	}

}
