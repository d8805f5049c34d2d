// Stand-in for Microsoft.VisualC.STLCLR.dll, the STL/CLR support assembly of the .NET Framework,
// which no registry serves and Mono lacks. It holds only the members that 001_cliext/src uses.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.VisualC.StlClr
{
    public delegate TResult BinaryDelegate<TArg1, TArg2, TResult>(TArg1 arg1, TArg2 arg2);

    public class GenericPair<TFirst, TSecond>
    {
        public TFirst first;
        public TSecond second;

        public GenericPair(TFirst first, TSecond second)
        {
            this.first = first;
            this.second = second;
        }
    }

    /// <summary>
    /// Walks a tree from its first node through next_node until it reaches the head.
    /// </summary>
    public class TreeEnumerator<TKey, TValue> : IEnumerator<TValue>
    {
        private readonly Generic.INode<TValue> _Myfirst;
        private Generic.INode<TValue> _Mynode;

        public TreeEnumerator(Generic.INode<TValue> _First)
        {
            _Myfirst = _First;
        }

        public virtual TValue Current
        {
            get
            {
                if (_Mynode == null)
                    throw new InvalidOperationException();
                return _Mynode._Value;
            }
        }

        object IEnumerator.Current
        {
            get { return Current; }
        }

        public bool MoveNext()
        {
            if (_Mynode == null)
                _Mynode = _Myfirst;
            else if (!_Mynode.is_head())
                _Mynode = _Mynode.next_node();
            return !_Mynode.is_head();
        }

        public void Reset()
        {
            _Mynode = null;
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}

namespace Microsoft.VisualC.StlClr.Generic
{
    public interface INode<TValue>
    {
        IBidirectionalContainer<TValue> container();
        bool is_head();
        INode<TValue> next_node();
        INode<TValue> prev_node();
        TValue _Value { get; set; }
    }

    public interface IBidirectionalContainer<TValue>
    {
    }
}
