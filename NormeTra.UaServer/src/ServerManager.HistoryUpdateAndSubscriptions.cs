/*
 * Handles the subscription services and asynchronous history updates. For subscriptions, each
 * service checks the request header, passes the work to SubscriptionManager, and turns success or
 * any exception into a response header. For history updates, each detail is resolved to a node
 * handle, and one transaction is opened per update manager. Every operation's result goes into a
 * shared HistoryUpdateAsyncRequestData slot, indexed by the detail's position in the request.
 * Whichever call, the begin method or a completion callback, gets true from OperationComplete
 * calls EndHistoryUpdate, which builds the response. Writes to that shared object from later
 * phases are done under a lock on it.
 */
#region Using Directives

using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Linq;

using NormeTra.UaBase;
using NormeTra.UaServer.Model;

#endregion

namespace NormeTra.UaServer
{
    public partial class ServerManager : SessionServerBase, IServerMethods, IServerConfigurationMethods, ITraceObjectMethods
    {
        #region Subscription Management

        /// <summary>
        /// The four out values are zeroed before the try because the catch path returns without
        /// SubscriptionManager having assigned them, and C# requires them to be definitely assigned
        /// on every normal return.
        /// </summary>
        public override ResponseHeader CreateSubscription(
            RequestHeader requestHeader,
            double requestedPublishingInterval,
            uint requestedLifetimeCount,
            uint requestedMaxKeepAliveCount,
            uint maxNotificationsPerPublish,
            bool publishingEnabled,
            byte priority,
            out uint subscriptionId,
            out double revisedPublishingInterval,
            out uint revisedLifetimeCount,
            out uint revisedMaxKeepAliveCount)
        {              
            // The trace lines are written only when interface-call tracing is on, so the argument
            // formatting is skipped otherwise.
            if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall)
            {
                TraceBase<TraceServerModuleInfo>.InterfaceCall("=> ServerManager.CreateSubscription");
                TraceBase<TraceServerModuleInfo>.InterfaceCall("RequestedPublishingInterval={0}", requestedPublishingInterval);
                TraceBase<TraceServerModuleInfo>.InterfaceCall("RequestedLifetimeCount={0}", requestedLifetimeCount);
                TraceBase<TraceServerModuleInfo>.InterfaceCall("RequestedMaxKeepAliveCount={0}", requestedMaxKeepAliveCount);
                TraceBase<TraceServerModuleInfo>.InterfaceCall("PublishingEnabled={0}", publishingEnabled);
            }

            subscriptionId = 0;
            revisedPublishingInterval = 0;
            revisedLifetimeCount = 0;
            revisedMaxKeepAliveCount = 0;
            
            // ValidateRequest runs outside the try, so an exception from it reaches the caller
            // directly and is not turned into a response by OnRequestError; the catch block also
            // needs context to be assigned already.
            RequestContext context = ValidateRequest(requestHeader, null, ServiceType.CreateSubscription);
            
