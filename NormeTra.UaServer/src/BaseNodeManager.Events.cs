// Missing half of NormeTra.UaServer: BaseNodeManager's event manager members, data/event monitoring
// entry points, the IAdvancedNodeManager members, the history read entry points and the condition
// method defaults.
using System;
using System.Collections.Generic;
using System.Linq;
using NormeTra.UaBase;

namespace NormeTra.UaServer
{
    public partial class BaseNodeManager
    {
        #region Notifiers and events
        /// <summary>Registers a manager as event source for a notifier (this manager when null).</summary>
        public void AddNotifier(NodeId notifierId, IEventManager manager)
        {
            // m_lock guards m_notifiers, m_nodes and m_eventItems. Every method in this part that
            // reads or changes those collections takes this same lock.
            lock (m_lock)
            {
                // TryGetValue leaves managers null when the notifier is new. The chained
                // assignment creates the list, stores it and keeps it in the local, so the next
                // line always has a list to use.
                if (!m_notifiers.TryGetValue(notifierId, out List<IEventManager> managers)) m_notifiers[notifierId] = managers = new List<IEventManager>();
                // A null manager stands for this manager. The Contains test keeps each manager in
                // the list at most once, so repeating the same call changes nothing.
                if (!managers.Contains(manager ?? this)) managers.Add(manager ?? this);
                // The SubscribeToEvents bit is ORed in, so other EventNotifier bits stay as they
                // are. The bit is set only for a node held in this manager's m_nodes that is an
                // ObjectNode. Any other node gets only the registry entry.
                Node node = FindInMemoryNodeUnlocked(notifierId);
                if (node is ObjectNode objectNode) objectNode.EventNotifier |= EventNotifiers.SubscribeToEvents;
            }
        }

        /// <summary>Makes a node an event notifier whose events also go to the given parent notifiers.</summary>
        public void AddNotifier(NodeId notifierId, NodeId[] parentNotifiers)
        {
            // The cast picks the IEventManager overload. That overload takes and releases m_lock,
            // so the AddReference calls below run with the lock not held.
            AddNotifier(notifierId, (IEventManager)this);
            // A null parent array is treated as empty. The call then only registers the notifier.
            foreach (NodeId parent in parentNotifiers ?? new NodeId[0])
            {
                // The references use the server's default request context. ReportEvent finds a
                // notifier's parents by following the inverse HasNotifier references stored on the
                // notifier's node, so these references are what let events climb from notifierId
                // to its parents.
                AddReference(m_server.DefaultRequestContext, parent, ReferenceTypeIds.HasNotifier, false, notifierId, true);
            }
        }

        /// <summary>
        /// Undoes the registry half of AddNotifier for one manager, with null again meaning this
        /// manager. The EventNotifier bit that AddNotifier set on the node is left as it is.
        /// </summary>
        public void RemoveNotifier(NodeId notifierId, IEventManager manager)
        {
            lock (m_lock)
            {
                if (m_notifiers.TryGetValue(notifierId, out List<IEventManager> managers))
                {
                    // Removing a manager that is not in the list does nothing. The notifier's
                    // entry is dropped once its list is empty, so m_notifiers never keeps empty
                    // lists.
                    managers.Remove(manager ?? this);
                    if (managers.Count == 0) m_notifiers.Remove(notifierId);
                }
            }
        }

        /// <summary>
        /// Reads m_nodes without taking the lock. Both callers in this part call it from inside
        /// lock(m_lock).
        /// </summary>
        private Node FindInMemoryNodeUnlocked(NodeId nodeId)
        {
            m_nodes.TryGetValue(nodeId, out Node node);
            return node;
        }

