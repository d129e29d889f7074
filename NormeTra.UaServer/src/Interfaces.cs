// Missing half of NormeTra.UaServer: the manager interfaces the server and the node managers implement.
using System;
using System.Collections.Generic;
using NormeTra.UaBase;

namespace NormeTra.UaServer
{
    /// <summary>A node manager: owns the nodes of one or more namespaces and hands out handles for them.</summary>
    public interface INodeManager
    {
        /// <summary>
        /// Startup and Shutdown take no arguments and return nothing, so an implementation has no
        /// way to report a failure through these two signatures.
        /// </summary>
        void Startup();
        void Shutdown();
        /// <summary>
        /// The three session calls receive only the Session and return nothing; none of them can
        /// refuse the session.
        /// </summary>
        void SessionOpened(Session session);
        void SessionActivated(Session session);
        void SessionClosed(Session session);
        /// <summary>
        /// Like every Get…Handle member here, the result is a StatusCode and the handle comes
        /// through an out parameter. The ViewHandle argument is the kind GetViewHandle produces. A
        /// BrowseHandle records the node id, this node manager and a user access manager, and
        /// BeginBrowse needs it wrapped in a BrowseOperationHandle.
        /// </summary>
        StatusCode GetBrowseHandle(RequestContext context, ViewHandle view, NodeId nodeId, out BrowseHandle handle);
        StatusCode GetViewHandle(RequestContext context, ViewDescription view, out ViewHandle handle);
        /// <summary>
        /// A node handle is asked for one attribute of the node at a time, so reading several
        /// attributes of one node means one call per attributeId.
        /// </summary>
        StatusCode GetNodeHandle(RequestContext context, NodeId nodeId, uint attributeId, out NodeAttributeHandle handle);
        StatusCode GetNotifierHandle(RequestContext context, NodeId nodeId, out NotifierHandle handle);
        /// <summary>
        /// MethodHandle's constructor stores objectId as the handle's NodeId and keeps methodId
        /// separately, so the handle stands for the object the method is called on.
        /// </summary>
        StatusCode GetMethodHandle(RequestContext context, NodeId objectId, NodeId methodId, out MethodHandle handle);
        StatusCode GetHistoryDataHandle(RequestContext context, NodeId variableId, out HistoryDataHandle handle);
        StatusCode GetHistoryEventHandle(RequestContext context, NodeId notifierId, out HistoryEventHandle handle);
        /// <summary>
        /// The continuation point carries the state of an earlier browse: its NodeManager, node,
        /// view, settings, limit and unprocessed references. The callback is typed only as
        /// Delegate, so its concrete type is not fixed by this signature.
        /// </summary>
        StatusCode BeginBrowse(RequestContext context, BrowseOperationHandle nodeToBrowse, ContinuationPoint continuationPoint, bool releaseContinuationPoint, Delegate callback, object callbackData);
        StatusCode BeginTranslate(RequestContext context, BrowseOperationHandle nodeToBrowse, RelativePath relativePath, uint index, Delegate callback, object callbackData);
        /// <summary>
        /// AddCrossReference and RemoveCrossReference form a pair keyed by source node id and the
        /// other manager; a removal names the same pair that was added.
        /// </summary>
        void AddCrossReference(NodeId sourceNodeId, INodeManager manager);
        void RemoveCrossReference(NodeId sourceNodeId, INodeManager manager);
    }

    /// <summary>A node manager with the extended members.</summary>
    public interface INodeManagerEx : INodeManager
    {
    }

    /// <summary>Decides which references a view contains.</summary>
    public interface IViewManager
    {
        /// <summary>
        /// ContinuationPoint.IsReferenceSelected calls this only when the browsed view has a
        /// non-null ViewId, and it always passes null as targetId.
        /// </summary>
        bool IsReferenceInView(RequestContext context, ViewHandle view, BrowseHandle sourceHandle, NodeId referenceTypeId, bool isInverse, ExpandedNodeId targetId);
    }

    /// <summary>Runs queries (QueryFirst/QueryNext).</summary>
    public interface IQueryManager
    {
        /// <summary>
        /// QueryContinuationPoint.QueryManager reads the manager from its QueryHandle, so the point
        /// passed here also identifies which query manager owns it.
        /// </summary>
        StatusCode BeginQuery(RequestContext context, QueryContinuationPoint continuationPoint, bool releaseContinuationPoint, Delegate callback, object callbackData);
    }

