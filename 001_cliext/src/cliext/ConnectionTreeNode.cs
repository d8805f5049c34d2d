/*
 * Defines the node and enumerator of an ordered binary tree whose elements pair a string key with
 * a SqlConnection. Each node links to a parent, two children and the tree's head. The head is
 * recognised by a non-null _Mycont, and every walk below stops when a link reaches such a node.
 * next_node and prev_node give in-order successor and predecessor, with the head serving as the
 * end position. The enumerator turns each stored pair into a KeyValuePair.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace cliext
{
    namespace impl
    {
        internal class ConnectionTreeNode : System.Object, Microsoft.VisualC.StlClr.Generic.INode<Microsoft.VisualC.StlClr.GenericPair<string, System.Data.SqlClient.SqlConnection>>
        {
            /// <summary>
            /// Non-null only where the node acts as head; every head test in this class checks this
            /// field rather than comparing references.
            /// </summary>
            public Microsoft.VisualC.StlClr.Generic.IBidirectionalContainer<Microsoft.VisualC.StlClr.GenericPair<string, System.Data.SqlClient.SqlConnection>> _Mycont;
            /// <summary>
            /// Points to the tree's head. A null value marks a detached node, for which next_node,
            /// prev_node and _Value throw.
            /// </summary>
            public ConnectionTreeNode _Head;
            public ConnectionTreeNode _Left;
            public ConnectionTreeNode _Parent;
            public ConnectionTreeNode _Right;
            public Microsoft.VisualC.StlClr.GenericPair<string, System.Data.SqlClient.SqlConnection> _Myval;
            public sbyte _Color;

            /// <summary>
            /// Leaves _Mycont null, so a node built here is never a head; whatever owns the tree
            /// has to set _Mycont on its head itself.
            /// </summary>
            public ConnectionTreeNode(ConnectionTreeNode _Larg, ConnectionTreeNode _Parg, ConnectionTreeNode _Rarg, ConnectionTreeNode _Harg, Microsoft.VisualC.StlClr.GenericPair<string, System.Data.SqlClient.SqlConnection> _Val, sbyte _Carg)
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

            public ConnectionTreeNode()
                : base()
            {
            }

            /// <summary>
            /// A node reaches its container only through the head, so a detached node returns null.
            /// </summary>
            public Microsoft.VisualC.StlClr.Generic.IBidirectionalContainer<Microsoft.VisualC.StlClr.GenericPair<string, System.Data.SqlClient.SqlConnection>> container()
            {
                ConnectionTreeNode _Ptr = this._Head;
                return (_Ptr != null) ? _Ptr._Mycont : null;
            }

            public bool is_head()
            {
                return (this._Mycont != null);
            }

            /// <summary>
            /// Follows _Right links until the next one would be the head, returning the rightmost
            /// element of this subtree. A node whose _Right already is the head returns itself.
            /// </summary>
            public ConnectionTreeNode max_node()
            {
                ConnectionTreeNode _Pnode = this;
                while (true)
                {
                    ConnectionTreeNode _Pright = _Pnode._Right;
                    if (_Pright._Mycont != null)
                        break;
                    _Pnode = _Pright;
                }
                GC.KeepAlive(this);
                return _Pnode;
            }

            public ConnectionTreeNode min_node()
            {
                ConnectionTreeNode _Pnode = this;
                while (true)
                {
                    ConnectionTreeNode _Pleft = _Pnode._Left;
                    if (_Pleft._Mycont != null)
                        break;
                    _Pnode = _Pleft;
                }
                GC.KeepAlive(this);
                return _Pnode;
            }

            /// <summary>
            /// Returns the in-order successor. With root 20 and children 10 and 30, node 10 has no
            /// right subtree and climbs once to return 20, while node 20 descends and returns 30.
            /// Calling it on the head or on a detached node throws.
            /// </summary>
            public ConnectionTreeNode next_node()
            {
                ConnectionTreeNode _Pchild, _Pnext;
                ConnectionTreeNode _Ptr = this._Head;
                if ((this != _Ptr) && (_Ptr != null))
                {
                    // A head-marked right child means there is no right subtree, so the successor
                    // lies among the ancestors; the climb goes on while the node is a right child.
                    if ((_Pchild = this._Right)._Mycont != null)
                        for (_Pnext = this; ; _Pnext = _Pchild)
                        {
                            if ((_Pchild = _Pnext._Parent)._Mycont == null && _Pnext == _Pchild._Right)
                                continue;

                            else
                            {
                                GC.KeepAlive(this);
                                return _Pchild; }
                        }
                    else
                    {
                        // With a right subtree, the successor is that subtree's leftmost node.
                        ConnectionTreeNode _Pmin = _Pchild.min_node();
                        GC.KeepAlive(this);
                        return _Pmin;
                    }
                }
                else
                    throw new System.InvalidOperationException();
            }

            /// <summary>
            /// Mirrors next_node with the sides swapped, except that the head returns its _Right.
            /// That makes the head's _Right the element reached by stepping back from the end. If
            /// the climb reaches the head, the node held the smallest key, and the method throws
            /// instead of wrapping around.
            /// </summary>
            public ConnectionTreeNode prev_node()
            {
                if (this._Head == null)
                    throw new System.InvalidOperationException();
                if (this._Mycont != null)
                    return _Right;
                ConnectionTreeNode _Pleft, _Pnext;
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
                    ConnectionTreeNode _Pmax = _Pleft.max_node();
                    GC.KeepAlive(this);
                    return _Pmax;
                }
            }

            /// <summary>
            /// Both accessors refuse the head and any node with no _Head, throwing
            /// InvalidOperationException instead of reading or writing _Myval.
            /// </summary>
            public virtual Microsoft.VisualC.StlClr.GenericPair<string, System.Data.SqlClient.SqlConnection> _Value
            {
                get
                {
                    ConnectionTreeNode _Ptr = this._Head;
                    if ((this != _Ptr) && (_Ptr != null))
                        return _Myval;
                    else
                        throw new System.InvalidOperationException();
                }
                
                set
                {
                    ConnectionTreeNode _Ptr = this._Head;
                    if ((this != _Ptr) && (_Ptr != null))
                        _Myval = value;
                    else
                        throw new System.InvalidOperationException();
                }
            }

            /// <summary>
            /// The explicit INode members forward to the public ones, so interface callers get the
            /// same head tests and traversal.
            /// </summary>
            Microsoft.VisualC.StlClr.Generic.IBidirectionalContainer<Microsoft.VisualC.StlClr.GenericPair<string, System.Data.SqlClient.SqlConnection>> Microsoft.VisualC.StlClr.Generic.INode<Microsoft.VisualC.StlClr.GenericPair<string, System.Data.SqlClient.SqlConnection>>.container()
            {
                return this.container();
            }

            bool Microsoft.VisualC.StlClr.Generic.INode<Microsoft.VisualC.StlClr.GenericPair<string, System.Data.SqlClient.SqlConnection>>.is_head()
            {
                return (this._Mycont != null);
            }

            Microsoft.VisualC.StlClr.Generic.INode<Microsoft.VisualC.StlClr.GenericPair<string, System.Data.SqlClient.SqlConnection>> Microsoft.VisualC.StlClr.Generic.INode<Microsoft.VisualC.StlClr.GenericPair<string, System.Data.SqlClient.SqlConnection>>.next_node()
            {
                return this.next_node();
            }

            Microsoft.VisualC.StlClr.Generic.INode<Microsoft.VisualC.StlClr.GenericPair<string, System.Data.SqlClient.SqlConnection>> Microsoft.VisualC.StlClr.Generic.INode<Microsoft.VisualC.StlClr.GenericPair<string, System.Data.SqlClient.SqlConnection>>.prev_node()
            {
                return this.prev_node();
            }
        }

        /// <summary>
        /// Walks pairs through the base TreeEnumerator and exposes each one as a KeyValuePair built
        /// from first and second; assigning Current throws.
        /// </summary>
        internal class ConnectionTreeEnumerator : Microsoft.VisualC.StlClr.TreeEnumerator<string, Microsoft.VisualC.StlClr.GenericPair<string, System.Data.SqlClient.SqlConnection>>, System.Collections.Generic.IEnumerator<System.Collections.Generic.KeyValuePair<string, System.Data.SqlClient.SqlConnection>>
        {
            public ConnectionTreeEnumerator(Microsoft.VisualC.StlClr.Generic.INode<Microsoft.VisualC.StlClr.GenericPair<string, System.Data.SqlClient.SqlConnection>> _First)
                : base(_First)
            {
            }

            private void DestroyLocals()
            {
            }

            public new virtual System.Collections.Generic.KeyValuePair<string, System.Data.SqlClient.SqlConnection> Current
            {
                get
                {
                    Microsoft.VisualC.StlClr.GenericPair<string, System.Data.SqlClient.SqlConnection> _Pair;
                    _Pair = base.Current;
                    System.Collections.Generic.KeyValuePair<string, System.Data.SqlClient.SqlConnection> _Ans = new System.Collections.Generic.KeyValuePair<string, System.Data.SqlClient.SqlConnection>(_Pair.first, _Pair.second);
                    GC.KeepAlive(this);
                    return _Ans;
                }
                
                set
                {
                    throw new System.InvalidOperationException();
                }
            }

            /// <summary>
            /// With disposing true, the base dispose sits in a finally, so it still runs if
            /// DestroyLocals throws.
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
}