        /// <summary>
        /// Reports an event: it goes to the event items of the notifier, of its HasNotifier parents and
        /// of the Server object.
        /// </summary>
        public virtual void ReportEvent(NodeId notifierId, GenericEvent e)
        {
            // A null event is dropped without any error.
            if (e == null) return;
            // The Server object is always a target. The explicit notifier and the event's source
            // node are added when they are not null. Because the HashSet removes duplicates, a
            // notifierId equal to SourceNode is counted once.
            HashSet<NodeId> notifiers = new HashSet<NodeId> { ObjectIds.Server };
            if (!NodeId.IsNull(notifierId)) notifiers.Add(notifierId);
            if (!NodeId.IsNull(e.SourceNode)) notifiers.Add(e.SourceNode);
            List<EventItem> targets;
            lock (m_lock)
            {
                // Breadth-first walk over inverse HasNotifier references. notifiers.Add returns
                // false for an id already seen, so each id is queued at most once and a cycle of
                // references still ends. Example: the queue starts as {Server, N, S}. S points up
                // to area A, so A is added. A points up to Server, which is already present. The
                // set ends as {Server, N, S, A}.
                Queue<NodeId> queue = new Queue<NodeId>(notifiers.ToList());
                while (queue.Count > 0)
                {
                    Node node = FindInMemoryNodeUnlocked(queue.Dequeue());
                    // Ids not held in this manager's m_nodes are skipped. The walk therefore only
                    // continues through this manager's own nodes.
                    if (node == null) continue;
                    foreach (ReferenceNode reference in node.References)
                    {
                        if (!reference.IsInverse || reference.ReferenceTypeId != ReferenceTypeIds.HasNotifier) continue;
                        // The expanded target id is converted with the server's namespace table. A
                        // null result is skipped.
                        NodeId parent = NodeId.ToNodeId(reference.TargetId, m_server.NamespaceUris);
                        if (parent != null && notifiers.Add(parent)) queue.Enqueue(parent);
                    }
                }
                // The matching items are copied to a list inside the lock, so the callbacks below
                // run without m_lock held. Items in Disabled mode are left out, and items in any
                // other mode receive the event.
                targets = m_eventItems.Values.Where(i => notifiers.Contains(i.NotifierId) && i.MonitoringMode != MonitoringMode.Disabled).ToList();
            }
            foreach (EventItem item in targets)
            {
                // The access test applies only when the event carries NodeAccessInfo and the item
                // has a context other than the default server context. Such an item is skipped
                // unless its scopes and security mode grant Browse.
                if (e.NodeAccessInfo != null && item.Context != null && !item.Context.IsDefaultServerContext
                    && !e.NodeAccessInfo.HasAccess(PermissionType.Browse, item.Context.ScopeIds, item.Context.SecurityMode))
                {
                    continue;
                }
                // An exception from one callback is logged, and the loop goes on to the remaining
                // items.
                try { item.Callback(item.Context, item.Handle, e, false); }
                catch (Exception ex) { TraceServerModuleInfo.Error(ex, "Event callback failed."); }
            }
            // The type test also requires the core node manager to be a BaseNodeManager. Without a
            // root node manager, or when this manager is the core one, delivery stops after its
            // own items.
            if (m_server.RootNodeManager != null && !ReferenceEquals(this, m_server.CoreNodeManager) && m_server.CoreNodeManager is BaseNodeManager core)
            {
                // events of other managers also reach the Server object's items held by the core node manager.
                core.DeliverToServerItems(e);
            }
        }

        /// <summary>
        /// Targets only items whose notifier is exactly the Server object. There is no HasNotifier
        /// walk and no Browse access test here.
        /// </summary>
        private void DeliverToServerItems(GenericEvent e)
        {
            List<EventItem> targets;
            // Uses the same copy-under-lock approach as ReportEvent, so the callbacks run outside
            // m_lock.
            lock (m_lock) targets = m_eventItems.Values.Where(i => i.NotifierId == ObjectIds.Server && i.MonitoringMode != MonitoringMode.Disabled).ToList();
            foreach (EventItem item in targets) item.Callback(item.Context, item.Handle, e, false);
        }

