using System;
using System.Data.OleDb;
using Microsoft.VisualC.StlClr;
using Microsoft.VisualC.StlClr.Generic;
using cliext.impl;

namespace cliext
{
    internal class ConnectionInfo : GenericPair<string, OleDbConnection>
    {
        public ConnectionInfo(string name, OleDbConnection connection)
            : base(name, connection)
        {
        }
    }

    internal class ConnectionIterator
    {
        public OleDbConnectionTreeNode _Mynode;

        public ConnectionIterator(OleDbConnectionTreeNode _Node)
        {
            _Mynode = _Node;
        }

        public bool equal_to(ref ConnectionIterator _Right)
        {
            return _Mynode == _Right._Mynode;
        }
    }

    /// <summary>
    /// Access connections by name, kept by adoAccessManager.
    /// </summary>
    internal class ConnectionMap : ConnectionTree, IConnectionMapInserter
    {
    }

    namespace impl
    {
        internal interface IConnectionMapInserter
        {
            void insert(ref GenericPair<ConnectionIterator, bool> _Ans, GenericPair<string, OleDbConnection> _Val);
        }

        /// <summary>
        /// Tree node for a map from a name to an Access connection; like ConnectionTreeNode, the
        /// head is marked by a non-null _Mycont, and its value cannot be read.
        /// </summary>
        internal class OleDbConnectionTreeNode
        {
            public IBidirectionalContainer<GenericPair<string, OleDbConnection>> _Mycont;
            public OleDbConnectionTreeNode _Head;
            public OleDbConnectionTreeNode _Left;
            public OleDbConnectionTreeNode _Parent;
            public OleDbConnectionTreeNode _Right;
            public GenericPair<string, OleDbConnection> _Myval;

            public OleDbConnectionTreeNode(OleDbConnectionTreeNode _Larg, OleDbConnectionTreeNode _Parg, OleDbConnectionTreeNode _Rarg, OleDbConnectionTreeNode _Harg, GenericPair<string, OleDbConnection> _Val)
            {
                _Head = _Harg;
                _Left = _Larg;
                _Parent = _Parg;
                _Right = _Rarg;
                _Myval = _Val;
            }

            public OleDbConnectionTreeNode()
            {
            }

            public bool is_head()
            {
                return (_Mycont != null);
            }

            public OleDbConnectionTreeNode min_node()
            {
                OleDbConnectionTreeNode _Pnode = this;
                while (!_Pnode._Left.is_head())
                    _Pnode = _Pnode._Left;
                return _Pnode;
            }

            public OleDbConnectionTreeNode max_node()
            {
                OleDbConnectionTreeNode _Pnode = this;
                while (!_Pnode._Right.is_head())
                    _Pnode = _Pnode._Right;
                return _Pnode;
            }

            /// <summary>
            /// In-order successor; after the largest node comes the head.
            /// </summary>
            public OleDbConnectionTreeNode next_node()
            {
                if (!_Right.is_head())
                    return _Right.min_node();
                OleDbConnectionTreeNode _Pnode = this;
                while (!_Pnode._Parent.is_head() && _Pnode == _Pnode._Parent._Right)
                    _Pnode = _Pnode._Parent;
                return _Pnode._Parent;
            }

            public GenericPair<string, OleDbConnection> _Value
            {
                get
                {
                    if ((this == _Head) || (_Head == null))
                        throw new InvalidOperationException();
                    return _Myval;
                }
            }
        }

        /// <summary>
        /// Tree from a name to its Access connection, unique keys ordered by PairMapComparer, laid
        /// out as ado.ConnectionMap is: the head node is the end position, its _Parent the root,
        /// _Left the smallest node, _Right the largest, and every empty link points at the head.
        /// </summary>
        internal class ConnectionTree : PairMapComparer, IBidirectionalContainer<GenericPair<string, OleDbConnection>>
        {
            public OleDbConnectionTreeNode _Myhead;

            public ConnectionTree()
            {
                _Myhead = new OleDbConnectionTreeNode();
                _Myhead._Mycont = this;
                _Myhead._Head = _Myhead._Parent = _Myhead._Left = _Myhead._Right = _Myhead;
            }

