/*
 * Gives SqlDataReader values an empty unmake_value hook that leaves the reader untouched.
 */
using System;

namespace cliext
{
    internal class SqlDataReaderValueTraits : System.Object
    {
        public static void unmake_value(ref System.Data.SqlClient.SqlDataReader _Val)
        {
        }
    }
}
