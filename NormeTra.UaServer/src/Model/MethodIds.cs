using System.CodeDom.Compiler;
using NormeTra.UaBase;

namespace NormeTra.UaServer.Model
{
    /// <summary>
    /// A class that declares constants for all Methods in the Model.
    /// </summary>
    [GeneratedCode("UaModeler", "1.4.2")]
    public static class MethodIds
    {
        /// <summary>
        /// The identifier for the Configure Method.
        /// </summary>
        public static readonly ExpandedNodeId Server_Trace_Configure = new ExpandedNodeId("Server.Trace.Configure", "http://normetra.com/schemas/uaserver/model");
        /// <summary>
        /// The identifier for the SetTraceLevel Method.
        /// </summary>
        public static readonly ExpandedNodeId Server_Trace_SetTraceLevel = new ExpandedNodeId("Server.Trace.SetTraceLevel", "http://normetra.com/schemas/uaserver/model");
    }
}