            public ConnectionIterator make_iterator(OleDbConnectionTreeNode _Node)
            {
                return new ConnectionIterator(_Node);
            }

            public OleDbConnectionTreeNode get_node(ConnectionIterator _Where)
            {
                return _Where._Mynode;
            }

            /// <summary>
            /// The node under _Keyval, or the head when there is none.
            /// </summary>
            public ConnectionIterator find(string _Keyval)
            {
                OleDbConnectionTreeNode _Pnode = _Myhead._Parent;
                while (!_Pnode.is_head())
                {
                    if (comp(_Keyval, _Pnode._Myval.first))
                        _Pnode = _Pnode._Left;
                    else if (comp(_Pnode._Myval.first, _Keyval))
                        _Pnode = _Pnode._Right;
                    else
                        break;
                }
                return make_iterator(_Pnode);
            }

            /// <summary>
            /// Adds _Val unless its key is there already; _Ans gives the node under the key and whether
            /// _Val was added.
            /// </summary>
            public void insert(ref GenericPair<ConnectionIterator, bool> _Ans, GenericPair<string, OleDbConnection> _Val)
            {
                OleDbConnectionTreeNode _Pparent = _Myhead;
                OleDbConnectionTreeNode _Pnode = _Myhead._Parent;
                bool _Addleft = true;
                while (!_Pnode.is_head())
                {
                    _Pparent = _Pnode;
                    _Addleft = comp(_Val.first, _Pnode._Myval.first);
                    if (!_Addleft && !comp(_Pnode._Myval.first, _Val.first))
                    {
                        _Ans = new GenericPair<ConnectionIterator, bool>(make_iterator(_Pnode), false);
                        return;
                    }
                    _Pnode = _Addleft ? _Pnode._Left : _Pnode._Right;
                }

                OleDbConnectionTreeNode _Newnode = new OleDbConnectionTreeNode(_Myhead, _Pparent, _Myhead, _Myhead, _Val);
                if (_Pparent.is_head())
                    _Myhead._Parent = _Newnode;
                else if (_Addleft)
                    _Pparent._Left = _Newnode;
                else
                    _Pparent._Right = _Newnode;
                _Myhead._Left = _Myhead._Parent.min_node();
                _Myhead._Right = _Myhead._Parent.max_node();
                _Ans = new GenericPair<ConnectionIterator, bool>(make_iterator(_Newnode), true);
            }

            /// <summary>
            /// Unlinks _Where and returns the node after it; the unlinked node keeps no head, so its
            /// value can no longer be read.
            /// </summary>
            public OleDbConnectionTreeNode erase_node(OleDbConnectionTreeNode _Where)
            {
                OleDbConnectionTreeNode _Next = _Where.next_node();
                if (_Where._Left.is_head())
                    _Replace(_Where, _Where._Right);
                else if (_Where._Right.is_head())
                    _Replace(_Where, _Where._Left);
                else
                {   // _Next, the smallest node on the right, takes the place of _Where
                    if (_Next._Parent != _Where)
                    {
                        _Replace(_Next, _Next._Right);
                        _Next._Right = _Where._Right;
                        _Next._Right._Parent = _Next;
                    }
                    _Replace(_Where, _Next);
                    _Next._Left = _Where._Left;
                    _Next._Left._Parent = _Next;
                }

                bool _Empty = _Myhead._Parent.is_head();
                _Myhead._Left = _Empty ? _Myhead : _Myhead._Parent.min_node();
                _Myhead._Right = _Empty ? _Myhead : _Myhead._Parent.max_node();
                unmake_value(ref _Where._Myval);
                _Where._Head = null;
                return _Next;
            }

            private void _Replace(OleDbConnectionTreeNode _Old, OleDbConnectionTreeNode _New)
            {   // hang _New where _Old hangs from its parent
                if (_Old._Parent.is_head())
                    _Myhead._Parent = _New;
                else if (_Old == _Old._Parent._Left)
                    _Old._Parent._Left = _New;
                else
                    _Old._Parent._Right = _New;
                if (!_New.is_head())
                    _New._Parent = _Old._Parent;
            }
        }
    }
}
