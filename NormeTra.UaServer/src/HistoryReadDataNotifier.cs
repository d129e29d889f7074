using NormeTra.UaBase;

namespace NormeTra.UaServer
{
    /// <summary>
    /// A delegate used to update the results for a HistoryReadData request.
    /// </summary>
    /// <param name="operationHandle">The operation state.</param>
    /// <param name="callbackData">The callback data.</param>
    /// <param name="result">The result.</param>
    /// <param name="doNotBlockThread">Whether the receipient should do the work on a background thread or the current thread.</param>
    public delegate void HistoryReadDataCompleteEventHandler(
        HistoryDataOperationHandle      operationHandle,
        object                          callbackData,
        HistoryReadResult               result,
        bool                            doNotBlockThread);
}
