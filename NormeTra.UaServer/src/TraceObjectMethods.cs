// Missing half of NormeTra.UaServer: the method interface of the server's Trace object.
using NormeTra.UaBase;

namespace NormeTra.UaServer.Model
{
    /// <summary>The methods of the Trace object (Server.Trace.SetTraceLevel, Server.Trace.Configure).</summary>
    public interface ITraceObjectMethods
    {
        StatusCode SetTraceLevel(RequestContext context, TraceObjectModel model, bool masterTraceEnabled, TraceLevel defaultTraceLevel);
        StatusCode Configure(RequestContext context, TraceObjectModel model, string traceFilePath, uint maxEntriesPerLog, byte maxLogFileBackups, bool fastTrace);
    }
}
