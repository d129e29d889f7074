// Missing half of NormeTra.UaServer: enumerations used by the server classes.
using System;

namespace NormeTra.UaServer
{
    /// <summary>The kind of work a transaction carries.</summary>
    public enum TransactionType
    {
        Unknown = 0, Read, Write, CreateMonitoredItems, ModifyMonitoredItems, SetMonitoringMode, DeleteMonitoredItems,
        HistoryReadRaw, HistoryReadProcessed, HistoryReadAtTime, HistoryReadEvents, HistoryUpdateData, HistoryUpdateStructured,
        HistoryUpdateEvents, HistoryDeleteRaw, HistoryDeleteAtTime, HistoryDeleteEvents
    }

    /// <summary>The service a request belongs to.</summary>
    public enum ServiceType
    {
        Unknown = 0, FindServers, GetEndpoints, CreateSession, ActivateSession, CloseSession, Cancel, AddNodes, AddReferences,
        DeleteNodes, DeleteReferences, Browse, BrowseNext, TranslateBrowsePathsToNodeIds, RegisterNodes, UnregisterNodes,
        QueryFirst, QueryNext, Read, HistoryRead, Write, HistoryUpdate, Call, CreateMonitoredItems, ModifyMonitoredItems,
        SetMonitoringMode, SetTriggering, DeleteMonitoredItems, CreateSubscription, ModifySubscription, SetPublishingMode,
        Publish, Republish, TransferSubscriptions, DeleteSubscriptions
    }

    /// <summary>Selects the attributes GetNodeMetadata returns.</summary>
    [Flags]
    public enum NodeMetadataMask
    {
        None = 0, NodeClass = 1, BrowseName = 2, DisplayName = 4, TypeDefinition = 8, DataType = 16, All = 31
    }

    /// <summary>The publishing state of a subscription.</summary>
    public enum PublishingState
    {
        Idle = 0, WaitingForPublish, NotificationsAvailable, Expired
    }

    /// <summary>The kind of a monitored item.</summary>
    public enum MonitoredItemType
    {
        Data = 0, Event = 1
    }
}

namespace NormeTra.UaServer.Model
{
    /// <summary>The trace levels of the server's Trace object.</summary>
    public enum TraceLevel
    {
        None = 0, Error = 1, Warning = 2, System = 3, Info = 4, InterfaceCall = 5, Constructor = 6, ProgramFlow = 7, Data = 8
    }
}
