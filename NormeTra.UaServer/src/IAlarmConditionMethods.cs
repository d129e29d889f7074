using NormeTra.UaBase;

namespace NormeTra.UaServer
{
    /// <summary>
    /// Describes an interface for alarm condition methods which should be used with a interface for condition methods. 
    /// </summary>
    public interface IAlarmConditionMethods : IAcknowledgeableConditionMethods
    {
        /// <summary>Plase the condition in service.</summary>
        StatusCode PlaceInService(RequestContext context, AlarmConditionModel model);

        /// <summary>Remove the condition from service.</summary>
        StatusCode RemoveFromService(RequestContext context, AlarmConditionModel model);

        /// <summary>Reset the condition.</summary>
        StatusCode Reset(RequestContext context, AlarmConditionModel model);

        /// <summary>Silences the alarm.</summary>
        StatusCode Silence(RequestContext context, AlarmConditionModel model);

        /// <summary>Suppress the alarm.</summary>
        StatusCode Suppress(RequestContext context, AlarmConditionModel model);

        /// <summary>Unsuppress the alarm.</summary>
        StatusCode Unsuppress(RequestContext context, AlarmConditionModel model);
    }
}