    /// <summary>Adds and deletes nodes and references.</summary>
    public interface INodeManagementManager
    {
        /// <summary>
        /// On success the server-chosen node id comes back through assignedNodeId.
        /// </summary>
        StatusCode AddNode(RequestContext context, AddNodeSettings settings, out NodeId assignedNodeId);
        StatusCode DeleteNode(RequestContext context, NodeId nodeId, bool deleteTargetReferences);
        /// <summary>
        /// The addBiDirectional and deleteBiDirectional flags let one call cover the reference in
        /// both directions; the parameters otherwise match between add and delete.
        /// </summary>
        StatusCode AddReference(RequestContext context, NodeId sourceNodeId, NodeId referenceTypeId, bool isInverse, ExpandedNodeId targetNodeId, bool addBiDirectional);
        StatusCode DeleteReference(RequestContext context, NodeId sourceNodeId, NodeId referenceTypeId, bool isInverse, ExpandedNodeId targetNodeId, bool deleteBiDirectional);
    }

    /// <summary>Links model objects to nodes.</summary>
    public interface IObjectMappingManager
    {
        /// <summary>
        /// The returned ModelHandle must be kept; UnlinkModelFromNode takes it back together with
        /// the same rootId.
        /// </summary>
        ModelHandle LinkModelToNode(NodeId rootId, object instance, object syncLock, IModelMapper mapper, double minimumSamplingInterval);
        void UnlinkModelFromNode(NodeId rootId, ModelHandle handle);
    }

    /// <summary>Reads, writes and samples node attributes.</summary>
    public interface IIOManager
    {
        /// <summary>
        /// The parameters match the fields of DataTransactionHandle (MaxAge, TimestampsToReturn,
        /// transaction type, callback). The returned handle is the one to pass to
        /// FinishDataTransaction after the Begin… calls for its operations. totalItemCountHint is
        /// only a size hint.
        /// </summary>
        StatusCode BeginDataTransaction(RequestContext context, uint totalItemCountHint, double maxAge, TimestampsToReturn timestampsToReturn, TransactionType transactionType, Delegate callback, object callbackData, out TransactionHandle handle);
        void FinishDataTransaction(TransactionHandle transaction);
        /// <summary>
        /// Read, write and start-monitoring take a NodeAttributeOperationHandle, because they act
        /// on a node attribute. Modify, stop and set-mode take a MonitoredItemOperationHandle,
        /// because they act on an item that already exists.
        /// </summary>
        StatusCode BeginRead(NodeAttributeOperationHandle operationHandle, ReadValueId settings);
        StatusCode BeginWrite(NodeAttributeOperationHandle operationHandle, WriteValue settings);
        /// <summary>
        /// The monitoredItemId given here is the number a MonitoredItemHandle for the new item
        /// carries as its MonitoredItemId.
        /// </summary>
        StatusCode BeginStartDataMonitoring(NodeAttributeOperationHandle operationHandle, uint monitoredItemId, MonitoredItemCreateRequest settings, DataChangeEventHandler callback);
        StatusCode BeginModifyDataMonitoring(MonitoredItemOperationHandle operationHandle, MonitoredItemModifyRequest settings);
        StatusCode BeginStopDataMonitoring(MonitoredItemOperationHandle operationHandle);
        StatusCode BeginSetDataMonitoringMode(MonitoredItemOperationHandle operationHandle, MonitoringMode monitoringMode, MonitoringParameters parameters);
    }

    /// <summary>Calls methods.</summary>
    public interface IMethodManager
    {
        /// <summary>
        /// This follows the same Begin transaction, Begin operation, Finish transaction order as
        /// IIOManager. A MethodOperationHandle exposes its MethodHandle's MethodManager.
        /// </summary>
        StatusCode BeginCallTransaction(RequestContext context, uint totalItemCountHint, Delegate callback, object callbackData, out TransactionHandle handle);
        StatusCode BeginCall(MethodOperationHandle operationHandle, IList<Variant> inputArguments);
        void FinishCallTransaction(TransactionHandle transaction);
    }

    /// <summary>Decides whether the user of a request may access a node.</summary>
    public interface IUserAccessManager
    {
        /// <summary>
        /// The browse and method overloads take no access mask: only attribute, history data and
        /// history event access is checked against specific UserAccessMask bits.
        /// </summary>
        bool HasAccess(RequestContext context, BrowseHandle nodeHandle);
        bool HasAccess(RequestContext context, NodeAttributeHandle nodeHandle, UserAccessMask accessMasks);
        bool HasAccess(RequestContext context, HistoryDataHandle nodeHandle, UserAccessMask accessMasks);
        bool HasAccess(RequestContext context, HistoryEventHandle nodeHandle, UserAccessMask accessMasks);
        bool HasAccess(RequestContext context, MethodHandle methodHandle);
    }

    /// <summary>Called when the notifier tree changes.</summary>
    public interface INotifierManagerCallback
    {
    }

    /// <summary>Creates the access information of new nodes.</summary>
    public interface INodeAccessInfoFactory
    {
    }

