using System.CodeDom.Compiler;
using NormeTra.UaBase;

namespace NormeTra.UaServer.Model
{
    /// <summary>
    /// A class that declares constants for all Objects in the Model.
    /// </summary>
    [GeneratedCode("UaModeler", "1.4.2")]
    public static class ObjectIds
    {
        /// <summary>
        /// The NodeId for the Server_Trace Object.
        /// </summary>
        public static readonly ExpandedNodeId Server_Trace = new ExpandedNodeId("Server.Trace", "http://normetra.com/schemas/uaserver/model");
    }
}