        /// <summary>
        /// Always returns Good after building the handle. The item count hint is only stored as
        /// ExpectedItemCount.
        /// </summary>
        public virtual StatusCode BeginEventTransaction(RequestContext context, uint totalItemCountHint, TransactionType transactionType, Delegate callback, object callbackData, out TransactionHandle handle)
        {
            handle = new TransactionHandle(context, transactionType, CallbackTypes.ForEvents(transactionType, callback), callbackData) { ExpectedItemCount = totalItemCountHint };
            return StatusCodes.Good;
        }

        /// <summary>
        /// Left empty because each event Begin method below completes its operation by calling the
        /// transaction callback before it returns. Nothing is still pending when the transaction
        /// finishes.
        /// </summary>
        public virtual void FinishEventTransaction(TransactionHandle transaction) { }

        /// <summary>Starts an event item on a notifier of this manager.</summary>
        protected virtual EventMonitoringResult StartEventMonitoring(RequestContext context, NotifierHandle notifierHandle, uint monitoredItemId, MonitoredItemCreateRequest settings, EventNotificationEventHandler callback)
        {
            // EventManager records this manager on the handle. StartDataMonitoring clears the same
            // field for data items.
            MonitoredItemHandle itemHandle = new MonitoredItemHandle(notifierHandle, monitoredItemId) { EventManager = this };
            lock (m_lock)
            {
                // The indexer overwrites any earlier entry with the same monitoredItemId instead
                // of throwing. The item's first monitoring mode comes from the request.
                m_eventItems[monitoredItemId] = new EventItem
                {
                    Context = context, NotifierId = notifierHandle.NodeId, Handle = itemHandle, Callback = callback, MonitoringMode = settings.MonitoringMode
                };
            }
            // The filter is passed on only when the body is an EventFilter. Any other body, or
            // none, gives null.
            EventFilter filter = settings.RequestedParameters?.Filter?.Body as EventFilter;
            // The revised values follow fixed rules. Queue size is at least 1, so a missing size
            // or 0 becomes 1 and 10 stays 10. DiscardOldest defaults to true and the sampling
            // interval is 0. The filter is returned with SdkMustApplyFilter set rather than
            // evaluated here.
            return new EventMonitoringResult
            {
                StatusCode = StatusCodes.Good,
                ClientHandle = settings.RequestedParameters?.ClientHandle ?? 0,
                RevisedQueueSize = Math.Max(1u, settings.RequestedParameters?.QueueSize ?? 0),
                DiscardOldest = settings.RequestedParameters?.DiscardOldest ?? true,
                RevisedSamplingInterval = 0,
                SdkMustApplyFilter = true,
                Filter = filter
            };
        }

        /// <summary>
        /// Completes synchronously. It stores the item, then calls the transaction callback, cast
        /// to the start-complete handler type. The Good return only accepts the call; the item's
        /// own status travels in result.
        /// </summary>
        public virtual StatusCode BeginStartEventMonitoring(NotifierOperationHandle operationHandle, MonitoredItemCreateRequest settings, uint monitoredItemId, EventNotificationEventHandler callback)
        {
            TransactionHandle transaction = operationHandle.Transaction;
            EventMonitoringResult result = StartEventMonitoring(transaction.Context, operationHandle.NotifierHandle, monitoredItemId, settings, callback);
            MonitoredItemHandle itemHandle;
            // The stored handle is looked up again so the callback gets the same object kept in
            // m_eventItems. If another thread removed the entry between the two lock sections, a
            // new handle is built instead.
            lock (m_lock) itemHandle = m_eventItems.TryGetValue(monitoredItemId, out EventItem item) ? item.Handle : new MonitoredItemHandle(operationHandle.NotifierHandle, monitoredItemId);
            ((StartEventMonitoringCompleteEventHandler)transaction.Callback)(operationHandle, transaction.CallbackData, itemHandle, result, false);
            return StatusCodes.Good;
        }

