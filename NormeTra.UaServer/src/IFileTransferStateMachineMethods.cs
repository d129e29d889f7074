using NormeTra.UaBase;

namespace NormeTra.UaServer
{
    /// <summary>
    /// Describes an interface for FileTransferStateMachine methods. 
    /// </summary>
    public interface IFileTransferStateMachineMethods  
    {
        /// <summary>Triggers the transition to 'Closed' state.</summary>
        StatusCode Reset(RequestContext context, FileTransferStateMachineModel model);
    }
}
