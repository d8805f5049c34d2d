/// <summary>
/// Static, stateless helpers between native pointers and ADO.NET objects: they map type codes to
/// SQL type names, wrap SqlClient and OleDb connections and readers, order map keys, free native
/// memory, and copy or clear exception_ptr slots through untyped pointers.
/// </summary>
internal class Module1
{
	internal static unsafe int OpenAccessConnection(ado.AccessWrapper* s, std.dt* conStr, std.dt* database, std.dt* exMessage)
	{
		return 0;
	}

	internal static string MapSqlTypeName(string type)
	{
		// Exact string match; any unlisted code, null included, falls to the discard and yields an
		// empty string, and both "131" and "14" give "decimal".
		return type switch
		{
			"2" => "smallint", 
			"3" => "int", 
			"5" => "float", 
			"7" => "datetime", 
			"11" => "bit", 
			"131" => "decimal", 
			"130" => "nvarchar", 
			"14" => "decimal", 
			_ => "", 
		};
	}

	internal static unsafe int InitAccessOperWrapper(ado.AccessOperWrapper* s, ado.AdoWrapper* wpr)
	{
		return 0;
	}

	/// <summary>
	/// Strict ordering of the names that key the maps: ordinal, so it never depends on culture.
	/// </summary>
	internal static bool IsStringLess(string _Left, string _Right)
	{
		return string.CompareOrdinal(_Left, _Right) < 0;
	}

	internal static void InitSqlConnectionWrapper(ref ado.SqlConnectionWrapper s, string name, System.Data.SqlClient.SqlConnection connection)
	{
		// Replaces the caller's whole value, so earlier contents of s are discarded, not updated.
		s = new ado.SqlConnectionWrapper(name, connection);
	}

	internal static void InitSqlReaderWrapper(ref cliext.SqlReaderWrapper s, string statement, System.Data.SqlClient.SqlDataReader reader)
	{
		s = new cliext.SqlReaderWrapper(statement, reader);
	}

	internal static void InitOleDbConnectionWrapper(ref cliext.ConnectionInfo s, string name, System.Data.OleDb.OleDbConnection connection)
	{
		s = new cliext.ConnectionInfo(name, connection);
	}

	/// <summary>
	/// Frees a native block; a null pointer is ignored.
	/// </summary>
	internal static unsafe void Deallocate(sbyte* p)
	{
		System.Runtime.InteropServices.NativeMemory.Free(p);
	}

	/// <summary>
	/// Both pointers must address std.exception_ptr storage; the casts assign by value.
	/// </summary>
	internal static unsafe void __ExceptionPtrCopy(void* target, void* source)
	{
		*(std.exception_ptr*)target = *(std.exception_ptr*)source;
	}

	/// <summary>
	/// Clears the slot by assigning its default.
	/// </summary>
	internal static unsafe void __ExceptionPtrDestroy(void* target)
	{
		*(std.exception_ptr*)target = default(std.exception_ptr);
	}
}