        /// <summary>
        /// Does not touch m_eventItems, so the stored item keeps its context, notifier and mode.
        /// The revised values are echoed back under the same rules as StartEventMonitoring.
        /// </summary>
        public virtual StatusCode BeginModifyEventMonitoring(MonitoredItemOperationHandle operationHandle, MonitoredItemModifyRequest settings)
        {
            TransactionHandle transaction = operationHandle.Transaction;
            EventMonitoringResult result = new EventMonitoringResult
            {
                StatusCode = StatusCodes.Good,
                ClientHandle = settings.RequestedParameters?.ClientHandle ?? 0,
                RevisedQueueSize = Math.Max(1u, settings.RequestedParameters?.QueueSize ?? 0),
                DiscardOldest = settings.RequestedParameters?.DiscardOldest ?? true,
                SdkMustApplyFilter = true,
                Filter = settings.RequestedParameters?.Filter?.Body as EventFilter
            };
            ((ModifyEventMonitoringCompleteEventHandler)transaction.Callback)(operationHandle, transaction.CallbackData, result, false);
            return StatusCodes.Good;
        }

        /// <summary>
        /// An unknown id is reported as BadMonitoredItemIdInvalid through the callback. The method
        /// itself still returns Good.
        /// </summary>
        public virtual StatusCode BeginStopEventMonitoring(MonitoredItemOperationHandle operationHandle)
        {
            TransactionHandle transaction = operationHandle.Transaction;
            bool removed;
            lock (m_lock) removed = m_eventItems.Remove(operationHandle.MonitoredItemId);
            ((StopMonitoringCompleteEventHandler)transaction.Callback)(operationHandle, transaction.CallbackData, removed ? StatusCodes.Good : StatusCodes.BadMonitoredItemIdInvalid, false);
            return StatusCodes.Good;
        }

        /// <summary>
        /// Only the stored mode changes. Setting Disabled takes the item out of ReportEvent's
        /// targets, and any other mode brings it back.
        /// </summary>
        public virtual StatusCode BeginSetEventMonitoringMode(MonitoredItemOperationHandle operationHandle, MonitoringMode monitoringMode, MonitoringParameters parameters)
        {
            TransactionHandle transaction = operationHandle.Transaction;
            // Starts as the invalid-id status and becomes Good only when the item is found.
            StatusCode result = StatusCodes.BadMonitoredItemIdInvalid;
            lock (m_lock)
            {
                if (m_eventItems.TryGetValue(operationHandle.MonitoredItemId, out EventItem item)) { item.MonitoringMode = monitoringMode; result = StatusCodes.Good; }
            }
            ((SetMonitoringModeCompleteEventHandler)transaction.Callback)(operationHandle, transaction.CallbackData, result, false);
            return StatusCodes.Good;
        }

        /// <summary>Called (through the root manager) when an item on a notifier of this manager starts.</summary>
        public virtual void EventMonitoringStarted(RequestContext context, NodeId notifierId, MonitoredItemHandle itemHandle, MonitoringParameters parameters, EventNotificationEventHandler callback)
        {
            // This entry point always stores the item in Reporting mode. It writes the same
            // dictionary as BeginStartEventMonitoring, so a later call with the same id replaces
            // the earlier item.
            lock (m_lock)
            {
                m_eventItems[itemHandle.MonitoredItemId] = new EventItem { Context = context, NotifierId = notifierId, Handle = itemHandle, Callback = callback, MonitoringMode = MonitoringMode.Reporting };
            }
        }

        /// <summary>
        /// None of the stored item fields depend on the parameters, so a modification needs no
        /// change here.
        /// </summary>
        public virtual void EventMonitoringModified(RequestContext context, NodeId notifierId, MonitoredItemHandle itemHandle, MonitoringParameters parameters) { }

        /// <summary>
        /// Removing an id that is not present does nothing.
        /// </summary>
        public virtual void EventMonitoringStopped(RequestContext context, NodeId notifierId, MonitoredItemHandle itemHandle)
        {
            lock (m_lock) m_eventItems.Remove(itemHandle.MonitoredItemId);
        }

