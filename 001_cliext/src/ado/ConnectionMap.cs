using System.Data.SqlClient;
using Microsoft.VisualC.StlClr;
using Microsoft.VisualC.StlClr.Generic;
using cliext.impl;

namespace ado
{
    internal class SqlConnectionWrapper : GenericPair<string, SqlConnection>
    {
        public SqlConnectionWrapper(string name, SqlConnection connection)
            : base(name, connection)
        {
        }
    }

    internal class ConnectionMapIterator
    {
        public ConnectionTreeNode _Mynode;

        public ConnectionMapIterator(ConnectionTreeNode _Node)
        {
            _Mynode = _Node;
        }

        public bool equal_to(ref ConnectionMapIterator _Right)
        {
            return _Mynode == _Right._Mynode;
        }
    }

    /// <summary>
    /// Map from a name to its SQL Server connection, unique keys ordered by StringMap: a binary
    /// tree whose head node is the end position. The head's _Parent is the root, _Left the
    /// smallest node, _Right the largest, and every empty link points at the head.
    /// </summary>
    internal class ConnectionMap : StringMap, IBidirectionalContainer<GenericPair<string, SqlConnection>>
    {
        public ConnectionTreeNode _Myhead;

        public ConnectionMap()
        {
            _Myhead = new ConnectionTreeNode();
            _Myhead._Mycont = this;
            _Myhead._Head = _Myhead._Parent = _Myhead._Left = _Myhead._Right = _Myhead;
        }

        public ConnectionMapIterator make_iterator(ConnectionTreeNode _Node)
        {
            return new ConnectionMapIterator(_Node);
        }

        public ConnectionTreeNode get_node(ConnectionMapIterator _Where)
        {
            return _Where._Mynode;
        }

        /// <summary>
        /// The node under _Keyval, or the head when there is none.
        /// </summary>
        public ConnectionMapIterator find(string _Keyval)
        {
            ConnectionTreeNode _Pnode = _Myhead._Parent;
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
        public void insert(ref GenericPair<ConnectionMapIterator, bool> _Ans, GenericPair<string, SqlConnection> _Val)
        {
            ConnectionTreeNode _Pparent = _Myhead;
            ConnectionTreeNode _Pnode = _Myhead._Parent;
            bool _Addleft = true;
            while (!_Pnode.is_head())
            {
                _Pparent = _Pnode;
                _Addleft = comp(_Val.first, _Pnode._Myval.first);
                if (!_Addleft && !comp(_Pnode._Myval.first, _Val.first))
                {
                    _Ans = new GenericPair<ConnectionMapIterator, bool>(make_iterator(_Pnode), false);
                    return;
                }
                _Pnode = _Addleft ? _Pnode._Left : _Pnode._Right;
            }

            ConnectionTreeNode _Newnode = new ConnectionTreeNode(_Myhead, _Pparent, _Myhead, _Myhead, _Val, 0);
            if (_Pparent.is_head())
                _Myhead._Parent = _Newnode;
            else if (_Addleft)
                _Pparent._Left = _Newnode;
            else
                _Pparent._Right = _Newnode;
            _Myhead._Left = _Myhead._Parent.min_node();
            _Myhead._Right = _Myhead._Parent.max_node();
            _Ans = new GenericPair<ConnectionMapIterator, bool>(make_iterator(_Newnode), true);
        }

        /// <summary>
        /// Unlinks _Where and returns the node after it; the unlinked node keeps no head, so its
        /// value can no longer be read.
        /// </summary>
        public ConnectionTreeNode erase_node(ConnectionTreeNode _Where)
        {
            ConnectionTreeNode _Next = _Where.next_node();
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

        private void _Replace(ConnectionTreeNode _Old, ConnectionTreeNode _New)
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
