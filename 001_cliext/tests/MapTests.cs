/*
 * Checks that three map classes keep the same ordered, unique-key behaviour, and that
 * Module1.MapSqlTypeName gives the expected type name for each code. Each private adapter wraps
 * one map behind IMap so that AssertMapRules can drive all three the same way. A lookup is judged
 * missing when find equals the end iterator built from the head node. Keys walks the nodes in
 * order, starting from the head's left node.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Data.SqlClient;
using Microsoft.VisualC.StlClr;
using Xunit;

// The maps are static in the ado classes; the tests must not change them at the same time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace cliext.Tests
{
    public class MapTests
    {
        // Each map used as the ado code uses it: insert a value, find a name against the end,
        // erase, and read a node's value.
        private interface IMap
        {
            /// <summary>
            /// Returns the second item of the pair that insert fills, which the rules expect to be
            /// false when the name is already kept.
            /// </summary>
            bool Insert(string name);
            /// <summary>
            /// Gives the stored value for a kept name, or null when the name is not kept.
            /// </summary>
            object Value(string name);
            void Erase(string name);
            List<string> Keys();
            /// <summary>
            /// Reads the value of the head node itself, which the rules expect to throw.
            /// </summary>
            object HeadValue();
        }

        private class SqlConnectionMap : IMap
        {
            private readonly ado.ConnectionMap _map = new ado.ConnectionMap();

            public bool Insert(string name)
            {
                // insert assigns this pair through the ref argument, so the null start value is
                // always replaced before result.second is read.
                GenericPair<ado.ConnectionMapIterator, bool> result = null;
                _map.insert(ref result, new ado.SqlConnectionWrapper(name, new SqlConnection("Data Source=" + name)));
                return result.second;
            }

            public object Value(string name)
            {
                // A name that is not kept is expected to come back as the end position, which is
                // made here from the head node, so equal_to then yields null rather than a node's
                // value.
                ado.ConnectionMapIterator where = _map.find(name), end = _map.make_iterator(_map._Myhead);
                return where.equal_to(ref end) ? null : where._Mynode._Value;
            }

            public void Erase(string name)
            {
                // Erasing goes through the node behind the found iterator. ReaderMap instead
                // erases by key.
                _map.erase_node(_map.get_node(_map.find(name)));
            }

            public List<string> Keys()
            {
                var keys = new List<string>();
                // The head's left node is expected to be the smallest key. next_node then steps
                // upward in key order until it comes back to the head, so the head's own value is
                // never read.
                for (var node = _map._Myhead._Left; !node.is_head(); node = node.next_node())
                    keys.Add(node._Value.first);
                return keys;
            }

            public object HeadValue()
            {
                return _map._Myhead._Value;
            }
        }

        private class ReaderMap : IMap
        {
            private readonly cliext.ReaderMap _map = new cliext.ReaderMap();

            public bool Insert(string name)
            {
                GenericPair<ReaderIterator, bool> result = null;
                _map.insert(ref result, new SqlReaderWrapper(name, null));
                return result.second;
            }

            public object Value(string name)
            {
                ReaderIterator where = _map.find(name), end = _map.make_iterator(_map._Myhead);
                return where.equal_to(ref end) ? null : where._Mynode._Value;
            }

            public void Erase(string name)
            {
                _map.erase(name);
            }

            public List<string> Keys()
            {
                var keys = new List<string>();
                for (var node = _map._Myhead._Left; !node.is_head(); node = node.next_node())
                    keys.Add(node._Value.first);
                return keys;
            }

            public object HeadValue()
            {
                return _map._Myhead._Value;
            }
        }

        private class AccessConnectionMap : IMap
        {
            private readonly ConnectionMap _map = new ConnectionMap();

            public bool Insert(string name)
            {
                GenericPair<ConnectionIterator, bool> result = null;
                ((impl.IConnectionMapInserter)_map).insert(ref result, new ConnectionInfo(name, new OleDbConnection("Data Source=" + name)));
                return result.second;
            }

            public object Value(string name)
            {
                ConnectionIterator where = _map.find(name), end = _map.make_iterator(_map._Myhead);
                return where.equal_to(ref end) ? null : where._Mynode._Value;
            }

            public void Erase(string name)
            {
                _map.erase_node(_map.get_node(_map.find(name)));
            }

            public List<string> Keys()
            {
                var keys = new List<string>();
                for (var node = _map._Myhead._Left; !node.is_head(); node = node.next_node())
                    keys.Add(node._Value.first);
                return keys;
            }

            public object HeadValue()
            {
                return _map._Myhead._Value;
            }
        }

        private static void AssertMapRules(IMap map)
        {
            // Inserting d first and then the halves (b, f, then a, c, e, g) feeds all seven keys
            // out of order, so Keys must still return a to g sorted. Each of these first inserts
            // must report a new key.
            foreach (string name in new[] { "d", "b", "f", "a", "c", "e", "g" })
                Assert.True(map.Insert(name));

            // A second insert of "b" must report false and leave the first value in place.
            // Assert.Same checks it by reference, not by equality.
            object first = map.Value("b");
            Assert.False(map.Insert("b"));
            Assert.Same(first, map.Value("b"));
            Assert.Null(map.Value("x"));
            Assert.Equal(new[] { "a", "b", "c", "d", "e", "f", "g" }, map.Keys());

            // Erasing d (inserted first), a (smallest) and g (largest) removes an inner key and
            // both ends. The four remaining keys must then still be found in order, and d must
            // not.
            map.Erase("d");
            map.Erase("a");
            map.Erase("g");
            Assert.Equal(new[] { "b", "c", "e", "f" }, map.Keys());
            foreach (string name in new[] { "b", "c", "e", "f" })
                Assert.NotNull(map.Value(name));
            Assert.Null(map.Value("d"));

            // The head only marks the ends of the walk and holds no entry, so reading its value
            // must throw InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => map.HeadValue());
        }

        [Fact]
        public void SqlConnectionMapKeepsTheMapRules()
        {
            AssertMapRules(new SqlConnectionMap());
        }

        [Fact]
        public void ReaderMapKeepsTheMapRules()
        {
            AssertMapRules(new ReaderMap());
        }

        [Fact]
        public void AccessConnectionMapKeepsTheMapRules()
        {
            AssertMapRules(new AccessConnectionMap());
        }

        /// <summary>
        /// Codes arrive as strings. Both 14 and 131 name decimal, while a code with no entry, such
        /// as 8, or a null code gives the empty string.
        /// </summary>
        [Theory]
        [InlineData("2", "smallint")]
        [InlineData("3", "int")]
        [InlineData("5", "float")]
        [InlineData("7", "datetime")]
        [InlineData("11", "bit")]
        [InlineData("14", "decimal")]
        [InlineData("130", "nvarchar")]
        [InlineData("131", "decimal")]
        [InlineData("8", "")]
        [InlineData(null, "")]
        public void MapSqlTypeNameNamesTheSqlServerType(string code, string typeName)
        {
            Assert.Equal(typeName, Module1.MapSqlTypeName(code));
        }
    }
}
