// Missing half of NormeTra.UaServer: the ServerInternalClient members its callers use that the class lacks.
using NormeTra.UaBase;

namespace NormeTra.UaServer
{
    public partial class ServerInternalClient
    {
        /// <summary>Reads an attribute; the type's default value when it cannot be read.</summary>
        public T ReadAttribute<T>(RequestContext context, NodeId nodeId, uint attributeId) => ReadAttribute(context, nodeId, attributeId, default(T));

        /// <summary>Reads the value of a component of a node given by an expanded node id.</summary>
        public T ReadValue<T>(RequestContext context, ExpandedNodeId nodeId, QualifiedName componentName, T defaultValue)
        {
            NodeId localId = NodeId.ToNodeId(nodeId, m_server.NamespaceUris);
            return localId == null ? defaultValue : ReadValue(context, localId, componentName, defaultValue);
        }
    }
}
