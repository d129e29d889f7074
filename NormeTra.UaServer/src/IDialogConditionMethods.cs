using NormeTra.UaBase;

namespace NormeTra.UaServer
{
    /// <summary>
    /// Describes an interface for dialog condition methods which should be used with a interface for condition methods. 
    /// </summary>
    public interface IDialogConditionMethods : IConditionMethods
    {
        /// <summary>Is used to send the response to the Server for the DialogCondition instance.</summary>
        StatusCode Respond(RequestContext context, DialogConditionModel model, int SelectedResponse);
    }
}
