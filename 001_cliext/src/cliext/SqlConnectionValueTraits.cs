/*
 * Gives SqlConnection values an empty unmake_value hook that leaves the connection untouched.
 */
using System;

namespace cliext
{
    internal class SqlConnectionValueTraits : System.Object
    {
        public static void unmake_value(ref System.Data.SqlClient.SqlConnection _Val)
        {
        }
    }
}