        /// <summary>This manager keeps no condition state, so a refresh reports nothing.</summary>
        public virtual void ConditionRefresh(RequestContext context, NodeId notifierId, MonitoredItemHandle itemHandle, EventNotificationEventHandler callback) { }
        #endregion

        #region Data monitoring
        /// <summary>Starts sampling a node attribute; null means the start completes later.</summary>
        protected virtual DataMonitoringResult StartDataMonitoring(RequestContext context, MonitoredItemHandle itemHandle, MonitoredItemCreateRequest settings, DataChangeEventHandler callback)
        {
            // Clears EventManager, the reverse of what StartEventMonitoring sets for event items.
            itemHandle.EventManager = null;
            // Sampling is handed to m_samplingManager, and the interval it returns becomes
            // RevisedSamplingInterval. RequestedParameters is read without null checks here, so it
            // must be present.
            double revised = m_samplingManager.StartMonitoring(context, itemHandle, settings, callback);
            // Uses the same at-least-1 queue size rule as the event path. The filter is kept only
            // when the body is a MonitoringFilter.
            return new DataMonitoringResult
            {
                StatusCode = StatusCodes.Good,
                ClientHandle = settings.RequestedParameters.ClientHandle,
                RevisedSamplingInterval = revised,
                RevisedQueueSize = Math.Max(1u, settings.RequestedParameters.QueueSize),
                DiscardOldest = settings.RequestedParameters.DiscardOldest,
                SdkMustApplyFilter = true,
                Filter = settings.RequestedParameters.Filter?.Body as MonitoringFilter
            };
        }

        /// <summary>
        /// Builds the same result shape as StartDataMonitoring, with the sampling interval revised
        /// by m_samplingManager.ModifyMonitoring.
        /// </summary>
        protected virtual DataMonitoringResult ModifyDataMonitoring(RequestContext context, MonitoredItemHandle itemHandle, MonitoredItemModifyRequest settings)
        {
            double revised = m_samplingManager.ModifyMonitoring(context, itemHandle, settings);
            return new DataMonitoringResult
            {
                StatusCode = StatusCodes.Good,
                ClientHandle = settings.RequestedParameters.ClientHandle,
                RevisedSamplingInterval = revised,
                RevisedQueueSize = Math.Max(1u, settings.RequestedParameters.QueueSize),
                DiscardOldest = settings.RequestedParameters.DiscardOldest,
                SdkMustApplyFilter = true,
                Filter = settings.RequestedParameters.Filter?.Body as MonitoringFilter
            };
        }

        /// <summary>
        /// Returns Good once m_samplingManager has stopped the item. Null is never returned here.
        /// </summary>
        protected virtual StatusCode? StopDataMonitoring(RequestContext context, MonitoredItemHandle itemHandle)
        {
            m_samplingManager.StopMonitoring(context, itemHandle);
            return StatusCodes.Good;
        }

        /// <summary>
        /// Only the mode is passed on to m_samplingManager, and the result is always Good.
        /// </summary>
        protected virtual StatusCode? SetDataMonitoringMode(RequestContext context, MonitoredItemHandle itemHandle, MonitoringMode monitoringMode, MonitoringParameters parameters)
        {
            m_samplingManager.SetMonitoringMode(context, itemHandle, monitoringMode);
            return StatusCodes.Good;
        }
        #endregion