            try
            {
                // The revised publishing interval, lifetime and keep-alive counts returned to the
                // client are whatever SubscriptionManager writes into these out parameters.
                SubscriptionManager.CreateSubscription(
                    context,
                    requestedPublishingInterval,
                    requestedLifetimeCount,
                    requestedMaxKeepAliveCount,
                    maxNotificationsPerPublish,
                    publishingEnabled,
                    priority,
                    out subscriptionId,
                    out revisedPublishingInterval,
                    out revisedLifetimeCount,
                    out revisedMaxKeepAliveCount);

                // On success the response header is built from the validated context; any
                // exception from the manager is handled by OnRequestError instead.
                return OnRequestComplete(context);
            }
            catch (Exception e)
            {
                return OnRequestError(context, e);
            }
            finally 
            {
                // The exit trace runs on both the success and error paths, but not when
                // ValidateRequest threw, because that happens before the try.
                if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall)
                {
                    TraceBase<TraceServerModuleInfo>.InterfaceCall("<= ServerManager.CreateSubscription");
                }   
            }  
        }

        /// <summary>
        /// The created flag has three states: true means a subscription was added, false means one
        /// was removed, and null means only the publishing interval count changes. For example, two
        /// calls with true and one with false leave CurrentSubscriptionCount at 1 and
        /// CumulatedSubscriptionCount at 2. The server summary is updated under m_diagnostics, and
        /// the session counter under the session's DiagnosticsLock. These two locks are taken one
        /// after the other, never nested.
        /// </summary>
        internal void UpdateSubscriptionDiagnostics(RequestContext context, bool? created, uint publishingIntervalCount)
        {
            lock (m_diagnostics)
            {
                if (created != null)
                {
                    if ((bool)created)
                    {
                        // The cumulated count only ever grows here; a deletion lowers the current
                        // count but not the cumulated one.
                        m_diagnostics.ServerDiagnosticsSummary.CurrentSubscriptionCount++;
                        m_diagnostics.ServerDiagnosticsSummary.CumulatedSubscriptionCount++;
                    }
                    else
                    {
                        m_diagnostics.ServerDiagnosticsSummary.CurrentSubscriptionCount--;
                    }
                }

                // PublishingIntervalCount is overwritten with the caller's value on every call,
                // including when created is null.
                m_diagnostics.ServerDiagnosticsSummary.PublishingIntervalCount = publishingIntervalCount;
            }

            if (created != null)
            {
                // With no session on the context, only the server-wide summary is changed and the
                // per-session count stays as it is.
                Session session = context.Session;

                if (session != null)
                {
                    lock (session.DiagnosticsLock)
                    {
                        if ((bool)created)
                        {
                            session.SessionDiagnostics.SessionDiagnostics.CurrentSubscriptionsCount++;
                        }
                        else
                        {
                            session.SessionDiagnostics.SessionDiagnostics.CurrentSubscriptionsCount--;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets publishing on or off for each listed subscription and returns one status per id, in
        /// the order the ids were given.
        /// </summary>
        public override ResponseHeader SetPublishingMode(
            RequestHeader requestHeader,
            bool publishingEnabled,
            UInt32Collection subscriptionIds,
            out StatusCodeCollection results,
            out DiagnosticInfoCollection diagnosticInfos)
        {
            if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall)
            {
                TraceBase<TraceServerModuleInfo>.InterfaceCall("=> ServerManager.SetPublishingMode");
                TraceBase<TraceServerModuleInfo>.InterfaceCall("PublishingEnabled={0}", publishingEnabled);
                TraceBase<TraceServerModuleInfo>.InterfaceCall("SubscriptionIds={0}", new Variant(subscriptionIds));
            }

            // The outputs start as null so the error path can return with them assigned; a client
            // that gets a service fault receives no per-item results.
            results = null;
            diagnosticInfos = null;
            RequestContext context = ValidateRequest(requestHeader, null, ServiceType.SetPublishingMode);

            try
            {
                // The null or empty check is inside the try, so the BadNothingToDo exception
                // becomes a service-level error through OnRequestError rather than escaping.
                if (subscriptionIds == null || subscriptionIds.Count == 0) 
                {
                    throw new StatusException(StatusCodes.BadNothingToDo);
                }

                SubscriptionManager.SetPublishingMode(context, publishingEnabled, subscriptionIds, out results);
                // The diagnostic infos are built from the per-item results only after the manager
                // has filled them, so they line up one-to-one with subscriptionIds.
                diagnosticInfos = UpdateDiagnostics(context, results);

                return OnRequestComplete(context);
            }
            catch (Exception e)
            {
                return OnRequestError(context, e);
            }
            finally 
            {
                if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall)
                {
                    TraceBase<TraceServerModuleInfo>.InterfaceCall("<= ServerManager.SetPublishingMode");
                }   
            }  
        }

        /// <summary>
        /// Changes one existing subscription's timing parameters and returns the revised values.
        /// Unlike CreateSubscription, it takes no publishing flag; priority and
        /// maxNotificationsPerPublish are passed through unchanged.
        /// </summary>
        public override ResponseHeader ModifySubscription(
            RequestHeader requestHeader,
            uint subscriptionId,
            double requestedPublishingInterval,
            uint requestedLifetimeCount,
            uint requestedMaxKeepAliveCount,
            uint maxNotificationsPerPublish,
            byte priority,
            out double revisedPublishingInterval,
            out uint revisedLifetimeCount,
            out uint revisedMaxKeepAliveCount)
        {
            if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall)
            {
                TraceBase<TraceServerModuleInfo>.InterfaceCall("=> ServerManager.ModifySubscription");
                TraceBase<TraceServerModuleInfo>.InterfaceCall("SubscriptionId={0}", subscriptionId);
                TraceBase<TraceServerModuleInfo>.InterfaceCall("RequestedPublishingInterval={0}", requestedPublishingInterval);
                TraceBase<TraceServerModuleInfo>.InterfaceCall("RequestedLifetimeCount={0}", requestedLifetimeCount);
                TraceBase<TraceServerModuleInfo>.InterfaceCall("RequestedMaxKeepAliveCount={0}", requestedMaxKeepAliveCount);
            }

            // Zeroed for the same reason as in CreateSubscription: the catch path must still
            // return with every out parameter assigned.
            revisedPublishingInterval = 0;
            revisedLifetimeCount = 0;
            revisedMaxKeepAliveCount = 0;
            RequestContext context = ValidateRequest(requestHeader, null, ServiceType.ModifySubscription);
			
            try
            {
                SubscriptionManager.ModifySubscription(
                    context, 
                    subscriptionId, 
                    requestedPublishingInterval,
                    requestedLifetimeCount,
                    requestedMaxKeepAliveCount,
                    maxNotificationsPerPublish,
                    priority,
                    out revisedPublishingInterval,
                    out revisedLifetimeCount,
                    out revisedMaxKeepAliveCount);

                return OnRequestComplete(context);
            }
            catch (Exception e)
            {
                return OnRequestError(context, e);
            }
            finally 
            {
                if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall)
                {
                    TraceBase<TraceServerModuleInfo>.InterfaceCall("<= ServerManager.ModifySubscription");
                }   
            }  
        }

        /// <summary>
        /// Removes the listed subscriptions and reports one status per id. It follows the same
        /// validate, delegate and collect-diagnostics path as SetPublishingMode.
        /// </summary>
        public override ResponseHeader DeleteSubscriptions(
            RequestHeader requestHeader,
            UInt32Collection subscriptionIds,
            out StatusCodeCollection results,
            out DiagnosticInfoCollection diagnosticInfos)
        {
            if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall)
            {
                TraceBase<TraceServerModuleInfo>.InterfaceCall("=> ServerManager.DeleteSubscriptions");
                TraceBase<TraceServerModuleInfo>.InterfaceCall("SubscriptionIds={0}", new Variant(subscriptionIds));
            }

            results = null;
            diagnosticInfos = null;
            RequestContext context = ValidateRequest(requestHeader, null, ServiceType.DeleteSubscriptions);
			
            try
            {
                // An empty or missing id list is rejected with BadNothingToDo before the manager
                // is called.
                if (subscriptionIds == null || subscriptionIds.Count == 0) 
                {
                    throw new StatusException(StatusCodes.BadNothingToDo);
                }

                SubscriptionManager.DeleteSubscriptions(context, subscriptionIds, out results);
                diagnosticInfos = UpdateDiagnostics(context, results);
                return OnRequestComplete(context);
            }
            catch (Exception e)
            {
                return OnRequestError(context, e);
            }
            finally 
            {
                if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall)
                {
                    TraceBase<TraceServerModuleInfo>.InterfaceCall("<= ServerManager.DeleteSubscriptions");
                }   
            }  
        }

        #endregion

        #region Private Members

        /// <summary>
        /// Runs in two phases. First, every detail is resolved and given a result slot, and one
        /// transaction is opened per distinct update manager. Second, each prepared operation is
        /// begun, and every transaction is then finished. Each detail must be counted once through
        /// OperationComplete, either here when it fails or later by OnHistoryUpdateDataComplete.
        /// Only the call that gets true from OperationComplete ends the request.
        /// </summary>
        private void BeginHistoryUpdateData(
            RequestContext context, 
            IEndpointIncomingRequest incoming,
            HistoryUpdateRequest request, 
            TransactionType transactionType)
        {
            // The limit check throws before anything is allocated or any transaction is opened, so
            // an oversized request leaves no partial state behind.
            if (request.HistoryUpdateDetails.Count > m_sessionLimits.MaxNodesPerHistoryDataUpdate)
            {
                throw new StatusException(StatusCodes.BadTooManyOperations);
            }

            // Every pass of the first loop adds exactly one entry: an error result or a null
            // placeholder. This keeps results[ii] matched to HistoryUpdateDetails[ii].
            HistoryUpdateResultCollection results = new HistoryUpdateResultCollection(request.HistoryUpdateDetails.Count);
            List<HistoryDataOperationHandle> operationHandles = new List<HistoryDataOperationHandle>(request.HistoryUpdateDetails.Count);
            // Keyed by update manager, so all nodes served by the same manager share one
            // transaction handle.
            Dictionary<IHistoryUpdateDataManager, HistoryDataTransactionHandle> transactionHandles = new Dictionary<IHistoryUpdateDataManager, HistoryDataTransactionHandle>();
            // This object is handed to each transaction as the callback state, so completion
            // callbacks write into the same Results collection and count against the same
            // OperationCount.
            HistoryUpdateAsyncRequestData callbackData = new HistoryUpdateAsyncRequestData()
            {
                Context = context, 
                Incoming = incoming,
                Request = request,
                Results = results,
                OperationCount = request.HistoryUpdateDetails.Count
            };
            // The flag is ORed so that once any OperationComplete call returns true, later false
            // returns cannot clear it.
            bool updateComplete = false;
            
            for (int ii = 0; ii < request.HistoryUpdateDetails.Count; ii++)
            {
                HistoryUpdateDetails operationDetail =
                    ExtensionObject.GetObject<HistoryUpdateDetails>(request.HistoryUpdateDetails[ii]);

                HistoryDataHandle nodeHandle = null;
                StatusCode error = RootNodeManager.GetHistoryDataHandle(context, operationDetail.NodeId, out nodeHandle);

                // A node that cannot be resolved gets its error result at once and counts as
                // finished; it never reaches the second phase.
                if (StatusCode.IsBad(error))
                {
                    results.Add(new HistoryUpdateResult() { StatusCode = error });
                    updateComplete = callbackData.OperationComplete() || updateComplete;
                    continue;
                }

                // The node has history data but no manager that can update it, so this operation
                // is reported as BadNotSupported.
                if (nodeHandle.UpdateManager == null)
                {
                    results.Add(new HistoryUpdateResult() { StatusCode = StatusCodes.BadNotSupported });
                    updateComplete = callbackData.OperationComplete() || updateComplete;
                    continue;
                }

                HistoryDataTransactionHandle transactionHandle;

                // A transaction is opened only the first time a manager is seen. The total detail
                // count is passed to it, not the number of nodes that manager serves.
                if (!transactionHandles.TryGetValue(nodeHandle.UpdateManager, out transactionHandle))
                {
                    error = nodeHandle.UpdateManager.BeginHistoryUpdateDataTransaction(
                        context, 
                        (uint)request.HistoryUpdateDetails.Count,
                        transactionType,
                        OnHistoryUpdateDataComplete,
                        callbackData,
                        out transactionHandle);

                    // When opening fails, nothing is stored in the dictionary, so a later node
                    // with the same manager tries to open the transaction again.
                    if (StatusCode.IsBad(error))
                    {
                        results.Add(new HistoryUpdateResult() { StatusCode = error });
                        updateComplete = callbackData.OperationComplete() || updateComplete;
                        continue;
                    }

                    transactionHandles.Add(nodeHandle.UpdateManager, transactionHandle);
                }

                // The handle keeps the request index ii so that the asynchronous result can be
                // written to the matching slot. The null placeholder marks the operation as still
                // outstanding.
                operationHandles.Add(new HistoryDataOperationHandle(nodeHandle) { Index = ii, Transaction = transactionHandle });
                results.Add(null);
                
            }

            // Operations are begun only after every slot exists, so a callback fired by a Begin
            // call can always index results safely.
            if (operationHandles.Count > 0)
            {
                for (int ii = 0; ii < operationHandles.Count; ii++)
                {
                    HistoryDataOperationHandle operationHandle = operationHandles[ii];

                    // The detail is read again by the stored index, because operationHandles skips
                    // the details that already failed in the first phase.
                    HistoryUpdateDetails operationDetail =
                        ExtensionObject.GetObject<HistoryUpdateDetails>(request.HistoryUpdateDetails[operationHandle.Index]);

                    // Starts as BadNotSupported, so a transaction type not matched by the switch
                    // fails the operation instead of leaving its slot empty.
                    StatusCode error = StatusCodes.BadNotSupported;

                    switch (transactionType)
                    {
                        case TransactionType.HistoryUpdateData:
                        {
                            error = operationHandle.UpdateManager.BeginHistoryUpdateData(operationHandles[ii],
                                (UpdateDataDetails)operationDetail);
                            break;
                        }

                        case TransactionType.HistoryUpdateStructured:
                        {   
                            error = operationHandle.UpdateManager.BeginHistoryUpdateStructureData(operationHandles[ii],
                                (UpdateStructureDataDetails)operationDetail);
                            break;
                        }

                        case TransactionType.HistoryDeleteRaw:
                        {
                            error = operationHandle.UpdateManager.BeginHistoryDeleteRaw(operationHandles[ii], 
                                (DeleteRawModifiedDetails)operationDetail);
                            break;
                        }

                        case TransactionType.HistoryDeleteAtTime:
                        {
                            error = operationHandle.UpdateManager.BeginHistoryDeleteAtTime(operationHandles[ii],
                                (DeleteAtTimeDetails)operationDetail);
                            break;
                        }
                    }

                    // The lock is needed because completion callbacks for operations already begun
                    // may be writing to results and counting on the same object at the same time.
                    if (StatusCode.IsBad(error))
                    {
                        lock (callbackData)
                        {
                            results[operationHandle.Index] = new HistoryUpdateResult() { StatusCode = error };
                            updateComplete = callbackData.OperationComplete() || updateComplete;
                        }
                    }
                }
            }

            // Every opened transaction is finished after all of its operations have been begun,
            // even when some of them failed.
            foreach (var transactionHandle in transactionHandles)
            {
                transactionHandle.Key.FinishHistoryUpdateDataTransaction(transactionHandle.Value);
            }

            // True only when the final count happened on this thread, for example when every
            // operation failed synchronously. The response is then sent here with doNotBlockThread
            // false. Otherwise, the callback for the last outstanding operation sends it.
            if (updateComplete)
            {
                EndHistoryUpdate(callbackData, false);
            }
        }

        /// <summary>
        /// Works like BeginHistoryUpdateData but for event history. It uses event handles, the
        /// MaxNodesPerHistoryEventUpdate limit, OnHistoryUpdateEventComplete as the callback, and
        /// the same two-phase counting rule.
        /// </summary>
        private void BeginHistoryUpdateEvent(
            RequestContext context,
            IEndpointIncomingRequest incoming,
            HistoryUpdateRequest request,
            TransactionType transactionType)
        {
            if (request.HistoryUpdateDetails.Count > m_sessionLimits.MaxNodesPerHistoryEventUpdate)
            {
                throw new StatusException(StatusCodes.BadTooManyOperations);
            }

            // One entry per detail is added in the first loop, so results[ii] always belongs to
            // HistoryUpdateDetails[ii].
            HistoryUpdateResultCollection results = new HistoryUpdateResultCollection(request.HistoryUpdateDetails.Count);
            List<HistoryEventOperationHandle> operationHandles = new List<HistoryEventOperationHandle>(request.HistoryUpdateDetails.Count);
            Dictionary<IHistoryUpdateEventManager, HistoryEventTransactionHandle> transactionHandles = new Dictionary<IHistoryUpdateEventManager, HistoryEventTransactionHandle>();
            HistoryUpdateAsyncRequestData callbackData = new HistoryUpdateAsyncRequestData()
            {
                Context = context,
                Incoming = incoming,
                Request = request,
                Results = results,
                OperationCount = request.HistoryUpdateDetails.Count
            };
            bool updateComplete = false;

            for (int ii = 0; ii < request.HistoryUpdateDetails.Count; ii++)
            {
                HistoryUpdateDetails operationDetail =
                    ExtensionObject.GetObject<HistoryUpdateDetails>(request.HistoryUpdateDetails[ii]);

                HistoryEventHandle nodeHandle = null;
                StatusCode error = RootNodeManager.GetHistoryEventHandle(context, operationDetail.NodeId, out nodeHandle);

                if (StatusCode.IsBad(error))
                {
                    results.Add(new HistoryUpdateResult() { StatusCode = error });
                    updateComplete = callbackData.OperationComplete() || updateComplete;
                    continue;
                }

                if (nodeHandle.UpdateManager == null)
                {
                    results.Add(new HistoryUpdateResult() { StatusCode = StatusCodes.BadNotSupported });
                    updateComplete = callbackData.OperationComplete() || updateComplete;
                    continue;
                }

                HistoryEventTransactionHandle transactionHandle;

                // One transaction per event update manager, opened lazily; if opening fails, a
                // later node with the same manager tries again.
                if (!transactionHandles.TryGetValue(nodeHandle.UpdateManager, out transactionHandle))
                {
                    error = nodeHandle.UpdateManager.BeginHistoryUpdateEventTransaction(
                        context,
                        (uint)request.HistoryUpdateDetails.Count,
                        transactionType,
                        OnHistoryUpdateEventComplete,
                        callbackData,
                        out transactionHandle);

                    if (StatusCode.IsBad(error))
                    {
                        results.Add(new HistoryUpdateResult() { StatusCode = error });
                        updateComplete = callbackData.OperationComplete() || updateComplete;
                        continue;
                    }

                    transactionHandles.Add(nodeHandle.UpdateManager, transactionHandle);
                }

                operationHandles.Add(new HistoryEventOperationHandle(nodeHandle) { Index = ii, Transaction = transactionHandle });
                results.Add(null);
            }

            // Operations begin only after every result slot exists, so a callback can write to any
            // stored index.
            if (operationHandles.Count > 0)
            {
                for (int ii = 0; ii < operationHandles.Count; ii++)
                {
                    HistoryEventOperationHandle operationHandle = operationHandles[ii];

                    HistoryUpdateDetails operationDetail =
                        ExtensionObject.GetObject<HistoryUpdateDetails>(request.HistoryUpdateDetails[operationHandle.Index]);
                    // Only the two event transaction types are handled below; any other type
                    // leaves BadNotSupported and fails the operation.
                    StatusCode error = StatusCodes.BadNotSupported;

                    switch (transactionType)
                    {
                        case TransactionType.HistoryUpdateEvents:
                        {
                            error = operationHandle.UpdateManager.BeginHistoryUpdateEvent(operationHandles[ii],
                                (UpdateEventDetails)operationDetail);
                            break;
                        }

                        case TransactionType.HistoryDeleteEvents:
                        {
                            error = operationHandle.UpdateManager.BeginHistoryDeleteEvent(operationHandles[ii],
                                (DeleteEventDetails)operationDetail);
                            break;
                        }
                    }

                    if (StatusCode.IsBad(error))
                    {
                        // This lock guards against completion callbacks for other operations
                        // writing to the same shared object at the same time.
                        lock (callbackData)
                        {
                            results[operationHandle.Index] = new HistoryUpdateResult() { StatusCode = error };
                            updateComplete = callbackData.OperationComplete() || updateComplete;
                        }
                    }
                }
            }

            // Each transaction is finished after all of its operations have been begun, whether or
            // not they succeeded.
            foreach (var transactionHandle in transactionHandles)
            {
                transactionHandle.Key.FinishHistoryUpdateEventTransaction(transactionHandle.Value);
            }

            // True only if the last outstanding operation was counted on this thread; otherwise a
            // later callback ends the request.
            if (updateComplete)
            {
                EndHistoryUpdate(callbackData, false);
            }
        }

        /// <summary>
        /// Called by an update manager for each data operation it completes. The result is stored
        /// at the operation's original request index and counted under the lock. EndHistoryUpdate
        /// is called outside the lock, so building the response does not hold up other callbacks.
        /// Exceptions are traced and never returned to the manager.
        /// </summary>
        private void OnHistoryUpdateDataComplete(
            HistoryDataOperationHandle operationHandle,
            object callbackData,
            HistoryUpdateResult result,
            bool doNotBlockThread)
        {
            if (TraceBase<TraceServerModuleInfo>.IncludeProgramFlow)
            {
                TraceBase<TraceServerModuleInfo>.ProgramFlow("=> ServerManager.OnHistoryUpdateComplete");
            }

            try
            {
                // The state object is the HistoryUpdateAsyncRequestData that
                // BeginHistoryUpdateData passed when it opened the transaction.
                HistoryUpdateAsyncRequestData data = callbackData as HistoryUpdateAsyncRequestData;

                bool updateComplete = false;

                lock (data)
                {
                    data.Results[operationHandle.Index] = result;
                    // ORing with a flag that starts false just keeps the return value of
                    // OperationComplete; it is true only for the call that finishes the count.
                    updateComplete = data.OperationComplete() || updateComplete;
                }

                if (updateComplete)
                {
                    // doNotBlockThread is forwarded as given so the manager's choice of blocking
                    // behavior reaches OnAsyncRequestComplete.
                    EndHistoryUpdate(data, doNotBlockThread);
                }
            }
            catch (Exception e)
            {
                TraceBase<TraceServerModuleInfo>.Error(e, "Unexpected error processing OnHistoryUpdateComplete.");
            }
            finally
            {
                if (TraceBase<TraceServerModuleInfo>.IncludeProgramFlow)
                {
                    TraceBase<TraceServerModuleInfo>.ProgramFlow("<= ServerManager.OnHistoryUpdateComplete");
                }
            }
        }

        /// <summary>
        /// Event-history counterpart of OnHistoryUpdateDataComplete. It writes the result to its
        /// slot and counts it under a lock on the shared state, then ends the request if this was
        /// the last operation.
        /// </summary>
        private void OnHistoryUpdateEventComplete(
            HistoryEventOperationHandle operationHandle,
            object callbackData,
            HistoryUpdateResult result,
            bool doNotBlockThread)
        {
            if (TraceBase<TraceServerModuleInfo>.IncludeProgramFlow)
            {
                TraceBase<TraceServerModuleInfo>.ProgramFlow("=> ServerManager.OnHistoryUpdateEventComplete");
            }

            try
            {
                HistoryUpdateAsyncRequestData data = callbackData as HistoryUpdateAsyncRequestData;

                bool updateComplete = false;

                // Storing the result and counting it must happen together under the lock, so two
                // callbacks cannot both see the count reach completion.
                lock (data)
                {
                    data.Results[operationHandle.Index] = result;
                    updateComplete = data.OperationComplete() || updateComplete; 
                }

                if (updateComplete)
                {
                    EndHistoryUpdate(data, doNotBlockThread);
                }
            }
            catch (Exception e)
            {
                TraceBase<TraceServerModuleInfo>.Error(e, "Unexpected error processing OnHistoryUpdateEventComplete.");
            }
            finally
            {
                if (TraceBase<TraceServerModuleInfo>.IncludeProgramFlow)
                {
                    TraceBase<TraceServerModuleInfo>.ProgramFlow("<= ServerManager.OnHistoryUpdateEventComplete");
                }
            }
        }

        /// <summary>
        /// Runs once per history update, when the last operation has been counted. Slots that are
        /// still null become BadTimeout. Diagnostic infos are added only when some result is not
        /// Good and the client asked for operation diagnostics. For example, results [Good, null,
        /// Bad] become [Good, BadTimeout, Bad] with diagnostic infos [null, info, info]. The
        /// response is then attached to the incoming request and completed.
        /// </summary>
        private void EndHistoryUpdate(HistoryUpdateAsyncRequestData data, bool doNotBlockThread)
        {
            if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall)
            {
                TraceBase<TraceServerModuleInfo>.InterfaceCall("=> ServerManager.EndHistoryUpdate");
            }

            try
            {
                if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall)
                {
                    TraceBase<TraceServerModuleInfo>.InterfaceCall("HistoryUpdateResults={0}",
                        new Variant(new List<StatusCode>(data.Results.Select(i => i.StatusCode))));
                }

                // If the session was closed while operations were still running, no response is
                // built or sent.
                if (data.Context.OperationStatus == StatusCodes.BadSessionClosed)
                {
                    return;
                }

                bool errorsExist = false;

                for (int ii = 0; ii < data.Results.Count; ii++)
                {
                    // A slot is still null when no result was ever reported for its operation, so
                    // it is filled with BadTimeout.
                    if (data.Results[ii] == null)
                    {
                        data.Results[ii] = new HistoryUpdateResult() { StatusCode = StatusCodes.BadTimeout };
                    }

                    if (data.Results[ii].StatusCode != StatusCodes.Good)
                    {
                        errorsExist = true;
                    }
                }

                // When there are no errors, or the mask excludes operation diagnostics,
                // DiagnosticInfos is left as it was on data.
                if (errorsExist && (data.Context.DiagnosticsMasks & DiagnosticsMasks.OperationAll) != 0)
                {
                    data.DiagnosticInfos = new DiagnosticInfoCollection();

                    for (int ii = 0; ii < data.Results.Count; ii++)
                    {
                        // A null is added for every result so that the diagnostics list stays the
                        // same length as Results and in the same order.
                        data.DiagnosticInfos.Add(null);

                        if (data.Results[ii].StatusCode != StatusCodes.Good)
                        {
                            data.DiagnosticInfos[ii] = CreateDiagnostics(data.Context, data.Results[ii].StatusCode);
                        }
                    }
                }

                HistoryUpdateResponse response = new HistoryUpdateResponse()
                {
                    Results = data.Results,
                    DiagnosticInfos = data.DiagnosticInfos
                };

                // The response is stored on the incoming request before OnAsyncRequestComplete is
                // called.
                data.Incoming.Response = response;

                OnAsyncRequestComplete(data.Context, data.Incoming, doNotBlockThread);
            }
            catch (Exception e)
            {
                // Any exception while building the response is reported through
                // OnAsyncRequestError, with the same context, incoming request and
                // doNotBlockThread value.
                OnAsyncRequestError(data.Context, data.Incoming, doNotBlockThread, e);
            }
            finally
            {
                if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall)
                {
                    TraceBase<TraceServerModuleInfo>.InterfaceCall("<= ServerManager.EndHistoryUpdate");
                }
            }
        }
        #endregion
    }
}