    /// <summary>Answers questions about data type definitions.</summary>
    public interface IDefinitionHelper
    {
        /// <summary>
        /// Both helpers look up information by data type id; EncodingId picks one encoding of that
        /// type by its encoding name.
        /// </summary>
        NodeId EncodingId(NodeId dataTypeId, QualifiedName encodingName);
        StructureFieldDataTypeCollection StructureFields(NodeId dataTypeId);
    }

    /// <summary>Updates and deletes event history.</summary>
    public interface IHistoryUpdateEventManager
    {
        /// <summary>
        /// Unlike IIOManager, the out handle is typed as HistoryEventTransactionHandle, which holds
        /// the HistoryEventHandles list and the read details. Its constructor picks the callback
        /// type through CallbackTypes.ForHistoryEvents.
        /// </summary>
        StatusCode BeginHistoryUpdateEventTransaction(RequestContext context, uint totalItemCountHint, TransactionType transactionType, Delegate callback, object callbackData, out HistoryEventTransactionHandle handle);
        void FinishHistoryUpdateEventTransaction(HistoryEventTransactionHandle transaction);
        /// <summary>
        /// Updates and deletes each take one HistoryEventOperationHandle, whose ReadManager and
        /// UpdateManager come from the wrapped HistoryEventHandle.
        /// </summary>
        StatusCode BeginHistoryUpdateEvent(HistoryEventOperationHandle operationHandle, UpdateEventDetails details);
        StatusCode BeginHistoryDeleteEvent(HistoryEventOperationHandle operationHandle, DeleteEventDetails details);
    }

    /// <summary>The methods of a shelved state machine.</summary>
    public interface IShelvedStateMachineMethods
    {
        StatusCode OneShotShelve(RequestContext context, ShelvedStateMachineModel model);
        /// <summary>
        /// shelvingTime is a plain double; its unit is not fixed by this signature.
        /// </summary>
        StatusCode TimedShelve(RequestContext context, ShelvedStateMachineModel model, double shelvingTime);
        StatusCode Unshelve(RequestContext context, ShelvedStateMachineModel model);
    }

    /// <summary>An object that returns the dispatcher for its methods.</summary>
    public interface IMethodDispatcher
    {
        /// <summary>
        /// The returned CallMethodEventHandler has the same type as MethodHandle.Dispatcher.
        /// </summary>
        CallMethodEventHandler GetMethodDispatcher(RequestContext context, NodeId objectId, NodeId methodId);
    }

    /// <summary>The methods of the Server object.</summary>
    public interface IServerMethods
    {
        /// <summary>
        /// serverHandles and clientHandles are returned as two separate arrays.
        /// </summary>
        StatusCode GetMonitoredItems(RequestContext context, ServerModel model, uint subscriptionId, out uint[] serverHandles, out uint[] clientHandles);
        StatusCode RequestServerStateChange(RequestContext context, ServerModel model, ServerState state, DateTime estimatedReturnTime, uint secondsTillShutdown, LocalizedText reason, bool restart);
        StatusCode ResendData(RequestContext context, ServerModel model, uint subscriptionId);
        /// <summary>
        /// revisedLifetimeInHours returns the lifetime actually applied, which can differ from
        /// lifetimeInHours.
        /// </summary>
        StatusCode SetSubscriptionDurable(RequestContext context, ServerModel model, uint subscriptionId, uint lifetimeInHours, out uint revisedLifetimeInHours);
    }

    /// <summary>The methods of the ServerConfiguration object.</summary>
    public interface IServerConfigurationMethods
    {
        StatusCode ApplyChanges(RequestContext context, ServerConfigurationModel model);
        /// <summary>
        /// applyChangesRequired tells the caller whether ApplyChanges on the same model must follow
        /// before the new certificate counts.
        /// </summary>
        StatusCode UpdateCertificate(RequestContext context, ServerConfigurationModel model, NodeId certificateGroupId, NodeId certificateTypeId, byte[] certificate, byte[][] issuerCertificates, string privateKeyFormat, byte[] privateKey, out bool applyChangesRequired);
        StatusCode CreateSigningRequest(RequestContext context, ServerConfigurationModel model, NodeId certificateGroupId, NodeId certificateTypeId, string subjectName, bool regeneratePrivateKey, byte[] nonce, out byte[] certificateRequest);
        StatusCode GetRejectedList(RequestContext context, ServerConfigurationModel model, out byte[][] certificates);
    }

    /// <summary>A node manager that knows the type hierarchy of its namespace.</summary>
    public interface ITypeTable
    {
        /// <summary>
        /// This has the same signature and meaning as TypeManager.IsTypeOf, which walks the
        /// supertype chain.
        /// </summary>
        bool IsTypeOf(NodeId subTypeId, NodeId superTypeId);
    }

    /// <summary>The context a model mapper works in (the session).</summary>
    public interface IMapperContext
    {
    }
}
