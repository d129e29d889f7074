using NormeTra.UaBase;

namespace NormeTra.UaServer
{
    /// <summary>
    /// Describes an interface for alarm metrics methods. 
    /// </summary>
    public interface IAlarmMetricsMethods
    {
        /// <summary> Reset the alarm metrics.</summary>
        StatusCode Reset(RequestContext context, AlarmMetricsModel model);
    }
}
