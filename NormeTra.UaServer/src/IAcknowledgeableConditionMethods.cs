using NormeTra.UaBase;

namespace NormeTra.UaServer
{
    /// <summary>
    /// Describes an interface for acknowledgable condition methods which should be used with a interface for condition methods. 
    /// </summary>
    public interface IAcknowledgeableConditionMethods : IConditionMethods
    {
        /// <summary>
        /// Indicates that a condition has been acknowledged.
        /// </summary>
        StatusCode Acknowledge(RequestContext context, AcknowledgeableConditionModel model, byte[] EventId, LocalizedText Comment);

        /// <summary>
        /// Indicates that a condition has been confirmed.
        /// </summary>
        StatusCode Confirm(RequestContext context, AcknowledgeableConditionModel model, byte[] EventId, LocalizedText Comment);
    }
}
