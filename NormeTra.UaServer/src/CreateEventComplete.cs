using NormeTra.UaBase;

namespace NormeTra.UaServer
{
    /// <summary>
    /// A delegate used to update the results for a call on the address space.
    /// </summary>
    /// <param name="handle">The operation state.</param>
    /// <param name="callbackData">The callback data.</param>
    /// <param name="result">The result.</param>
    /// <param name="doNotBlockThread">Whether the receipient should do the work on a background thread or the current thread.</param>
    public delegate void CallCompleteEventHandler(
        MethodOperationHandle   handle,
        object                  callbackData,
        CallMethodResult        result,
        bool                    doNotBlockThread
        );
}
