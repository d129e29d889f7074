using NormeTra.UaBase;

namespace NormeTra.UaServer
{
    /// <summary>
    /// A delegate used to update the results for a call on the address space.
    /// </summary>
    /// <param name="context">The current request context.</param>
    /// <param name="notifierId">The notifier id.</param>
    /// <param name="handle">The handle.</param>
    /// <returns>The status of the operation.</returns>
    public delegate StatusCode GetHistoryEventHandleEventHandler(
       RequestContext          context,
       NodeId                  notifierId,
       out HistoryEventHandle  handle);
}