        #region IAdvancedNodeManager
        /// <summary>
        /// UserData is used when it holds a Node. Otherwise the node is looked up by the handle's
        /// NodeId, and a missing node returns null.
        /// </summary>
        public virtual NodeMetadata GetNodeMetadata(RequestContext context, BrowseHandle browseHandle, NodeMetadataMask fieldsToReturn, NodeClass nodeClassFilter)
        {
            Node node = browseHandle?.UserData as Node ?? FindInMemoryNode(browseHandle?.NodeId);
            if (node == null) return null;
            // nodeClassFilter is treated as a bit mask, and Unspecified accepts every class.
            // Example: a filter of Object|Variable accepts a Variable node and rejects a Method
            // node.
            if (nodeClassFilter != NodeClass.Unspecified && (node.NodeClass & nodeClassFilter) == 0) return null;
            NodeMetadata metadata = new NodeMetadata { NodeId = node.NodeId, NodeClass = node.NodeClass, BrowseName = node.BrowseName, DisplayName = node.DisplayName };
            if (node is InstanceNode instance) metadata.TypeDefinitionId = instance.TypeDefinitionId;
            // Instances add their type definition. Variables and variable types add data type,
            // value rank and array dimensions.
            if (node is VariableNode variable) { metadata.DataTypeId = variable.DataType; metadata.ValueRank = variable.ValueRank; metadata.ArrayDimensions = variable.ArrayDimensions; }
            if (node is VariableTypeNode type) { metadata.DataTypeId = type.DataType; metadata.ValueRank = type.ValueRank; metadata.ArrayDimensions = type.ArrayDimensions; }
            return metadata;
        }

        public virtual Node GetNodeAttributes(RequestContext context, BrowseHandle browseHandle, NodeClass expectedNodeClass)
        {
            Node node = browseHandle?.UserData as Node ?? FindInMemoryNode(browseHandle?.NodeId);
            if (node == null) return null;
            // Unlike the mask test in GetNodeMetadata, the class must match exactly here.
            // Unspecified still accepts any class.
            if (expectedNodeClass != NodeClass.Unspecified && node.NodeClass != expectedNodeClass) return null;
            return node;
        }

        /// <summary>
        /// Delegates to Read with both trailing arguments null.
        /// </summary>
        public virtual DataValue ReadAttribute(RequestContext context, NodeAttributeHandle nodeHandle) => Read(context, nodeHandle, null, null);

        /// <summary>
        /// A single component name becomes a one-step browse path. A null name becomes an empty
        /// path, so the handle's own node is read.
        /// </summary>
        public virtual T ReadValue<T>(RequestContext context, NodeAttributeHandle nodeHandle, QualifiedName componentName, T defaultValue)
            => ReadValue(context, nodeHandle, componentName == null ? new QualifiedName[0] : new[] { componentName }, defaultValue);

        /// <summary>Reads the value of the variable reached from the handle's node by the browse path.</summary>
        public virtual T ReadValue<T>(RequestContext context, NodeAttributeHandle nodeHandle, QualifiedName[] browsePath, T defaultValue)
        {
            // The target is found by name, and its value is then read through the normal Read
            // path.
            Node node = FindByPath(nodeHandle?.NodeId, browsePath);
            if (!(node is VariableNode)) return defaultValue;
            // A missing handle, a bad status or a target that is not a variable returns
            // defaultValue rather than throwing.
            if (!GetNodeHandle(context, node.NodeId, Attributes.Value, out NodeAttributeHandle handle).IsGood()) return defaultValue;
            DataValue value = Read(context, handle, null, null);
            if (value == null || value.StatusCode.IsBad()) return defaultValue;
            // An ExtensionObject value is unwrapped to its body before the type test.
            object raw = value.Value is ExtensionObject e ? e.Body : value.Value;
            if (raw is T typed) return typed;
            // Falls back to Convert.ChangeType with the invariant culture. For example, an Int32
            // 42 read as double gives 42.0, and the string "1.5" gives 1.5 whatever the thread
            // culture. Cast, format and overflow failures return defaultValue, while other
            // exceptions propagate.
            try { return (T)Convert.ChangeType(raw, typeof(T), System.Globalization.CultureInfo.InvariantCulture); }
            catch (Exception ex) when (ex is InvalidCastException || ex is FormatException || ex is OverflowException) { return defaultValue; }
        }

