/*
 * Keeps a growable array whose used part is counted by _Mysize. insert_n makes room and fills the
 * new slots, which StringList and IndexInfoList build through their value traits.
 */
namespace cliext
{
    namespace impl
    {
        /// <summary>
        /// Growable array: the elements in use are _Myarray[0] to _Myarray[_Mysize - 1].
        /// </summary>
        internal abstract class VectorImpl<TValue>
        {
            public TValue[] _Myarray = new TValue[0];
            public int _Mysize;

            protected abstract TValue make_value(ref TValue _Val);

            /// <summary>
            /// Inserts _Count copies of _Val before position _Where, moving later elements up.
            /// </summary>
            public void insert_n(int _Where, int _Count, TValue _Val)
            {
                // Capacity at least doubles: length 4 with size 4 and _Count 1 grows to Max(5, 8)
                // = 8, while an empty array with _Count 3 grows to exactly 3.
                if (_Myarray.Length < _Mysize + _Count)
                    System.Array.Resize(ref _Myarray, System.Math.Max(_Mysize + _Count, 2 * _Myarray.Length));
                // Shifts the _Mysize - _Where elements from _Where up by _Count; Array.Copy
                // handles the overlap, and _Where must lie from 0 to _Mysize.
                System.Array.Copy(_Myarray, _Where, _Myarray, _Where + _Count, _Mysize - _Where);
                for (int _Idx = _Where; _Idx < _Where + _Count; _Idx++)
                    _Myarray[_Idx] = make_value(ref _Val);
                _Mysize += _Count;
            }
        }
    }

    internal class StringList : impl.VectorImpl<string>
    {
        protected override string make_value(ref string _Val)
        {
            return StringValueTraits.make_value(ref _Val);
        }
    }

    internal class IndexInfoList : impl.VectorImpl<ado.IndexInfo>
    {
        protected override ado.IndexInfo make_value(ref ado.IndexInfo _Val)
        {
            return IndexInfoValueTraits.make_value(ref _Val);
        }
    }
}
