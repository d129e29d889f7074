using NormeTra.UaBase;

namespace NormeTra.UaServer
{
    /// <summary>
    /// Defines the trace module info for the NormeTra internal server module.
    /// This value is used with the trace file location.
    /// </summary>
	public class TraceServerInternalModuleInfo : TraceModuleInfo
    {
        /// <summary>
        /// The constructor.
        /// </summary>
        public TraceServerInternalModuleInfo()
        {
            // Every TraceServerInternal instance writes under this one module name. It differs
            // from "NormeTra.Server", so changing either name can merge or split the two modules'
            // trace files.
            Name = "NormeTra.ServerInternal";
        }
    }

    /// <summary>
    /// Defines the trace specific to the NormeTra internal server module.
    /// All trace files written by this module will have the same module name.
    /// The module name is defined via a TraceServerInternalModuleInfo object.
    /// </summary>
	public class TraceServerInternal : TraceBase<TraceServerInternalModuleInfo>
    {
        /// <summary>
        /// Creates the trace object for this module.
        /// </summary>
        public TraceServerInternal()
		{
		}
    }
}
