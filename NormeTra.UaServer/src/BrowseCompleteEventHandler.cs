using NormeTra.UaBase;

namespace NormeTra.UaServer
{
    /// <summary>
    /// A delegate used to update the results for a browse request.
    /// </summary>
    /// <param name="operationHandle">The operation state.</param>
    /// <param name="callbackData">The callback data.</param>
    /// <param name="browseResult">The browse result.</param>
    /// <param name="continuationPoint">The continuation point.</param>
    /// <param name="doNotBlockThread">Whether thread should block until the task is done.</param>
    public delegate void BrowseCompletedEventHandler(
        BrowseOperationHandle   operationHandle,
        object                  callbackData,
        BrowseResult            browseResult,
        ContinuationPoint       continuationPoint,
        bool                    doNotBlockThread
        );
}