        /// <summary>
        /// Each step follows forward references of any type to a child held in m_nodes whose
        /// BrowseName.Name matches. The namespace index is not compared, and the first match in
        /// reference order wins. A null or empty path returns the start node.
        /// </summary>
        private Node FindByPath(NodeId startId, IList<QualifiedName> browsePath)
        {
            Node node = FindInMemoryNode(startId);
            foreach (QualifiedName name in browsePath ?? new QualifiedName[0])
            {
                // Checked at the start of each step, so a failed step ends the walk with null. The
                // result of the last step is returned even when it is null.
                if (node == null) return null;
                Node next = null;
                lock (m_lock)
                {
                    foreach (ReferenceNode reference in node.References)
                    {
                        // Only forward references are followed, so the walk moves from a node to
                        // its children and never back up.
                        if (reference.IsInverse) continue;
                        NodeId id = NodeId.ToNodeId(reference.TargetId, m_server.NamespaceUris);
                        if (id != null && m_nodes.TryGetValue(id, out Node child) && child.BrowseName != null && child.BrowseName.Name == name.Name) { next = child; break; }
                    }
                }
                node = next;
            }
            return node;
        }

        /// <summary>
        /// The Variant is wrapped in a new DataValue. Write's nullable result is returned
        /// unchanged.
        /// </summary>
        public virtual StatusCode? WriteAttribute(RequestContext context, NodeAttributeHandle nodeHandle, Variant valueToWrite)
            => Write(context, nodeHandle, null, new DataValue(valueToWrite));

        public virtual StatusCode WriteValue(RequestContext context, NodeAttributeHandle nodeHandle, QualifiedName componentName, Variant valueToWrite)
            => WriteValue(context, nodeHandle, componentName == null ? new QualifiedName[0] : new[] { componentName }, valueToWrite);

        /// <summary>
        /// Resolves the target the same way as ReadValue. A path that finds nothing, or ends on a
        /// node that is not a variable, gives BadNodeIdUnknown.
        /// </summary>
        public virtual StatusCode WriteValue(RequestContext context, NodeAttributeHandle nodeHandle, QualifiedName[] browsePath, Variant valueToWrite)
        {
            Node node = FindByPath(nodeHandle?.NodeId, browsePath);
            if (!(node is VariableNode)) return StatusCodes.BadNodeIdUnknown;
            StatusCode error = GetNodeHandle(context, node.NodeId, Attributes.Value, out NodeAttributeHandle handle);
            if (error.IsBad()) return error;
            // A null result from Write is reported as Good.
            return Write(context, handle, null, new DataValue(valueToWrite)) ?? StatusCodes.Good;
        }
        #endregion

        #region History read entry points
        /// <summary>
        /// Stores the details, timestamps and count hint on the handle. The operations added to
        /// this transaction are then completed in FinishHistoryReadDataTransaction.
        /// </summary>
        public virtual StatusCode BeginHistoryReadDataTransaction(RequestContext context, uint totalItemCountHint, TimestampsToReturn timestampsToReturn, TransactionType transactionType, HistoryReadDetails details, Delegate callback, object callbackData, out HistoryDataTransactionHandle handle)
        {
            handle = new HistoryDataTransactionHandle(context, transactionType, callback, callbackData) { ExpectedItemCount = totalItemCountHint, Details = details, TimestampsToReturn = timestampsToReturn };
            return StatusCodes.Good;
        }

        public virtual void FinishHistoryReadDataTransaction(HistoryDataTransactionHandle transaction)
        {
            // A transaction with no operation handles needs no completion.
            if (transaction.HistoryDataHandles.Count == 0) return;
            // Read-at-time is handed on as one batch to HistoryReadAtTime, with the lists gathered
            // on the transaction. The cast assumes the stored details are ReadAtTimeDetails.
            if (transaction.TransactionType == TransactionType.HistoryReadAtTime)
            {
                HistoryReadAtTime(transaction.Context, transaction, (ReadAtTimeDetails)transaction.Details, transaction.HistoryDataHandles, transaction.GetList<HistoryReadValueId>(), transaction.GetList<HistoryContinuationPoint>());
                return;
            }
            // For every other transaction type, each operation is completed with
            // BadHistoryOperationUnsupported through the transaction callback.
            foreach (HistoryDataOperationHandle handle in transaction.HistoryDataHandles)
            {
                ((HistoryReadDataCompleteEventHandler)transaction.Callback)(handle, transaction.CallbackData, new HistoryReadResult { StatusCode = StatusCodes.BadHistoryOperationUnsupported }, false);
            }
        }

