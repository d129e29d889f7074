/*
 * Holds a node together with a handle type and data, all freely settable.
 */
using NormeTra.UaServer;
using NormeTra.UaBase;

namespace NormeTra.UaServer
{
    public class NodeAttributeConfiguration
    {
        public Node Node { get; set; }
        public uint HandleType { get; set; }
        public object HandleData { get; set; }
    }
}
