/*
 * Orders pairs of a string key and an OleDbConnection by key alone. Both constructors set comp,
 * which the default constructor binds to Module1.IsStringLess, and both set _Multi to false.
 * value_comp wraps _Value_compare, which hands only the two first fields to comp.
 */
using System;

namespace cliext
{
    namespace impl
    {
        internal class PairMapComparer : System.Object
        {
            public PairMapComparer(Microsoft.VisualC.StlClr.BinaryDelegate<string, string, bool> _Pred)
            {	// construct with pointer to function
                comp = _Pred;
                _Multi = false;
            }

            public PairMapComparer()
            {	// construct default
                comp = new Microsoft.VisualC.StlClr.BinaryDelegate<string, string, bool>(Module1.IsStringLess);
                _Multi = false;
            }

            public Microsoft.VisualC.StlClr.BinaryDelegate<string, string, bool> key_comp()
            {	// get key comparator
                return (comp);
            }

            /// <summary>
            /// Each call builds a fresh delegate bound to this comparer. Because _Value_compare
            /// reads comp at call time, a later change to comp also affects delegates made earlier.
            /// </summary>
            public Microsoft.VisualC.StlClr.BinaryDelegate<Microsoft.VisualC.StlClr.GenericPair<string, System.Data.OleDb.OleDbConnection>, Microsoft.VisualC.StlClr.GenericPair<string, System.Data.OleDb.OleDbConnection>, bool> value_comp()
            {	// get value comparator
                return (new Microsoft.VisualC.StlClr.BinaryDelegate<Microsoft.VisualC.StlClr.GenericPair<string, System.Data.OleDb.OleDbConnection>, Microsoft.VisualC.StlClr.GenericPair<string, System.Data.OleDb.OleDbConnection>, bool>(this._Value_compare));
            }

            public static string get_key(ref Microsoft.VisualC.StlClr.GenericPair<string, System.Data.OleDb.OleDbConnection> _Val)
            {	// get key from _Val[first]
                return (_Val.first);
            }

            public static void unmake_value(ref Microsoft.VisualC.StlClr.GenericPair<string, System.Data.OleDb.OleDbConnection> _Val)
            {
            }

            /// <summary>
            /// Two pairs with equal keys give false in both directions and so count as equivalent,
            /// whatever connections they hold.
            /// </summary>
            internal bool _Value_compare(Microsoft.VisualC.StlClr.GenericPair<string, System.Data.OleDb.OleDbConnection> _Left, Microsoft.VisualC.StlClr.GenericPair<string, System.Data.OleDb.OleDbConnection> _Right)
            {	// return true if key(_Left) before key(_Right)
                bool Ans = comp(_Left.first, _Right.first);
                System.GC.KeepAlive(this);
                return (Ans);
            }

            internal Microsoft.VisualC.StlClr.BinaryDelegate<string, string, bool> comp;
            internal bool _Multi;
        }
    }
}
