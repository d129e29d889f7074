// Missing half of NormeTra.UaServer: the handles a node manager hands out for nodes, methods,
// history and monitored items, and the operation/transaction handles built on them.
using System;
using System.Collections.Generic;
using NormeTra.UaBase;

namespace NormeTra.UaServer
{
    /// <summary>The values of HandleBase.Type.</summary>
    public static class NodeAttributeType
    {
        /// <summary>The node is stored in the node manager's memory.</summary>
        public const uint InMemory = 0;
        /// <summary>The node is mapped to a model object.</summary>
        public const uint Mapped = 1;
    }

    /// <summary>The base of the handles that identify a node inside its node manager.</summary>
    public class HandleBase
    {
        public HandleBase(NodeId nodeId, INodeManager nodeManager, IUserAccessManager userAccessManager)
        {
            NodeId = nodeId;
            NodeManager = nodeManager;
            UserAccessManager = userAccessManager;
        }

        public NodeId NodeId { get; protected set; }
        public INodeManager NodeManager { get; private set; }
        public IUserAccessManager UserAccessManager { get; private set; }
        /// <summary>How the node is stored (see NodeAttributeType).</summary>
        public uint Type { get; set; }
        /// <summary>Data of the node manager (usually the Node).</summary>
        public object UserData { get; set; }
        /// <summary>The UserData of the node.</summary>
        public object NodeData { get; set; }

        public override string ToString() => GetType().Name + " " + NodeId;
    }

    /// <summary>A handle for browsing a node.</summary>
    public class BrowseHandle : HandleBase
    {
        public BrowseHandle(INodeManager nodeManager, IUserAccessManager userAccessManager, NodeId nodeId)
            : base(nodeId, nodeManager, userAccessManager)
        {
        }
    }

    /// <summary>A handle for calling a method on an object.</summary>
    public class MethodHandle : HandleBase
    {
        public MethodHandle(IMethodManager methodManager, INodeManager nodeManager, IUserAccessManager userAccessManager, NodeId objectId, NodeId methodId)
            : base(objectId, nodeManager, userAccessManager)
        {
            MethodManager = methodManager;
            ObjectId = objectId;
            MethodId = methodId;
        }

        public IMethodManager MethodManager { get; private set; }
        public NodeId ObjectId { get; set; }
        public NodeId MethodId { get; set; }
        public NodeId MethodDeclarationId { get; set; }
        public object MethodData { get; set; }
        public BrowseHandle BrowseHandle { get; set; }
        public CallMethodEventHandler Dispatcher { get; set; }
    }

    /// <summary>A handle for the history of a variable.</summary>
    public class HistoryDataHandle : HandleBase
    {
        public HistoryDataHandle(IHistoryReadDataManager readManager, IHistoryUpdateDataManager updateManager, INodeManager nodeManager, IUserAccessManager userAccessManager, NodeId nodeId)
            : base(nodeId, nodeManager, userAccessManager)
        {
            ReadManager = readManager;
            UpdateManager = updateManager;
        }

        public IHistoryReadDataManager ReadManager { get; set; }
        public IHistoryUpdateDataManager UpdateManager { get; set; }
        public BrowseHandle BrowseHandle { get; set; }
    }

    /// <summary>A handle for the event history of a notifier.</summary>
    public class HistoryEventHandle : HandleBase
    {
        public HistoryEventHandle(IHistoryReadEventManager readManager, IHistoryUpdateEventManager updateManager, INodeManager nodeManager, IUserAccessManager userAccessManager, NodeId nodeId)
            : base(nodeId, nodeManager, userAccessManager)
        {
            ReadManager = readManager;
            UpdateManager = updateManager;
        }

        public IHistoryReadEventManager ReadManager { get; set; }
        public IHistoryUpdateEventManager UpdateManager { get; set; }
        public BrowseHandle BrowseHandle { get; set; }
    }

    /// <summary>Identifies a monitored item inside the manager that samples it.</summary>
    public class MonitoredItemHandle
    {
        public MonitoredItemHandle(NodeAttributeHandle nodeHandle, uint monitoredItemId)
        {
            NodeHandle = nodeHandle;
            MonitoredItemId = monitoredItemId;
            ItemType = MonitoredItemType.Data;
        }

        public MonitoredItemHandle(NotifierHandle notifierHandle, uint monitoredItemId)
        {
            NotifierHandle = notifierHandle;
            MonitoredItemId = monitoredItemId;
            ItemType = MonitoredItemType.Event;
            EventManager = notifierHandle?.EventManager;
        }

        public MonitoredItemType ItemType { get; set; }
        public uint MonitoredItemId { get; private set; }
        public NodeAttributeHandle NodeHandle { get; private set; }
        public NotifierHandle NotifierHandle { get; private set; }
        public IEventManager EventManager { get; set; }
        public object UserData { get; set; }
        public NodeId NodeId => NodeHandle != null ? NodeHandle.NodeId : NotifierHandle?.NodeId;
        public IIOManager IOManager => NodeHandle?.IOManager;

        public override string ToString() => "Item " + MonitoredItemId + " " + NodeId;
    }

    /// <summary>One browse operation.</summary>
    public class BrowseOperationHandle : OperationHandle
    {
        public BrowseOperationHandle(BrowseHandle browseHandle, ViewHandle viewHandle)
        {
            BrowseHandle = browseHandle;
            ViewHandle = viewHandle;
        }

