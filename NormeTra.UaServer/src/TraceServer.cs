using NormeTra.UaBase;

namespace NormeTra.UaServer
{
    /// <summary>
    /// Defines the trace module info for the NormeTra server module.
    /// This value is used with the trace file location.
    /// </summary>
	public class TraceServerModuleInfo : TraceModuleInfo
    {
        /// <summary>
        /// The constructor.
        /// </summary>
        public TraceServerModuleInfo()
        {
            // Every TraceServer instance writes under this one module name. It differs from
            // "NormeTra.ServerInternal", which keeps this module's trace files apart from the
            // internal module's.
            Name = "NormeTra.Server";
        }
    }

    /// <summary>
    /// Defines the trace specific to the NormeTra server module.
    /// All trace files written by this module will have the same module name.
    /// The module name is defined via a TraceServerModuleInfo object.
    /// </summary>
	public class TraceServer : TraceBase<TraceServerModuleInfo>
	{
        /// <summary>
        /// Creates the trace object for this module.
        /// </summary>
		public TraceServer()
		{
		}
    }
}
