using NormeTra.UaBase;

namespace NormeTra.UaServer
{
    /// <summary>
    /// Describes an interface for condition methods. 
    /// </summary>
    public interface IConditionMethods
    {
        /// <summary>
        /// Adds a comment to a condition.
        /// </summary>
        StatusCode AddComment(RequestContext context, ConditionModel model, byte[] EventId, LocalizedText Comment);

        /// <summary>
        /// Disables a condition.
        /// </summary>
        StatusCode Disable(RequestContext context, ConditionModel model);

        /// <summary>
        /// Enables a condition.
        /// </summary>
        StatusCode Enable(RequestContext context, ConditionModel model);
    }
}
