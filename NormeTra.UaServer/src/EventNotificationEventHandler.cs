using NormeTra.UaBase;

namespace NormeTra.UaServer
{
    /// <summary>
    /// A delegate used to call an event handler indicating change to a event of a NodeManager. 
    /// </summary>
    /// <param name="context">The context.</param>
    /// <param name="itemHandle">The MonitoredItemHandle.</param>
    /// <param name="e">The event to report.</param>
    /// <param name="doNotBlockThread">Whether the receipient should do the work on a background thread or the current thread.</param>
    public delegate void EventNotificationEventHandler(
        RequestContext      context,
        MonitoredItemHandle itemHandle,
        GenericEvent        e,
        bool                doNotBlockThread);
}