        /// <summary>This manager keeps no raw history; the node has none to read.</summary>
        public virtual StatusCode BeginHistoryReadRaw(HistoryDataOperationHandle operationHandle, HistoryReadValueId valueToRead) => HistoryUnsupported(operationHandle);

        /// <summary>This manager keeps no raw history, so there is nothing to aggregate.</summary>
        public virtual StatusCode BeginHistoryReadProcessed(HistoryDataOperationHandle operationHandle, HistoryReadValueId valueToRead) => HistoryUnsupported(operationHandle);

        /// <summary>
        /// Completes the single operation right away with BadHistoryOperationUnsupported. The Good
        /// return only means the begin call was accepted.
        /// </summary>
        private StatusCode HistoryUnsupported(HistoryDataOperationHandle operationHandle)
        {
            TransactionHandle transaction = operationHandle.Transaction;
            ((HistoryReadDataCompleteEventHandler)transaction.Callback)(operationHandle, transaction.CallbackData, new HistoryReadResult { StatusCode = StatusCodes.BadHistoryOperationUnsupported }, false);
            return StatusCodes.Good;
        }
        #endregion

        #region Condition methods (this manager holds no conditions)
        /// <summary>
        /// Every condition method returns BadNotSupported without reading or changing its model.
        /// Because they are virtual, a subclass that holds conditions can override the ones it
        /// supports.
        /// </summary>
        public virtual StatusCode Enable(RequestContext context, ConditionModel model) => StatusCodes.BadNotSupported;
        public virtual StatusCode Disable(RequestContext context, ConditionModel model) => StatusCodes.BadNotSupported;
        public virtual StatusCode AddComment(RequestContext context, ConditionModel model, byte[] eventId, LocalizedText comment) => StatusCodes.BadNotSupported;
        public virtual StatusCode Acknowledge(RequestContext context, AcknowledgeableConditionModel model, byte[] eventId, LocalizedText comment) => StatusCodes.BadNotSupported;
        public virtual StatusCode Confirm(RequestContext context, AcknowledgeableConditionModel model, byte[] eventId, LocalizedText comment) => StatusCodes.BadNotSupported;
        public virtual StatusCode PlaceInService(RequestContext context, AlarmConditionModel model) => StatusCodes.BadNotSupported;
        public virtual StatusCode RemoveFromService(RequestContext context, AlarmConditionModel model) => StatusCodes.BadNotSupported;
        public virtual StatusCode Reset(RequestContext context, AlarmConditionModel model) => StatusCodes.BadNotSupported;
        public virtual StatusCode Silence(RequestContext context, AlarmConditionModel model) => StatusCodes.BadNotSupported;
        public virtual StatusCode Suppress(RequestContext context, AlarmConditionModel model) => StatusCodes.BadNotSupported;
        public virtual StatusCode Unsuppress(RequestContext context, AlarmConditionModel model) => StatusCodes.BadNotSupported;
        public virtual StatusCode OneShotShelve(RequestContext context, ShelvedStateMachineModel model) => StatusCodes.BadNotSupported;
        public virtual StatusCode TimedShelve(RequestContext context, ShelvedStateMachineModel model, double shelvingTime) => StatusCodes.BadNotSupported;
        public virtual StatusCode Unshelve(RequestContext context, ShelvedStateMachineModel model) => StatusCodes.BadNotSupported;
        #endregion
    }
}
