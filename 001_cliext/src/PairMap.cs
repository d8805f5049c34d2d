using System;
using System.Data.SqlClient;
using Microsoft.VisualC.StlClr;

// TEMPLATE CLASS PairMap
internal class PairMap
{	// key/value transparent comparison predicate wrapper
    /// <summary>
    /// The supplied predicate must give a strict less-than ordering.
    /// </summary>
    public PairMap(BinaryDelegate<string, string, bool> _Pred)
    {
        comp = _Pred;
        _Multi = false;
    }

    public PairMap()
    {	// construct with default string ordering
        comp = new BinaryDelegate<string, string, bool>(Module1.IsStringLess);
        _Multi = false;
    }

    public BinaryDelegate<string, string, bool> key_comp()
    {	// return wrapped key comparator
        return (comp);
    }

    /// <summary>
    /// Each call returns a new delegate bound to this instance, so it sees any later change to
    /// comp.
    /// </summary>
    public BinaryDelegate<GenericPair<string, SqlDataReader>, GenericPair<string, SqlDataReader>, bool> value_comp()
    {	// make wrapped value comparator
        return new BinaryDelegate<GenericPair<string, SqlDataReader>, GenericPair<string, SqlDataReader>, bool>(
            _Value_compare);
    }


    public static string get_key(ref GenericPair<string, SqlDataReader> _Val)
    {	// get key in value_type
        return _Val.first;
    }

    public static void unmake_value(ref GenericPair<string, SqlDataReader> _Val)
    {
    }

    internal bool _Value_compare(
        GenericPair<string, SqlDataReader> _Left,
        GenericPair<string, SqlDataReader> _Right)
    {	// compare values using key comparator
        // Pairs are ordered by their text keys alone; the reader half never affects the order, so
        // two entries with equal keys compare as equivalent.
        bool _Ans = comp.Invoke(_Left.first, _Right.first);
        // Keeps this wrapper reachable until the delegate call has returned, so it cannot be
        // collected while its comparator is still running.
        GC.KeepAlive(this);
        return (_Ans);
    }


    internal bool _Multi;
    internal BinaryDelegate<string, string, bool> comp;

}
