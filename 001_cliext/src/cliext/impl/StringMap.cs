/*
 * Ordering rules for a map from string names to SqlConnection values. Keys are compared with a
 * string less-than delegate, Module1.IsStringLess by default. Pairs are ordered by their keys
 * alone, so two entries with the same name sort as equal. Both constructors set _Multi to false,
 * so equal keys are not permitted.
 */
using System.Data.SqlClient;
using Microsoft.VisualC.StlClr;

namespace cliext.impl
{
	internal class StringMap {
		internal BinaryDelegate<string, string, bool> comp;
		internal bool _Multi;	// true if equal keys permitted

		public StringMap(BinaryDelegate<string, string, bool> _Pred) {
			comp = _Pred;
			_Multi = false;
		}

		public StringMap() {
			comp = new BinaryDelegate<string, string, bool>(Module1.IsStringLess);
			_Multi = false;
		}

		public BinaryDelegate<string, string, bool> key_comp() {
			return (comp);
		}

		public BinaryDelegate<GenericPair<string, SqlConnection>, GenericPair<string, SqlConnection>, bool> value_comp() {
			return (new BinaryDelegate<GenericPair<string, SqlConnection>, GenericPair<string, SqlConnection>, bool>(_Value_compare));
		}

		public static string get_key(ref GenericPair<string, SqlConnection> _Val) {	// get key from mapped value
			return (_Val.first);
		}

		public static void unmake_value(ref GenericPair<string, SqlConnection> _Val) {
		}

		internal bool _Value_compare(GenericPair<string, SqlConnection> _Left, GenericPair<string, SqlConnection> _Right) {	// test if node value _Left sorts before _Right
			return ( comp(_Left.first, _Right.first) );
		}
	}
}
