/*
 * Handles the read and data-monitoring side of a node manager's I/O. Each Begin* method checks the
 * operation handle against its DataTransactionHandle and then calls an implementation hook
 * (StartDataMonitoring, ModifyDataMonitoring, StopDataMonitoring or SetDataMonitoringMode). If the
 * hook returns a result, the transaction's completion callback runs at once; if it returns null,
 * the handle and its arguments are queued on the transaction for later processing. Single reads go
 * by attribute type either to an in-memory path, which checks access, reads the node under m_lock
 * and derives user levels, defaults and timestamps, or to a mapped path, which asks the node's
 * mapper under the node's own lock. Both paths share ApplyIndexRangeAndEncoding and Translate as
 * their last steps. FinishReadTransaction and FinishWriteTransaction pass the queued lists to the
 * batch Read and Write overloads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Reflection;
using NormeTra.UaBase;

namespace NormeTra.UaServer
{
    /// <summary>
    /// Defines the methods that a node manager must support.
    /// </summary>
    public partial class BaseNodeManager : IObjectMappingManager,
        IUserAccessManager,
        IAdvancedNodeManager,
        IEventManagerEx,
        INotifierManagerCallback,
        IConditionMethods,
        IHistoryReadDataManager,
        IHistoryUpdateDataManager,
        IHistoryReadEventManager,
        IHistoryUpdateEventManager,
        IIOManager,
        IMethodManager,
        INodeAccessInfoFactory,
        INodeManagementManager,
        IDefinitionHelper,
        INodeManagerEx
    {
        #region Public Methods

        #region IIOManager Members

        /// <summary>
        /// Begins monitoring.
        /// </summary>
        /// <param name="operationHandle">The operation handle.</param>
        /// <param name="monitoredItemId">The monitored item id.</param>
        /// <param name="settings">The settings.</param>
        /// <param name="callback">The callback.</param>
        /// <returns>The status code</returns>
        public StatusCode BeginStartDataMonitoring(
            NodeAttributeOperationHandle operationHandle,
            uint monitoredItemId,
            MonitoredItemCreateRequest settings,
            DataChangeEventHandler callback)
        {
            // Trace guard: the entry message is only formatted when program-flow tracing is on.
            // The conditional expression keeps a null handle from throwing here, before the null
            // check below has run.
            if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow)
            {
                TraceBase<TraceServerInternalModuleInfo>.ProgramFlow(
                    "=> BaseNodeManager.BeginStartMonitoring(NodeId={0})",
                    (operationHandle != null)?operationHandle.NodeId:NormeTra.UaBase.NodeId.Null);
            }

            // The try/finally pairs the entry trace with an exit trace on every path, including
            // early status returns and thrown argument exceptions.
            try
            {
                if (operationHandle == null)
                {
                    // A missing handle or missing settings is a caller error and throws. The
                    // per-item checks further down return a bad StatusCode instead.
                    throw new ArgumentNullException("nodeHandle");
                }

                if (settings == null)
                {
                    throw new ArgumentNullException("settings");
                }

                // The handle must belong to this manager, because only then does its transaction
                // carry the callback and lists this instance fills in.
                if (operationHandle.IOManager != this)
                {
                    throw new ArgumentException("NodeAttributeOperationHandle passed to wrong IOManager", "nodeHandle");
                }

                // initiate transaction.
                DataTransactionHandle transaction = operationHandle.Transaction as DataTransactionHandle;

                // Only an open DataTransactionHandle can collect queued items. A transaction of
                // another type, a null one, or one already marked Done is rejected.
                if (transaction == null || transaction.Done)
                {
                    throw new ArgumentException("Transaction for NodeAttributeOperationHandle is not valid.", "nodeHandle");
                }

                // From here on, failures concern only this monitored item, so they are returned as
                // bad status codes rather than exceptions.
                if (!Attributes.IsValid(settings.ItemToMonitor.AttributeId))
                {
                    return StatusCodes.BadAttributeIdInvalid;
                }

                // only the Value attribute can be encoded.
                if (settings.ItemToMonitor.AttributeId != Attributes.Value && !string.IsNullOrEmpty(settings.ItemToMonitor.IndexRange))
                {
                    // An index range is allowed only on the Value attribute. For example,
                    // monitoring DisplayName with range "0:1" returns BadIndexRangeInvalid.
                    return StatusCodes.BadIndexRangeInvalid;
                }

                // The encoding is validated before any item handle exists, so an unsupported
                // encoding leaves no monitoring state behind.
                StatusCode error = ValidateDataEncoding(operationHandle.Transaction.Context, operationHandle.NodeHandle, settings.ItemToMonitor.DataEncoding);

                if (StatusCode.IsBad(error))
                {
                    return error;
                }

                NodeAttributeHandle nodeHandle = operationHandle.NodeHandle;
                // Pairs the node attribute handle with the monitored item id. This same object is
                // passed to the completion callback on the immediate path.
                MonitoredItemHandle itemHandle = new MonitoredItemHandle(
                    nodeHandle,
                    monitoredItemId);

                // The hook either finishes now and returns a result, or returns null so the work
                // is left to the transaction's later processing.
                DataMonitoringResult result = StartDataMonitoring(transaction.Context, itemHandle, settings, callback);

                // Immediate completion: the transaction's callback is cast to the start-monitoring
                // completion delegate, so a callback of any other delegate type throws
                // InvalidCastException here.
                if (result != null)
                {
                    ((StartDataMonitoringCompleteEventHandler)transaction.Callback)(
                        operationHandle,
                        transaction.CallbackData,
                        itemHandle,
                        result,
                        false);
                    return StatusCodes.Good;
                }

                // Deferred path: the handle goes into NodeHandles, then the id, the settings and
                // the callback are added in this fixed order. Whatever processes the transaction
                // later must read them back in the same order for each handle.
                transaction.NodeHandles.Add(operationHandle);
                transaction.Add(monitoredItemId);
                transaction.Add(settings);
                transaction.Add(callback);

                // Good on this path means only that the request was accepted for queuing. The real
                // outcome reaches the caller later through the transaction callback.
                return StatusCodes.Good;
            }
            finally
            {
                if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow)
                {
                    TraceBase<TraceServerInternalModuleInfo>.ProgramFlow(
                        "<= BaseNodeManager.BeginStartMonitoring()");
                }
            }       
        }

        /// <summary>
        /// Validates the data encoding.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="nodeHandle">The node handle.</param>
        /// <param name="dataEncoding">The data encoding.</param>
        /// <returns></returns>
        protected virtual StatusCode ValidateDataEncoding(
            RequestContext context,
            NodeAttributeHandle nodeHandle, 
            QualifiedName dataEncoding)
        {
            // If no encoding is requested there is nothing to check, whatever the attribute.
            if (QualifiedName.IsNull(dataEncoding))
            {
                return StatusCodes.Good;
            }

            // only values can be encoded.
            if (nodeHandle.AttributeId != Attributes.Value)
            {
                // An encoding is accepted only on the Value attribute. For example, "Default
                // Binary" on BrowseName returns BadDataEncodingInvalid.
                return StatusCodes.BadDataEncodingInvalid;
            }

            // only structures can be encoded.
            if (nodeHandle.BrowseHandle != null && 
                nodeHandle.BrowseHandle.UserData is VariableNode && 
                !context.Server.TypeManager.IsTypeOf((nodeHandle.BrowseHandle.UserData as VariableNode).DataType, DataTypeIds.Structure))
            {
                // The structure check runs only when the browse handle's user data is a
                // VariableNode whose DataType is not a subtype of Structure. With no browse handle
                // or another node kind it is skipped and validation goes on.
                return StatusCodes.BadDataEncodingInvalid;
            }

            // cannot check namespace because DataTypeSchemaManager doesn't track the source.
            if (dataEncoding.NamespaceIndex != 0)
            {
                // Any encoding outside namespace 0 is reported as unsupported, not invalid.
                return StatusCodes.BadDataEncodingUnsupported;
            }

            // Only two names pass, compared with exact, case-sensitive string equality. For
            // example, "Default JSON" or "default binary" in namespace 0 both give
            // BadDataEncodingUnsupported.
            if (dataEncoding.Name != "Default Binary" && dataEncoding.Name != "Default XML")
            {
                return StatusCodes.BadDataEncodingUnsupported;
            }

            return StatusCodes.Good;
        }

        /// <summary>
        /// Begins modifying the monitoring settings for a node attribute.
        /// </summary>
        /// <param name="operationHandle">The operation handle.</param>
        /// <param name="settings">The settings.</param>
        /// <returns>The status code</returns>
        public StatusCode BeginModifyDataMonitoring(
            MonitoredItemOperationHandle operationHandle,
            MonitoredItemModifyRequest settings)
        {
            if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow)
            {
                TraceBase<TraceServerInternalModuleInfo>.ProgramFlow(
                    "=> BaseNodeManager.BeginModifyDataMonitoring(NodeId={0})",
                    (operationHandle != null)?operationHandle.NodeId:NormeTra.UaBase.NodeId.Null);
            }

            try
            {
                // The checks run in the same order as in BeginStartDataMonitoring: null arguments
                // throw first, then the owning manager and the transaction state are verified.
                if (operationHandle == null)
                {
                    throw new ArgumentNullException("itemHandle");
                }

                if (settings == null)
                {
                    throw new ArgumentNullException("settings");
                }

                if (operationHandle.IOManager != this)
                {
                    throw new ArgumentException("MonitoredItemOperationHandle passed to wrong IOManager", "itemHandle");
                }

                // initiate transaction.
                DataTransactionHandle transaction = operationHandle.Transaction as DataTransactionHandle;

                if (transaction == null || transaction.Done)
                {
                    throw new ArgumentException("Transaction for MonitoredItemOperationHandle is not valid.", "itemHandle");
                }

                // Works on the item handle stored in the operation handle. A non-null result
                // completes the call now; null defers it.
                DataMonitoringResult result = ModifyDataMonitoring(transaction.Context, operationHandle.ItemHandle, settings);

                // The callback is cast to the modify-completion delegate, so the transaction must
                // have been opened with that delegate type.
                if (result != null)
                {
                    ((ModifyDataMonitoringCompleteEventHandler)transaction.Callback)(
                        operationHandle,
                        transaction.CallbackData,
                        result,
                        false);
                    return StatusCodes.Good;
                }

                // A deferred modify queues the handle in ItemHandles, not NodeHandles, followed
                // only by its settings, giving one settings entry per handle.
                transaction.ItemHandles.Add(operationHandle);
                transaction.Add(settings);

                return StatusCodes.Good;
            }
            finally
            {
                if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow)
                {
                    TraceBase<TraceServerInternalModuleInfo>.ProgramFlow(
                        "<= BaseNodeManager.BeginModifyDataMonitoring()");
                }
            }
        }

        /// <summary>
        /// Begins stopping monitoring a node attribute.
        /// </summary>
        /// <param name="operationHandle">The operation handle.</param>
        /// <returns>The status code</returns>
        public StatusCode BeginStopDataMonitoring(MonitoredItemOperationHandle operationHandle)
        {
            if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow)
            {
                TraceBase<TraceServerInternalModuleInfo>.ProgramFlow(
                    "=> BaseNodeManager.BeginStartMonitoring(NodeId={0})",
                    (operationHandle != null)?operationHandle.NodeId:NormeTra.UaBase.NodeId.Null);
            }

            try
            {
                // There are no settings for a stop, so only the handle, its manager and its
                // transaction are checked.
                if (operationHandle == null)
                {
                    throw new ArgumentNullException("itemHandle");
                }

                if (operationHandle.IOManager != this)
                {
                    throw new ArgumentException("NodeAttributeOperationHandle passed to wrong IOManager", "itemHandle");
                }
                // initiate transaction.
                DataTransactionHandle transaction = operationHandle.Transaction as DataTransactionHandle;

                if (transaction == null || transaction.Done)
                {
                    throw new ArgumentException("Transaction for MonitoredItemOperationHandle is not valid.", "itemHandle");
                }

                // StopDataMonitoring returns a nullable status. A value means the stop is finished
                // and goes to the stop-completion callback; null means the stop is queued.
                StatusCode? result = StopDataMonitoring(transaction.Context, operationHandle.ItemHandle);

                if (result != null)
                {
                    ((StopMonitoringCompleteEventHandler)transaction.Callback)(
                        operationHandle,
                        transaction.CallbackData,
                        result.Value,
                        false);
                    return StatusCodes.Good;
                }

                // A deferred stop queues only the handle; no further arguments are added to the
                // transaction.
                transaction.ItemHandles.Add(operationHandle);

                return StatusCodes.Good;
            }
            finally
            {
                if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow)
                {
                    TraceBase<TraceServerInternalModuleInfo>.ProgramFlow(
                        "<= BaseNodeManager.BeginStartMonitoring()");
                }
            }
        }

        /// <summary>
        /// Begins setting the monitoring mode.
        /// </summary>
        /// <param name="operationHandle">The operation handle.</param>
        /// <param name="monitoringMode">The monitoring mode.</param>
        /// <param name="parameters">The parameters.</param>
        /// <returns>The status code</returns>
        public StatusCode BeginSetDataMonitoringMode(
            MonitoredItemOperationHandle operationHandle,
            MonitoringMode monitoringMode,
            MonitoringParameters parameters)
        {
            if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow)
            {
                TraceBase<TraceServerInternalModuleInfo>.ProgramFlow(
                    "=> BaseNodeManager.BeginSetDataMonitoringMode(NodeId={0})",
                    (operationHandle != null)?operationHandle.NodeId:NormeTra.UaBase.NodeId.Null);
            }

            try
            {
                if (operationHandle == null)
                {
                    throw new ArgumentNullException("itemHandle");
                }

                // Rejects any mode outside the enum's span from Disabled to Reporting, such as an
                // integer cast to MonitoringMode, with an exception before any transaction work is
                // done.
                if (monitoringMode < MonitoringMode.Disabled || monitoringMode > MonitoringMode.Reporting)
                {
                    throw new ArgumentNullException("monitoringMode");
                }

                if (operationHandle.IOManager != this)
                {
                    throw new ArgumentException("MonitoredItemOperationHandle passed to wrong IOManager", "itemHandle");
                }

                // initiate transaction.
                DataTransactionHandle transaction = operationHandle.Transaction as DataTransactionHandle;

                if (transaction == null || transaction.Done)
                {
                    throw new ArgumentException("Transaction for MonitoredItemOperationHandle is not valid.", "itemHandle");
                }

                // The parameters are passed through unchecked and may be null. The hook decides
                // whether the mode change completes now.
                StatusCode? result = SetDataMonitoringMode(transaction.Context, operationHandle.ItemHandle, monitoringMode, parameters);

                if (result != null)
                {
                    ((SetMonitoringModeCompleteEventHandler)transaction.Callback)(
                        operationHandle,
                        transaction.CallbackData,
                        result.Value,
                        false);
                    return StatusCodes.Good;
                }

                // A deferred mode change queues the handle, then the mode, then the parameters, in
                // that order for each handle.
                transaction.ItemHandles.Add(operationHandle);
                transaction.Add(monitoringMode);
                transaction.Add(parameters);

                return StatusCodes.Good;
            }
            finally
            {
                if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow)
                {
                    TraceBase<TraceServerInternalModuleInfo>.ProgramFlow(
                        "<= BaseNodeManager.BeginSetDataMonitoringMode()");
                }
            }
        }

        /// <summary>
        /// Processes the Read queue.
        /// </summary>
        /// <param name="transaction">The transaction.</param>
        protected virtual void FinishReadTransaction(TransactionHandle transaction)
        {
            // Hard cast: a transaction that is not a DataTransactionHandle throws
            // InvalidCastException. The queued node handles and the transaction's ReadValueId list
            // are passed to the batch Read overload.
            DataTransactionHandle handle = (DataTransactionHandle)transaction;
            Read(
                transaction.Context,
                transaction,
                handle.NodeHandles,
                handle.GetList<ReadValueId>());
        }

        /// <summary>
        /// Reads the value of a node attribute.
        /// </summary>
        /// <param name="context">The request context.</param>
        /// <param name="nodeHandle">The node handle.</param>
        /// <param name="indexRange">The index range.</param>
        /// <param name="dataEncoding">The data encoding.</param>
        /// <returns>The data value for the node attribute</returns>
        protected virtual DataValue Read(
            RequestContext context,
            NodeAttributeHandle nodeHandle,
            string indexRange,
            QualifiedName dataEncoding)
        {
            try
            {
                // Dispatches on how the attribute is backed. InMemory handles carry a Node in
                // UserData, Mapped handles a MappedNode.
                if (nodeHandle.Type == NodeAttributeType.InMemory)
                {
                    return ReadInMemoryNode(context, nodeHandle, indexRange, dataEncoding);
                }

                if (nodeHandle.Type == NodeAttributeType.Mapped)
                {
                    return ReadMappedNode(context, nodeHandle, indexRange, dataEncoding);
                }
            }
            catch (Exception e)
            {
                // Any exception from either path becomes a DataValue whose status is built from
                // that exception, so a failing single read does not propagate to the caller.
                DataValue unexpected_value = new DataValue(new StatusCode(e));

                return unexpected_value;
            }

            // A handle of any other type gives null, so callers of this overload must allow for a
            // null DataValue.
            return null;
        }

        /// <summary>
        /// Raises callbacks for all outstanding Read requests.
        /// </summary>
        /// <param name="context">The request context.</param>
        /// <param name="transaction">The transaction.</param>
        /// <param name="operationHandles">The operation handles.</param>
        /// <param name="settings">The settings.</param>
        protected virtual void Read(
            RequestContext context,
            TransactionHandle transaction, 
            IList<NodeAttributeOperationHandle> operationHandles,
            IList<ReadValueId> settings)
        {
            // The base batch read answers every queued handle with BadNodeIdUnknown through the
            // read-completion callback. It is virtual so a subclass can supply real values.
            DataTransactionHandle dataTransaction = (DataTransactionHandle)transaction;

            // The loop is bounded by operationHandles but indexes dataTransaction.NodeHandles.
            // When called from FinishReadTransaction these are the same list.
            for (int ii = 0; ii < operationHandles.Count; ii++)
            {
                ((ReadCompleteEventHandler)transaction.Callback)(
                    dataTransaction.NodeHandles[ii],
                    dataTransaction.CallbackData,
                    new DataValue() {StatusCode = StatusCodes.BadNodeIdUnknown},
                    false);
            }
        }

        /// <summary>
        /// Reads the value of a node from memory.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="nodeHandle">The node handle.</param>
        /// <param name="indexRange">The index range.</param>
        /// <param name="dataEncoding">The data encoding.</param>
        /// <returns>The data value of the in memory node</returns>
        private DataValue ReadInMemoryNode(
            RequestContext context,
            NodeAttributeHandle nodeHandle,
            string indexRange,
            QualifiedName dataEncoding)
        {
            if (TraceBase<TraceServerModuleInfo>.IncludeData)
            {
                TraceBase<TraceServerModuleInfo>.Data("=> BaseNodeManager.ReadInMemoryNode({0}", nodeHandle);
            }

            try
            {
                // In-memory handles hold the node object itself. Anything else in UserData is
                // reported as an unknown node.
                Node node = nodeHandle.UserData as Node;

                if (node == null)
                {
                    return new DataValue(StatusCodes.BadNodeIdUnknown);
                }

                // The attribute must exist for the node's class. For example, reading Value on an
                // object node gives BadAttributeIdInvalid.
                if (!Attributes.IsValid(node.NodeClass, nodeHandle.AttributeId))
                {
                    return new DataValue(StatusCodes.BadAttributeIdInvalid);
                }

                if (nodeHandle.AttributeId == Attributes.Value)
                {
                    VariableNode variable = node as VariableNode;

                    if (variable != null)
                    {// variable read access
                        // The node's own AccessLevel is checked first. Without the CurrentRead bit
                        // the value cannot be read by any user, before any per-user check takes
                        // place.
                        if ((variable.AccessLevel & AccessLevels.CurrentRead) == 0)
                        {
                            return new DataValue(StatusCodes.BadNotReadable);
                        }

                        // Per-user checks are skipped for the server's default request context and
                        // for handles without a UserAccessManager.
                        if (context != this.Server.DefaultRequestContext && nodeHandle.UserAccessManager != null)
                        {
                            if (!nodeHandle.UserAccessManager.HasAccess(context, nodeHandle, UserAccessMask.Read))
                            {
                                return new DataValue(StatusCodes.BadUserAccessDenied);
                            }
                        }
                    }
                }
                else
                {// attribute read access
                    // Non-Value attributes are checked against the ReadAttribute right, and only
                    // while DisableAttributeReadAccessCheck is false.
                    if (DisableAttributeReadAccessCheck == false)
                    {
                        if (context != this.Server.DefaultRequestContext && nodeHandle.UserAccessManager != null)
                        {
                            if (!nodeHandle.UserAccessManager.HasAccess(context, nodeHandle, UserAccessMask.ReadAttribute))
                            {
                                return new DataValue(StatusCodes.BadUserAccessDenied);
                            }
                        }
                    }
                }

                // Holds the per-user access bits. It is filled only for UserAccessLevel reads and
                // is computed before m_lock is taken; for every other attribute it stays 0 and is
                // unused.
                byte userAccessLevel = 0;

                if (nodeHandle.AttributeId == Attributes.UserAccessLevel)
                {
                    userAccessLevel = GetUserAccessLevel(context, nodeHandle.NodeId);
                }

                // This hook receives the resolved node before the locked read starts.
                InMemoryNodeReadStarted(context, nodeHandle, node);

                // m_lock covers the attribute read and all of the value shaping that follows, up
                // to the returned DataValue.
                lock (m_lock)
                {
                    Variant value;
                    StatusCode error; 
                    // With no channel context the encoding is Unknown; otherwise it is the
                    // channel's message encoding, passed on to the node's Read.
                    RequestEncoding encoding = (context.ChannelContext == null)?RequestEncoding.Unknown:context.ChannelContext.MessageEncoding;
                    
                    switch (nodeHandle.AttributeId)
                    {
                        // UserAccessLevel is read as the node's AccessLevel and masked below with
                        // the per-user bits.
                        case Attributes.UserAccessLevel:
                        {
                            error = node.Read(context.PreferredLocales, Attributes.AccessLevel, encoding, out value);
                            break;
                        }

                        // UserExecutable starts from the node's Executable attribute and is
                        // narrowed by permissions below.
                        case Attributes.UserExecutable:
                        {
                            error = node.Read(context.PreferredLocales, Attributes.Executable, encoding, out value);
                            break;
                        }

                        default:
                        {
                            error = node.Read(context.PreferredLocales, nodeHandle.AttributeId, encoding, out value);
                            break;
                        }
                    }

                    // A bad status from the node read is returned as a value-less DataValue
                    // carrying that error.
                    if (StatusCode.IsBad(error))
                    {
                        return new DataValue(error);
                    }

                    if (nodeHandle.AttributeId == Attributes.UserAccessLevel)
                    {
                        // The user level is the bitwise AND of the node's level and the user's
                        // rights. For example, AccessLevel CurrentRead|CurrentWrite with only the
                        // read right granted yields CurrentRead alone.
                        value = (byte)(value.ToByte() & userAccessLevel);
                    }
                    else if (nodeHandle.AttributeId == Attributes.UserExecutable)
                    {
                        // The value stays true only if the node is executable and, when the node
                        // has permissions, the context's scope ids and security mode allow Call. A
                        // non-executable node stays false without any permission check.
                        bool executable = value.ToBoolean();

                        if (executable && node.Permissions != null)
                        {
                            executable = node.Permissions.HasAccess(PermissionType.Call, context.ScopeIds, context.SecurityMode);
                        }
                        
                        value = executable;
                    }

                    DataValue output = null;

                    // return timestamps and status codes for the value attribute.
                    if (nodeHandle.AttributeId == Attributes.Value)
                    {
                        // The source timestamp defaults to now unless the variable has a stored
                        // timestamp other than DateTime.MinValue. The status defaults to Good for
                        // nodes that are not variables.
                        DateTime timestamp = DateTime.UtcNow;

                        StatusCode status = StatusCodes.Good;

                        VariableNode variable = node as VariableNode;

                        if (variable != null)
                        {
                            status = variable.StatusCode;

                            if (variable.Timestamp != DateTime.MinValue)
                            {
                                timestamp = variable.Timestamp;
                            }
                        }

                        // read always reutrns the default value.
                        if (value.IsNull)
                        {
                            // A null value is replaced by the default of its built-in type, but
                            // only for scalar value types. The type comes from the DataType and
                            // ValueRank of a variable or variable type; arrays and other types
                            // stay null.
                            NormeTra.UaBase.TypeInfo typeInfo = null;

                            if (variable != null)
                            {
                                typeInfo = new NormeTra.UaBase.TypeInfo(TypeUtils.GetBuiltInType(variable.DataType, m_server.TypeManager), variable.ValueRank);
                            }
                            else
                            {
                                VariableTypeNode variableType = node as VariableTypeNode;

                                if (variableType != null)
                                {
                                    typeInfo = new NormeTra.UaBase.TypeInfo(TypeUtils.GetBuiltInType(variableType.DataType, m_server.TypeManager), variableType.ValueRank);
                                }

                            }

                            if (typeInfo != null)
                            {
                                if (TypeUtils.IsValueType(typeInfo.BuiltInType) && typeInfo.ValueRank == ValueRanks.Scalar)
                                {
                                    value = new Variant(
                                        TypeUtils.GetDefaultValue(typeInfo.BuiltInType),
                                        typeInfo);
                                }
                            }
                        }

                        // Only Value reads carry the node's status and a source timestamp; other
                        // attributes get a plain DataValue below.
                        output = new DataValue(value);
                        output.StatusCode = status;
                        output.SourceTimestamp = timestamp;
                    }
                    
                    if (output == null)
                    {
                        output = new DataValue(value);
                    }

                    // apply the index range and data encoding.
                    if (!string.IsNullOrEmpty(indexRange) || !QualifiedName.IsNull(dataEncoding))
                    {
                        // The index range and encoding are applied inside the lock, after status
                        // and timestamp are set, so a bad result from them replaces both.
                        output = ApplyIndexRangeAndEncoding(nodeHandle, output, indexRange, dataEncoding);
                    }

                    // show the translation in preferred locales for a read of the display name attribute.
                    output = Translate(context, output);

                    // The returned value is the output of Translate, which runs last so that any
                    // LocalizedText left after slicing is localized.
                    return output;
                }
            }
            finally
            {
                if (TraceBase<TraceServerModuleInfo>.IncludeData)
                {
                    TraceBase<TraceServerModuleInfo>.Data("<= BaseNodeManager.ReadInMemoryNode({0}", nodeHandle);
                }
            }
        } 

        /// <summary>
        /// Translates the preferred locales.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="dv">The value.</param>
        /// <returns></returns>
        protected virtual DataValue Translate(RequestContext context, DataValue dv)
        {
            // Only LocalizedText values are touched; everything else passes through unchanged. The
            // DataValue is changed in place and the same instance is returned.
            if (dv.WrappedValue.DataType == BuiltInType.LocalizedText)
            {
                // A rank at or below Scalar is treated as a single LocalizedText. A null text is
                // left as is.
                if (dv.WrappedValue.ValueRank <= ValueRanks.Scalar)
                {
                    // check for a scalar.
                    LocalizedText text = (LocalizedText)dv.Value;

                    if (text != null)
                    {
                        dv.WrappedValue = Server.ResourceManager.Translate(context.PreferredLocales, text);
                    }
                }
                else if (dv.WrappedValue.ValueRank == ValueRanks.OneDimension)
                {
                    // check for an array.
                    LocalizedText[] text_array = (LocalizedText[])dv.Value;

                    // A one-dimensional array is translated element by element into a new array of
                    // the same length. Higher ranks are not translated.
                    if (text_array != null)
                    {
                        LocalizedText[] translated = new LocalizedText[text_array.Length];

                        for (int ii = 0; ii < text_array.Length; ii++)
                        {
                            translated[ii] = Server.ResourceManager.Translate(context.PreferredLocales, text_array[ii]);
                        }

                        dv.WrappedValue = translated;
                    }
                }
            }

            return dv;
        }

        /// <summary>
        /// Gets the user access level.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="nodeId">The node id.</param>
        /// <returns></returns>
        protected byte GetUserAccessLevel(RequestContext context, NodeId nodeId)
        {
            // The level starts at zero, so each right must be granted explicitly. A node with no
            // handle contributes no bits; a handle with no access manager grants read and write.
            byte access = 0;

            NodeAttributeHandle nodeHandle = null;

            // Current read and write rights come from the Value attribute's handle. If no handle
            // can be resolved, no current bits are added.
            StatusCode error = GetNodeHandle(
                context,
                nodeId,
                Attributes.Value,
                out nodeHandle);

            if (error.IsGood())
            {
                if (nodeHandle.UserAccessManager != null)
                {

                    if (nodeHandle.UserAccessManager.HasAccess(context, nodeHandle, UserAccessMask.Read))
                    {
                        // For example, Read granted and Write denied gives CurrentRead only.
                        access |= AccessLevels.CurrentRead;
                    }

                    if (nodeHandle.UserAccessManager.HasAccess(context, nodeHandle, UserAccessMask.Write))
                    {
                        // The Write right grants three bits together: CurrentWrite, TimestampWrite
                        // and StatusWrite.
                        access |= AccessLevels.CurrentWrite;
                        access |= AccessLevels.TimestampWrite;
                        access |= AccessLevels.StatusWrite;
                    }
                }
                else
                {
                    access |= AccessLevels.CurrentRead;
                    access |= AccessLevels.CurrentWrite;
                    access |= AccessLevels.TimestampWrite;
                    access |= AccessLevels.StatusWrite;
                }
            }

            // History rights are resolved through a separate handle. A node without history data
            // simply adds no history bits; a handle with no access manager grants both.
            HistoryDataHandle datahandle = null;

            // The history handle is looked up independently, so history bits do not depend on
            // whether the Value handle was found.
            error = GetHistoryDataHandle(context, nodeId, out datahandle);

            if (error.IsGood())
            {
                if (datahandle.UserAccessManager != null)
                {

                    if (datahandle.UserAccessManager.HasAccess(context, datahandle, UserAccessMask.ReadDataHistory))
                    {
                        access |= AccessLevels.HistoryRead;
                    }

                    // Any one of the update, delete or insert history rights is enough for
                    // HistoryWrite.
                    if (datahandle.UserAccessManager.HasAccess(context, datahandle, UserAccessMask.UpdateDataHistory) ||
                        datahandle.UserAccessManager.HasAccess(context, datahandle, UserAccessMask.DeleteDataHistory) ||
                        datahandle.UserAccessManager.HasAccess(context, datahandle, UserAccessMask.InsertDataHistory))
                    {
                        access |= AccessLevels.HistoryWrite;
                    }
                }
                else
                {
                    access |= AccessLevels.HistoryRead;
                    access |= AccessLevels.HistoryWrite;
                }
            }

            // A node with neither handle returns 0, which masks a UserAccessLevel read in
            // ReadInMemoryNode down to 0.
            return access;
        }
        #endregion

        /// <summary>
	    /// Reads the value of a mapped node.
	    /// </summary>
	    /// <param name="context">The context.</param>
	    /// <param name="nodeHandle">The node handle.</param>
	    /// <param name="indexRange">The index range.</param>
	    /// <param name="dataEncoding">The data encoding.</param>
	    /// <returns>The data value of the mapped node</returns>
        private DataValue ReadMappedNode(
            RequestContext context,
            NodeAttributeHandle nodeHandle, 
            string indexRange, 
            QualifiedName dataEncoding)
	    {
            if (TraceBase<TraceServerModuleInfo>.IncludeData)
            {
                TraceBase<TraceServerModuleInfo>.Data("=> BaseNodeManager.ReadInMemoryNode({0}", nodeHandle);
            }

            try
            {
                // Mapped handles hold a MappedNode; anything else is reported as an unknown node.
                MappedNode node = nodeHandle.UserData as MappedNode;

                if (node == null)
                {
                    return new DataValue(StatusCodes.BadNodeIdUnknown);
                }

                // The mapped path checks only the Read mask. Unlike the in-memory path, it does so
                // for every attribute and also for the default request context.
                if (nodeHandle.UserAccessManager != null)
                {
                    if (!nodeHandle.UserAccessManager.HasAccess(context, nodeHandle, UserAccessMask.Read))
                    {
                        return new DataValue(StatusCodes.BadUserAccessDenied);
                    }
                }
                
                // read the value from the data source.
                DataValue output = null;

                // The node's own lock, not m_lock, guards the mapping, so the status check and the
                // mapper call see the same mapping state.
                lock (node.Lock)
                {
                    // check if there is an error with the mapping.
                    if (StatusCode.IsBad(node.Mapping.StatusCode))
                    {
                        // A mapping with a bad status reports that status without calling the
                        // mapper.
                        return new DataValue(node.Mapping.StatusCode);
                    }

                    // The mapper produces the DataValue, including its status and timestamps, from
                    // the node's mapping.
                    output = node.Mapper.GetValue(context, node.Mapping);
                }
                
                // apply the index range and data encoding.
                if (!string.IsNullOrEmpty(indexRange) || !QualifiedName.IsNull(dataEncoding))
                {
                    // Unlike the in-memory path, the index range and encoding are applied outside
                    // the lock.
                    output = ApplyIndexRangeAndEncoding(nodeHandle, output, indexRange, dataEncoding);
                }

                // A null value with a good status is turned into plain Bad; a non-good status that
                // is already present is kept.
                if (output.Value == null)
                {
                    if (output.StatusCode.IsGood())
                    {
                        output.StatusCode = StatusCodes.Bad;
                    }
                }

                output = Translate(context, output);

                return output;
            }
            finally
            {
                if (TraceBase<TraceServerModuleInfo>.IncludeData)
                {
                    TraceBase<TraceServerModuleInfo>.Data("<= BaseNodeManager.ReadInMemoryNode({0}", nodeHandle);
                }
            }
        }

        /// <summary>
        /// Applies the index range and data encoding.
        /// </summary>
        /// <param name="handle">The handle.</param>
        /// <param name="input">The input.</param>
        /// <param name="indexRange">The index range.</param>
        /// <param name="dataEncoding">The data encoding.</param>
        /// <returns></returns>
        protected DataValue ApplyIndexRangeAndEncoding(NodeAttributeHandle handle, DataValue input, string indexRange, QualifiedName dataEncoding)
        {
            // With nothing to apply, the same instance is returned unchanged.
            if (string.IsNullOrEmpty(indexRange) && QualifiedName.IsNull(dataEncoding))
            {
                return input;
            }

            // only the Value attribute can be encoded.
            if (handle.AttributeId != Attributes.Value)
            {                
                // On non-Value attributes, an index range wins when choosing the error, so a
                // request with both a range and an encoding gives BadIndexRangeInvalid.
                if (!string.IsNullOrEmpty(indexRange))
                {
                    return new DataValue(StatusCodes.BadIndexRangeInvalid);
                }
                else
                {
                    return new DataValue(StatusCodes.BadDataEncodingInvalid);
                }
            }            

            // Once the attribute is known to be Value, the handle-free overload does the work.
            return ApplyIndexRangeAndEncoding(input, indexRange, dataEncoding);
        }

        /// <summary>
        /// Applies the index range and data encoding.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <param name="indexRange">The index range.</param>
        /// <param name="dataEncoding">The data encoding.</param>
        /// <returns></returns>
        protected DataValue ApplyIndexRangeAndEncoding(DataValue input, string indexRange, QualifiedName dataEncoding)
        {
            if (string.IsNullOrEmpty(indexRange) && QualifiedName.IsNull(dataEncoding))
            {
                return input;
            }

            // apply the index range.
            if (!String.IsNullOrEmpty(indexRange))
            {
                try
                {
                    // A parse or range error gives a DataValue that holds only the error; the
                    // original value and timestamps are dropped. For example, range "1:2" on [10,
                    // 20, 30] selects [20, 30].
                    NumericRange range = NumericRange.Parse(indexRange);

                    object value = input.Value;

                    StatusCode error = range.ApplyRange(ref value);

                    if (StatusCode.IsBad(error))
                    {
                        return new DataValue(error);
                    }

                    // The sliced value keeps the original TypeInfo and replaces the value in
                    // place, so the status and timestamps of the input are kept.
                    input.WrappedValue = new Variant(value, input.WrappedValue.TypeInfo);
                }
                catch (Exception e)
                {
                    return new DataValue(new StatusCode(e));
                }
            }

            // apply the specified encoding.
            if (!QualifiedName.IsNull(dataEncoding))
            {
                // The encoding is applied after the range, so it works on the sliced value.
                return ApplyDataEncoding(input, dataEncoding);
            }

            return input;
        }

        /// <summary>
        /// Attempts to apply the data encoding to the input value.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <param name="dataEncoding">The data encoding.</param>
        /// <returns></returns>
        protected virtual DataValue ApplyDataEncoding(DataValue input, QualifiedName dataEncoding)
        {
            object value = input.Value;

            // The static encoder uses the server's message context and replaces the value through
            // the ref parameter.
            StatusCode error = NormeTra.UaBase.EncodeableObject.ApplyDataEncoding(
                this.m_server.MessageContext,
                dataEncoding,
                ref value);

            if (StatusCode.IsBad(error))
            {
                // A failed encoding discards the value and returns only the error status.
                return new DataValue(error);
            }

            // The encoded value keeps the original TypeInfo and is written back into the same
            // DataValue.
            input.WrappedValue = new Variant(value, input.WrappedValue.TypeInfo);

            return input;
        }

        #endregion

        #region Protected Members
        /// <summary>
        /// Processes the Write queue.
        /// </summary>
        /// <param name="transaction">The transaction.</param>
        protected virtual void FinishWriteTransaction(TransactionHandle transaction)
        {
            // The queued node handles and the transaction's WriteValue list are passed to the
            // batch Write overload, one WriteValue for each queued handle.
            DataTransactionHandle handle = transaction as DataTransactionHandle;
        
            Write(
                transaction.Context,
                transaction,
                handle.NodeHandles,
                handle.GetList<WriteValue>());
        }
        #endregion
    }
}
