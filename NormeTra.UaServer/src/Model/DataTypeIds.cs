using System.CodeDom.Compiler;
using NormeTra.UaBase;

namespace NormeTra.UaServer.Model
{
    /// <summary>
    /// A class that declares constants for all DataTypes in the Model.
    /// </summary>
    [GeneratedCode("UaModeler", "1.4.2")]
    public static class DataTypeIds
    {
        /// <summary>
        /// The identifier for the TraceLevel DataType.
        /// </summary>
        public static readonly ExpandedNodeId TraceLevel = new ExpandedNodeId(3002u, "http://normetra.com/schemas/uaserver/model");
    }
}
