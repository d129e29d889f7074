using System.CodeDom.Compiler;
using NormeTra.UaBase;

namespace NormeTra.UaServer.Model
{
    /// <summary>
    /// A class that declares constants for all Variables in the Model.
    /// </summary>
    [GeneratedCode("UaModeler", "1.4.2")]
    public static class VariableIds
    {
        /// <summary>
        /// The identifier for the TraceLevel_EnumStrings Variable.
        /// </summary>
        public static readonly ExpandedNodeId TraceLevel_EnumStrings = new ExpandedNodeId(6010u, "http://normetra.com/schemas/uaserver/model");
        /// <summary>
        /// The NodeId for the Configure_InputArguments Variable.
        /// </summary>
        public static readonly ExpandedNodeId Server_Trace_Configure_InputArguments = new ExpandedNodeId("Server.Trace.Configure.InputArguments", "http://normetra.com/schemas/uaserver/model");
        /// <summary>
        /// The NodeId for the Server_Trace_DefaultTraceLevel Variable.
        /// </summary>
        public static readonly ExpandedNodeId Server_Trace_DefaultTraceLevel = new ExpandedNodeId("Server.Trace.DefaultTraceLevel", "http://normetra.com/schemas/uaserver/model");
        /// <summary>
        /// The NodeId for the Server_Trace_FastTrace Variable.
        /// </summary>
        public static readonly ExpandedNodeId Server_Trace_FastTrace = new ExpandedNodeId("Server.Trace.FastTrace", "http://normetra.com/schemas/uaserver/model");
        /// <summary>
        /// The NodeId for the Server_Trace_MasterTraceEnabled Variable.
        /// </summary>
        public static readonly ExpandedNodeId Server_Trace_MasterTraceEnabled = new ExpandedNodeId("Server.Trace.MasterTraceEnabled", "http://normetra.com/schemas/uaserver/model");
        /// <summary>
        /// The NodeId for the Server_Trace_MaxEntriesPerLog Variable.
        /// </summary>
        public static readonly ExpandedNodeId Server_Trace_MaxEntriesPerLog = new ExpandedNodeId("Server.Trace.MaxEntriesPerLog", "http://normetra.com/schemas/uaserver/model");
        /// <summary>
        /// The NodeId for the Server_Trace_MaxLogFileBackups Variable.
        /// </summary>
        public static readonly ExpandedNodeId Server_Trace_MaxLogFileBackups = new ExpandedNodeId("Server.Trace.MaxLogFileBackups", "http://normetra.com/schemas/uaserver/model");
        /// <summary>
        /// The NodeId for the SetTraceLevel_InputArguments Variable.
        /// </summary>
        public static readonly ExpandedNodeId Server_Trace_SetTraceLevel_InputArguments = new ExpandedNodeId("Server.Trace.SetTraceLevel.InputArguments", "http://normetra.com/schemas/uaserver/model");
        /// <summary>
        /// The NodeId for the Server_Trace_TraceFilePath Variable.
        /// </summary>
        public static readonly ExpandedNodeId Server_Trace_TraceFilePath = new ExpandedNodeId("Server.Trace.TraceFilePath", "http://normetra.com/schemas/uaserver/model");
    }
}
