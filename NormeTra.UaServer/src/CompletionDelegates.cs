// Missing half of NormeTra.UaServer: the callbacks that complete asynchronous node manager operations.
using NormeTra.UaBase;

namespace NormeTra.UaServer
{
    /// <summary>Completes a read operation.</summary>
    public delegate void ReadCompleteEventHandler(NodeAttributeOperationHandle operationHandle, object callbackData, DataValue dataValue, bool doNotBlockThread);

    /// <summary>Completes a write operation.</summary>
    public delegate void WriteCompleteEventHandler(NodeAttributeOperationHandle operationHandle, object callbackData, StatusCode result, bool doNotBlockThread);

    /// <summary>Completes the start of a data monitored item.</summary>
    public delegate void StartDataMonitoringCompleteEventHandler(NodeAttributeOperationHandle operationHandle, object callbackData, MonitoredItemHandle itemHandle, DataMonitoringResult result, bool doNotBlockThread);

    /// <summary>Completes the start of an event monitored item.</summary>
    public delegate void StartEventMonitoringCompleteEventHandler(NotifierOperationHandle operationHandle, object callbackData, MonitoredItemHandle itemHandle, EventMonitoringResult result, bool doNotBlockThread);

    /// <summary>Completes the change of a data monitored item.</summary>
    public delegate void ModifyDataMonitoringCompleteEventHandler(MonitoredItemOperationHandle operationHandle, object callbackData, DataMonitoringResult result, bool doNotBlockThread);

    /// <summary>Completes the change of an event monitored item.</summary>
    public delegate void ModifyEventMonitoringCompleteEventHandler(MonitoredItemOperationHandle operationHandle, object callbackData, EventMonitoringResult result, bool doNotBlockThread);

    /// <summary>Completes a monitoring mode change.</summary>
    public delegate void SetMonitoringModeCompleteEventHandler(MonitoredItemOperationHandle operationHandle, object callbackData, StatusCode result, bool doNotBlockThread);

    /// <summary>Completes the stop of a monitored item.</summary>
    public delegate void StopMonitoringCompleteEventHandler(MonitoredItemOperationHandle operationHandle, object callbackData, StatusCode result, bool doNotBlockThread);

    /// <summary>Completes a browse path translation.</summary>
    public delegate void TranslateCompletedEventHandler(BrowseOperationHandle operationHandle, object callbackData, BrowsePathResult result, bool doNotBlockThread);
}
