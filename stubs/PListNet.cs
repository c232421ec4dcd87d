// Replacement for PListNet, the plist library the maker uses: the node types that Luminar4.Core
// reads and builds, with the parsing itself handed on to the plist-cil package.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Claunia.PropertyList;
using PListNet.Nodes;

namespace PListNet
{
    public abstract class PNode
    {
    }

    public abstract class PNode<T> : PNode
    {
        public T Value { get; set; }
    }

    public static class PList
    {
        public static PNode Load(Stream stream)
        {
            return ToNode(PropertyListParser.Parse(stream));
        }

        private static PNode ToNode(NSObject value)
        {
            switch (value)
            {
                case NSDictionary dictionary:
                    var dictionaryNode = new DictionaryNode();
                    foreach (var item in dictionary)
                    {
                        dictionaryNode.Add(item.Key, ToNode(item.Value));
                    }

                    return dictionaryNode;

                case NSArray array:
                    return new ArrayNode(array.Select(ToNode));

                case NSNumber number when number.isBoolean():
                    return new BooleanNode(number.ToBool());

                case NSNumber number when number.isInteger():
                    return new IntegerNode(number.ToLong());

                case NSNumber number:
                    return new RealNode(number.ToDouble());

                // Dates, binary data and any other value not matched above become a StringNode
                // holding the value's ToString text in this stub. PListNet gives these values
                // their own node types, such as DateNode and DataNode.
                default:
                    return new StringNode(value.ToString());
            }
        }
    }
}

namespace PListNet.Nodes
{
    public class DictionaryNode : PNode, IEnumerable<KeyValuePair<string, PNode>>
    {
        private readonly OrderedDictionary<string, PNode> _nodes = new OrderedDictionary<string, PNode>();

        public PNode this[string key]
        {
            get => _nodes[key];
            set => _nodes[key] = value;
        }

        public void Add(string key, PNode node) => _nodes.Add(key, node);

        public bool TryGetValue(string key, out PNode node) => _nodes.TryGetValue(key, out node);

        public IEnumerator<KeyValuePair<string, PNode>> GetEnumerator() => _nodes.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class ArrayNode : PNode, IEnumerable<PNode>
    {
        private readonly List<PNode> _nodes;

        public ArrayNode(IEnumerable<PNode> nodes = null)
        {
            _nodes = nodes?.ToList() ?? new List<PNode>();
        }

        public void Add(PNode node) => _nodes.Add(node);

        public IEnumerator<PNode> GetEnumerator() => _nodes.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class StringNode : PNode<string>
    {
        public StringNode(string value) => Value = value;
    }

    public class IntegerNode : PNode<long>
    {
        public IntegerNode(long value) => Value = value;
    }

    public class RealNode : PNode<double>
    {
        public RealNode(double value) => Value = value;
    }

    public class BooleanNode : PNode<bool>
    {
        public BooleanNode(bool value) => Value = value;
    }
}