        public BrowseHandle BrowseHandle { get; private set; }
        public ViewHandle ViewHandle { get; private set; }
        public INodeManager NodeManager => BrowseHandle?.NodeManager;
        public NodeId NodeId => BrowseHandle?.NodeId;
    }

    /// <summary>One method call.</summary>
    public class MethodOperationHandle : OperationHandle
    {
        public MethodOperationHandle(MethodHandle methodHandle) { MethodHandle = methodHandle; }
        public MethodHandle MethodHandle { get; private set; }
        public IMethodManager MethodManager => MethodHandle?.MethodManager;
    }

    /// <summary>One history data operation.</summary>
    public class HistoryDataOperationHandle : OperationHandle
    {
        public HistoryDataOperationHandle(HistoryDataHandle nodeHandle) { NodeHandle = nodeHandle; }
        public HistoryDataHandle NodeHandle { get; private set; }
        public NodeId NodeId => NodeHandle?.NodeId;
        public IHistoryReadDataManager ReadManager => NodeHandle?.ReadManager;
        public IHistoryUpdateDataManager UpdateManager => NodeHandle?.UpdateManager;
    }

    /// <summary>One history event operation.</summary>
    public class HistoryEventOperationHandle : OperationHandle
    {
        public HistoryEventOperationHandle(HistoryEventHandle nodeHandle) { NodeHandle = nodeHandle; }
        public HistoryEventHandle NodeHandle { get; private set; }
        public NodeId NodeId => NodeHandle?.NodeId;
        public IHistoryReadEventManager ReadManager => NodeHandle?.ReadManager;
        public IHistoryUpdateEventManager UpdateManager => NodeHandle?.UpdateManager;
    }

    /// <summary>A transaction of history data operations.</summary>
    public class HistoryDataTransactionHandle : TransactionHandle
    {
        public HistoryDataTransactionHandle(RequestContext context, TransactionType transactionType, Delegate callback, object callbackData)
            : base(context, transactionType, CallbackTypes.ForHistoryData(transactionType, callback), callbackData)
        {
        }

        /// <summary>The read details of the transaction.</summary>
        public HistoryReadDetails Details { get; set; }
        public TimestampsToReturn TimestampsToReturn { get; set; }
        public List<HistoryDataOperationHandle> HistoryDataHandles { get; } = new List<HistoryDataOperationHandle>();
    }

    /// <summary>A transaction of read, write and monitoring operations.</summary>
    public class DataTransactionHandle : TransactionHandle
    {
        public DataTransactionHandle(RequestContext context, TransactionType transactionType, Delegate callback, object callbackData)
            : base(context, transactionType, CallbackTypes.ForData(transactionType, callback), callbackData)
        {
        }

        public double MaxAge { get; set; }
        public TimestampsToReturn TimestampsToReturn { get; set; }
        public List<NodeAttributeOperationHandle> NodeHandles { get; } = new List<NodeAttributeOperationHandle>();
        public List<MonitoredItemOperationHandle> ItemHandles { get; } = new List<MonitoredItemOperationHandle>();
    }

    /// <summary>A transaction of history event operations.</summary>
    public class HistoryEventTransactionHandle : TransactionHandle
    {
        public HistoryEventTransactionHandle(RequestContext context, TransactionType transactionType, Delegate callback, object callbackData)
            : base(context, transactionType, CallbackTypes.ForHistoryEvents(transactionType, callback), callbackData)
        {
        }

        /// <summary>The read details of the transaction.</summary>
        public ReadEventDetails Details { get; set; }
        public List<HistoryEventOperationHandle> HistoryEventHandles { get; } = new List<HistoryEventOperationHandle>();
    }

    /// <summary>A node registered with RegisterNodes and the handles resolved for it.</summary>
    public class RegisteredNode
    {
        public NodeId RegisteredNodeId { get; set; }
        public NodeId ActualNodeId { get; set; }
        public BrowseHandle BrowseHandle { get; set; }
        public NodeAttributeHandle NodeHandle { get; set; }
        public NotifierHandle NotifierHandle { get; set; }
        public HistoryDataHandle HistoryDataHandle { get; set; }
        public HistoryEventHandle HistoryEventHandle { get; set; }
    }

    /// <summary>The attributes of a node returned by GetNodeMetadata.</summary>
    public class NodeMetadata
    {
        public NodeId NodeId { get; set; }
        public NodeClass NodeClass { get; set; }
        public QualifiedName BrowseName { get; set; }
        public LocalizedText DisplayName { get; set; }
        public NodeId TypeDefinitionId { get; set; }
        public NodeId DataTypeId { get; set; }
        public int ValueRank { get; set; }
        public UInt32Collection ArrayDimensions { get; set; }
    }
}

namespace NormeTra.UaServer
{
    /// <summary>The handle types an application gives nodes whose values it provides itself (SetVariableConfiguration).</summary>
    public static class NodeHandleType
    {
        /// <summary>The value is kept in the node manager's memory.</summary>
        public const uint Internal = NodeAttributeType.InMemory;
        /// <summary>The application reads the value when a client asks (its Read override).</summary>
        public const uint ExternalPolled = 2;
        /// <summary>The application pushes the value (its data monitoring overrides).</summary>
        public const uint ExternalPush = 3;
    }
}
