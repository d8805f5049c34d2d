/*
 * Supplies the tree node and enumerator for a map from string keys to SqlDataReader objects, plus
 * pass-through value traits for IndexInfo and string. A node whose _Mycont is set is the head.
 * Each traversal treats a link to the head as the edge of the tree and uses the head as the end
 * position. The enumerator converts stored pairs into KeyValuePair values.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace cliext
{
    namespace impl
    {
        internal class ReaderTreeNode : System.Object, Microsoft.VisualC.StlClr.Generic.INode<Microsoft.VisualC.StlClr.GenericPair<string, System.Data.SqlClient.SqlDataReader>>
        {
            /// <summary>
            /// A non-null value marks this node as the head; container() reads it only from the
            /// head.
            /// </summary>
            public Microsoft.VisualC.StlClr.Generic.IBidirectionalContainer<Microsoft.VisualC.StlClr.GenericPair<string, System.Data.SqlClient.SqlDataReader>> _Mycont;
            /// <summary>
            /// Shared target for every node of one tree. A null here means the node is detached,
            /// and traversal and _Value then throw.
            /// </summary>
            public ReaderTreeNode _Head;
            public ReaderTreeNode _Left;
            public ReaderTreeNode _Parent;
            public ReaderTreeNode _Right;
            public Microsoft.VisualC.StlClr.GenericPair<string, System.Data.SqlClient.SqlDataReader> _Myval;
            public sbyte _Color;

            /// <summary>
            /// Links and color come from the caller and _Mycont is cleared, so no node built here
            /// is a head until code outside sets _Mycont.
            /// </summary>
            public ReaderTreeNode(ReaderTreeNode _Larg, ReaderTreeNode _Parg, ReaderTreeNode _Rarg, ReaderTreeNode _Harg, Microsoft.VisualC.StlClr.GenericPair<string, System.Data.SqlClient.SqlDataReader> _Val, sbyte _Carg)
                : base()
            {
                _Mycont = null;
                _Head = _Harg;
                _Left = _Larg;
                _Parent = _Parg;
                _Right = _Rarg;
                _Myval = _Val;
                _Color = _Carg;
            }

            public ReaderTreeNode()
                : base()
            {
            }

            /// <summary>
            /// Null for a detached node, otherwise the container recorded on the head.
            /// </summary>
            public Microsoft.VisualC.StlClr.Generic.IBidirectionalContainer<Microsoft.VisualC.StlClr.GenericPair<string, System.Data.SqlClient.SqlDataReader>> container()
            {
                ReaderTreeNode _Ptr = this._Head;
                return (_Ptr != null) ? _Ptr._Mycont : null;
            }

            public bool is_head()
            {
                return (this._Mycont != null);
            }

            /// <summary>
            /// Stops when the next _Right is head-marked, giving the largest key in this subtree;
            /// prev_node uses it on a left subtree.
            /// </summary>
            public ReaderTreeNode max_node()
            {
                ReaderTreeNode _Pnode = this;
                while (true)
                {
                    ReaderTreeNode _Pright = _Pnode._Right;
                    if (_Pright._Mycont != null)
                        break;
                    _Pnode = _Pright;
                }
                GC.KeepAlive(this);
                return _Pnode;
            }

            /// <summary>
            /// Same walk along _Left, giving the smallest key; next_node uses it to enter a right
            /// subtree.
            /// </summary>
            public ReaderTreeNode min_node()
            {
                ReaderTreeNode _Pnode = this;
                while (true)
                {
                    ReaderTreeNode _Pleft = _Pnode._Left;
                    if (_Pleft._Mycont != null)
                        break;
                    _Pnode = _Pleft;
                }
                GC.KeepAlive(this);
                return _Pnode;
            }

            /// <summary>
            /// Returns the in-order successor: the leftmost node of the right subtree if there is
            /// one, otherwise the nearest ancestor reached from a left child. With root 20 and
            /// children 10 and 30, node 10 returns 20 and node 20 returns 30.
            /// </summary>
            public ReaderTreeNode next_node()
            {
                ReaderTreeNode _Pchild, _Pnext;
                ReaderTreeNode _Ptr = this._Head;
                if ((this != _Ptr) && (_Ptr != null))
                {
                    if ((_Pchild = this._Right)._Mycont != null)
                        for (_Pnext = this; ; _Pnext = _Pchild)
                        {
                            // The climb continues only while the current node is the right child
                            // of a non-head parent. Stopping at a head-marked parent returns that
                            // head as the end.
                            if ((_Pchild = _Pnext._Parent)._Mycont == null && _Pnext == _Pchild._Right)
                                continue;

                            else
                            {
                                GC.KeepAlive(this);
                                return _Pchild; }
                        }
                    else
                    {
                        ReaderTreeNode _Pmin = _Pchild.min_node();
                        GC.KeepAlive(this);
                        return _Pmin;
                    }
                }
                else
                    throw new System.InvalidOperationException();
            }

            /// <summary>
            /// From the head it returns _Right, so that link must hold the last element for
            /// stepping back from the end to work. Stepping back from the smallest key reaches the
            /// head and throws.
            /// </summary>
            public ReaderTreeNode prev_node()
            {
                if (this._Head == null)
                    throw new System.InvalidOperationException();
                if (this._Mycont != null)
                    return _Right;
                
                ReaderTreeNode _Pleft, _Pnext;
                if ((_Pleft = this._Left)._Mycont != null)
                    for (_Pnext = this; ; _Pnext = _Pleft)
                    {
                        if ((_Pleft = _Pnext._Parent)._Mycont == null && _Pnext == _Pleft._Left)
                            continue;

                        else
                        {
                            if (_Pleft._Mycont != null)
                                throw new System.InvalidOperationException();
                            GC.KeepAlive(this);
                            return _Pleft; }
                    }
                else
                {
                    ReaderTreeNode _Pmax = _Pleft.max_node();
                    GC.KeepAlive(this);
                    return _Pmax;
                }
            }

            /// <summary>
            /// Both accessors check _Head, so the head and detached nodes never expose or accept a
            /// pair.
            /// </summary>
            public virtual Microsoft.VisualC.StlClr.GenericPair<string, System.Data.SqlClient.SqlDataReader> _Value
            {
                get
                {
                    ReaderTreeNode _Ptr = this._Head;
                    if ((this != _Ptr) && (_Ptr != null))
                        return _Myval;
                    else
                        throw new System.InvalidOperationException();
                }
                
                set
                {
                    ReaderTreeNode _Ptr = this._Head;
                    if ((this != _Ptr) && (_Ptr != null))
                        _Myval = value;
                    else
                        throw new System.InvalidOperationException();
                }
            }

            /// <summary>
            /// Interface members delegate to the public methods; is_head repeats the same _Mycont
            /// test.
            /// </summary>
            Microsoft.VisualC.StlClr.Generic.IBidirectionalContainer<Microsoft.VisualC.StlClr.GenericPair<string, System.Data.SqlClient.SqlDataReader>> Microsoft.VisualC.StlClr.Generic.INode<Microsoft.VisualC.StlClr.GenericPair<string, System.Data.SqlClient.SqlDataReader>>.container()
            {
                return this.container();
            }

            bool Microsoft.VisualC.StlClr.Generic.INode<Microsoft.VisualC.StlClr.GenericPair<string, System.Data.SqlClient.SqlDataReader>>.is_head()
            {
                return (this._Mycont != null);
            }

            Microsoft.VisualC.StlClr.Generic.INode<Microsoft.VisualC.StlClr.GenericPair<string, System.Data.SqlClient.SqlDataReader>> Microsoft.VisualC.StlClr.Generic.INode<Microsoft.VisualC.StlClr.GenericPair<string, System.Data.SqlClient.SqlDataReader>>.next_node()
            {
                return this.next_node();
            }

            Microsoft.VisualC.StlClr.Generic.INode<Microsoft.VisualC.StlClr.GenericPair<string, System.Data.SqlClient.SqlDataReader>> Microsoft.VisualC.StlClr.Generic.INode<Microsoft.VisualC.StlClr.GenericPair<string, System.Data.SqlClient.SqlDataReader>>.prev_node()
            {
                return this.prev_node();
            }
        }

        /// <summary>
        /// Converts each GenericPair into a KeyValuePair of key and reader. Only the reference is
        /// copied, so callers share the same reader object; assigning Current throws.
        /// </summary>
        internal class ReaderTreeEnumerator : Microsoft.VisualC.StlClr.TreeEnumerator<string, Microsoft.VisualC.StlClr.GenericPair<string, System.Data.SqlClient.SqlDataReader>>, System.Collections.Generic.IEnumerator<System.Collections.Generic.KeyValuePair<string, System.Data.SqlClient.SqlDataReader>>
        {
            public ReaderTreeEnumerator(Microsoft.VisualC.StlClr.Generic.INode<Microsoft.VisualC.StlClr.GenericPair<string, System.Data.SqlClient.SqlDataReader>> _First)
                : base(_First)
            {
            }

            private void DestroyLocals()
            {
            }

            public new virtual System.Collections.Generic.KeyValuePair<string, System.Data.SqlClient.SqlDataReader> Current
            {
                get
                {
                    Microsoft.VisualC.StlClr.GenericPair<string, System.Data.SqlClient.SqlDataReader> _Pair;
                    _Pair = base.Current;
                    System.Collections.Generic.KeyValuePair<string, System.Data.SqlClient.SqlDataReader> _Ans = new System.Collections.Generic.KeyValuePair<string, System.Data.SqlClient.SqlDataReader>(_Pair.first, _Pair.second);
                    GC.KeepAlive(this);
                    return _Ans;
                }
                
                set
                {
                    throw new System.InvalidOperationException();
                }
            }

            /// <summary>
            /// The base dispose runs in a finally, so it is still reached if DestroyLocals, which
            /// has an empty body, throws.
            /// </summary>
            [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
            protected override void Dispose(bool disposing)
            {
                if (disposing)
                {
                    try
                    {
                        this.DestroyLocals();
                    }
                    finally
                    {
                        base.Dispose(true);
                    }
                }
                else
                    base.Dispose(false);
            }
        }
    }

    /// <summary>
    /// make_value hands back the same _Val it receives and unmake_value has no body, so neither
    /// converts nor releases anything.
    /// </summary>
    internal class IndexInfoValueTraits : System.Object
    {
        public static ado.IndexInfo make_value(ref ado.IndexInfo _Val)
        {	// convert _Val to MC
            return (_Val);
        }

        public static void unmake_value(ref ado.IndexInfo _Val)
        {
        }
    }

    /// <summary>
    /// Same pass-through for strings: make_value returns _Val unchanged and unmake_value does
    /// nothing.
    /// </summary>
    internal class StringValueTraits : System.Object
    {
        public static string make_value(ref string _Val)
        {	// convert _Val to MC
            return (_Val);
        }

        public static void unmake_value(ref string _Val)
        {
        }
    }
}
