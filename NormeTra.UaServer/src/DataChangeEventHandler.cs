using NormeTra.UaBase;

namespace NormeTra.UaServer
{
    /// <summary>
    /// A delegate used to call an event handler indicating data change on a node. 
    /// </summary>
    /// <param name="context">The current request context.</param>
    /// <param name="itemHandle">The handle for the monitored item to update.</param>
    /// <param name="dataValue">The value to update the MonitoredItem.</param>
    /// <param name="doNotBlockThread">Whether the receipient should do the work on a background thread or the current thread.</param>
    public delegate void DataChangeEventHandler(
        RequestContext      context,
        MonitoredItemHandle itemHandle,
        DataValue           dataValue,
        bool                doNotBlockThread);
}
