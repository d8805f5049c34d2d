internal class Module1
{
	/// <summary>
	/// Always returns 0 without using its arguments.
	/// </summary>
	internal static unsafe int OpenAccessConnection(ado.AccessWrapper* s, std.dt* conStr, std.dt* database, std.dt* exMessage)
	{
		return 0;
	}

	/// <summary>
	/// Unrecognised codes, including null, map to an empty string rather than throwing; codes 131
	/// and 14 both give decimal.
	/// </summary>
	internal static string MapSqlTypeName(string type)
	{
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
}
