/*
 * Handles the subscription transfer, republish, publish and create-monitored-items services of the
 * server manager. TransferSubscriptions and Republish are synchronous: each validates the request
 * into a RequestContext, delegates to SubscriptionManager and returns a header from
 * OnRequestComplete or OnRequestError. Publish and CreateMonitoredItems are asynchronous: a Begin
 * method takes the incoming request and the response is sent through OnAsyncRequestComplete or
 * OnAsyncRequestError, either inline or from later completion calls. For CreateMonitoredItems, one
 * CreateMonitoredItemsAsyncRequestData object is shared by the Begin method and the data and event
 * completion callbacks, and EndCreateMonitoredItems is called by whichever of them sees
 * OperationComplete return true while holding the lock on that object. The session's
 * CurrentPublishRequestsInQueue counter goes up when a publish request arrives and down when it
 * completes or fails.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.Linq;
using NormeTra.UaBase;
using NormeTra.UaServer;
using NormeTra.UaServer.Model;
#endregion

namespace NormeTra.UaServer
{
    #region ServerManager Class
    /// <summary>
    /// Manages the assets associated with the server.
    /// </summary>
    public partial class ServerManager : SessionServerBase, IServerMethods, IServerConfigurationMethods, ITraceObjectMethods
    {
        #region Private Methods                
        #region Subscription Service methods
        #region Republish
        /// <summary>
        /// Transfers a subscription to a different session.
        /// </summary>
        public override ResponseHeader TransferSubscriptions(
            RequestHeader requestHeader,
            UInt32Collection subscriptionIds,
            bool sendInitialValues,
            out TransferResultCollection results,
            out DiagnosticInfoCollection diagnosticInfos)
        {
            // The trace calls sit behind IncludeInterfaceCall, so the Variant wrapping the id list
            // is only built when interface tracing is enabled.
            if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall)
            {
                TraceBase<TraceServerModuleInfo>.InterfaceCall("=> ServerManager.TransferSubscriptions");
                TraceBase<TraceServerModuleInfo>.InterfaceCall("SubscriptionIds={0}", new Variant(subscriptionIds));
            }

            // Both out parameters are assigned before anything can throw, so they stay definitely
            // assigned and null on every error path.
            results = null;
            diagnosticInfos = null;

            // ValidateRequest is called before the try block, so an exception from it reaches the
            // caller directly and is not turned into a response header by OnRequestError.
            RequestContext context = ValidateRequest(requestHeader, null, ServiceType.TransferSubscriptions);

            try
            {
                // validate request.
                if ((subscriptionIds == null)||(subscriptionIds.Count == 0))
                {
                    // A null or empty id list is rejected as a whole; the catch below turns this
                    // StatusException into the service result through OnRequestError.
                    throw new StatusException(StatusCodes.BadNothingToDo);
                }

                // attempt transfer.
                SubscriptionManager.TransferSubscriptions(context, subscriptionIds, sendInitialValues, out results);

                // fill out diagnostics if errors occurred.
                bool errors = false;

                // The scan stops at the first non-Good result, because it only needs to know
                // whether any transfer failed before it decides to build diagnostics.
                for (int ii = 0; ii < results.Count; ii++)
                {
                    if (results[ii].StatusCode != StatusCodes.Good)
                    {
                        errors = true;
                        break;
                    }
                }

                // Diagnostics are built only when at least one transfer failed and the client set
                // one of the ServiceAll bits in the diagnostics mask; otherwise diagnosticInfos
                // stays null.
                if (errors && (((uint)context.DiagnosticsMasks) & (uint)(DiagnosticsMasks.ServiceAll)) != 0)
                {
                    diagnosticInfos = new DiagnosticInfoCollection();

                    for (int ii = 0; ii < results.Count; ii++)
                    {
                        // A null entry is added for every result so diagnosticInfos stays aligned
                        // with results by index. For example, results [Good, Bad, Good] give
                        // diagnostics [null, info, null].
                        diagnosticInfos.Add(null);

                        if (results[ii].StatusCode != StatusCodes.Good)
                        {
                            diagnosticInfos[ii] = CreateDiagnostics(context, results[ii].StatusCode);
                        }
                    }
                }

                // The response header comes from the context; results and diagnosticInfos reach
                // the client through the out parameters.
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
                    TraceBase<TraceServerModuleInfo>.InterfaceCall("<= ServerManager.TransferSubscriptions");
                }
            }
        }

        /// <summary>
        /// Requests the server to republish a publish response.
        /// </summary>
        public override ResponseHeader Republish(
            RequestHeader requestHeader, 
            UInt32 subscriptionId,
            UInt32 retransmitSequenceNumber,
            out NotificationMessage notificationMessage)
        {
            if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall)
            {
                TraceBase<TraceServerModuleInfo>.InterfaceCall("=> ServerManager.Republish");
                TraceBase<TraceServerModuleInfo>.InterfaceCall("SubscriptionId={0}", subscriptionId);
                TraceBase<TraceServerModuleInfo>.InterfaceCall("RetransmitSequenceNumber={0}", retransmitSequenceNumber);
            }

            // Assigned first so the out parameter is null if ValidateRequest or the republish
            // throws.
            notificationMessage = null;

            // As in TransferSubscriptions, a validation failure propagates to the caller instead
            // of going through OnRequestError.
            RequestContext context = ValidateRequest(requestHeader, null, ServiceType.Republish);

            try
            {
                // SubscriptionManager finds the message with the given sequence number; any
                // exception it throws becomes the service result in the catch, and
                // notificationMessage stays null.
                notificationMessage = SubscriptionManager.Republish(
                    context,
                    subscriptionId,
                    retransmitSequenceNumber);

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
                    TraceBase<TraceServerModuleInfo>.InterfaceCall("<= ServerManager.Republish");
                }
            }
        }

        /// <summary>
        /// Enqueues a publish request from a client.
        /// </summary>
        private void BeginPublish(IEndpointIncomingRequest incoming)
        {
            if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall)
            {
                TraceBase<TraceServerModuleInfo>.InterfaceCall("=> ServerManager.BeginPublish");
            }

            // The cast runs outside the try block, so a request of another type throws to the
            // caller without a response being sent from here.
            PublishRequest request = (PublishRequest)incoming.Request;

            RequestContext context = ValidateRequest(request.RequestHeader, incoming, ServiceType.Publish);

            // The session can be null; each diagnostics update below checks for that before it
            // takes the lock.
            Session session = context.Session;

            try
            {
                // update diagnostics.
                if (session != null)
                {
                    // The counter is changed under the session's DiagnosticsLock because
                    // EndPublish changes the same counter from other calls. It is raised before
                    // Publish so the count includes this request while it waits.
                    lock (session.DiagnosticsLock)
                    {
                        session.SessionDiagnostics.SessionDiagnostics.CurrentPublishRequestsInQueue++;
                    }
                }

                // process request.
                if (SubscriptionManager.Publish(context, request.SubscriptionAcknowledgements, incoming) != null)
                {
                    // update diagnostics.
                    if (session != null)
                    {
                        lock (session.DiagnosticsLock)
                        {
                            session.SessionDiagnostics.SessionDiagnostics.CurrentPublishRequestsInQueue--;
                        }
                    }

                    // Completion is sent with doNotBlockThread set to false, since this runs on
                    // the thread that received the request.
                    OnAsyncRequestComplete(context, incoming, false);
                }
            }
            catch (Exception e)
            {
                // update diagnostics.
                if (session != null)
                {
                    // The failure path lowers the counter raised above before the error response
                    // is sent.
                    lock (session.DiagnosticsLock)
                    {
                        session.SessionDiagnostics.SessionDiagnostics.CurrentPublishRequestsInQueue--;
                    }
                }

                OnAsyncRequestError(context, incoming, false, e);
            }
            finally
            {
                if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall)
                {
                    TraceBase<TraceServerModuleInfo>.InterfaceCall("<= ServerManager.BeginPublish");
                }
            }
        }

        /// <summary>
        /// Completes a publish request from an outgoing request.
        /// </summary>
        public void EndPublish(RequestContext context, IEndpointIncomingRequest incoming, StatusCode error, object callbackData, bool doNotBlockThread)
        {
            if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall)
            {
                TraceBase<TraceServerModuleInfo>.InterfaceCall("=> Server.EndPublish");
            }

            // The session is read from the context once; it may be null, which the diagnostics
            // updates check.
            Session session = context.Session;

            try
            {
                // A request the client has cancelled is left as it is: CompletePublish is not
                // called, no response is sent and the queue counter is not changed.
                if (context.OperationStatus == StatusCodes.BadRequestCancelledByClient)
                {
                    return;
                }
                
                // A non-null result from CompletePublish means the request is finished, so the
                // counter raised in BeginPublish is lowered and the response goes out with the
                // caller's doNotBlockThread flag.
                if (SubscriptionManager.CompletePublish(context, incoming, error, callbackData) != null)
                {
                    // update diagnostics.
                    if (session != null)
                    {
                        lock (session.DiagnosticsLock)
                        {
                            session.SessionDiagnostics.SessionDiagnostics.CurrentPublishRequestsInQueue--;
                        }
                    }

                    OnAsyncRequestComplete(context, incoming, doNotBlockThread);
                }
            }
            catch (Exception e)
            {
                // update diagnostics.
                if (session != null)
                {
                    lock (session.DiagnosticsLock)
                    {
                        session.SessionDiagnostics.SessionDiagnostics.CurrentPublishRequestsInQueue--;
                    }
                }

                // On failure the counter is lowered as well, and the error response uses the same
                // doNotBlockThread flag as the success path.
                OnAsyncRequestError(context, incoming, doNotBlockThread, e);
            }
            finally
            {
                if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall)
                {
                    TraceBase<TraceServerModuleInfo>.InterfaceCall("<= ServerManager.EndPublish");
                }
            }
        }
        #endregion
        #endregion

        #region Monitored Item Service methods

        #region CreateMonitoredItems
        /// <summary>
        /// Enqueues a createmonitoreditems request from a client.
        /// </summary>
        private void BeginCreateMonitoredItems(IEndpointIncomingRequest incoming)
        {
            if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall)
            {
                TraceBase<TraceServerModuleInfo>.InterfaceCall("=> ServerManager.BeginCreateMonitoredItems");
            }

            // The try block has no catch, so the StatusExceptions thrown by the checks below and
            // any failure before the loop propagate to the caller of this method.
            try
            {
                // The request is cast before any check; a request of another type throws an
                // InvalidCastException here.
                CreateMonitoredItemsRequest request = (CreateMonitoredItemsRequest)incoming.Request;

                // validate request.
                if ((request.ItemsToCreate == null)||(request.ItemsToCreate.Count == 0))
                {
                    throw new StatusException(StatusCodes.BadNothingToDo);
                }

                // validate timestamps to return.
                if (request.TimestampsToReturn < TimestampsToReturn.Source || request.TimestampsToReturn > TimestampsToReturn.Neither)
                {
                    throw new StatusException(StatusCodes.BadTimestampsToReturnInvalid);
                }

                // The per-call limit comes from m_sessionLimits; a count equal to
                // MaxMonitoredItemsPerCall is still accepted.
                if (request.ItemsToCreate.Count > m_sessionLimits.MaxMonitoredItemsPerCall)
                {
                    throw new StatusException(StatusCodes.BadTooManyOperations);
                }

                // output some trace for debugging.
                if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall)
                {
                    TraceBase<TraceServerModuleInfo>.InterfaceCall("SubscriptionId={0}", request.SubscriptionId);
                    TraceBase<TraceServerModuleInfo>.InterfaceCall("ItemsToCreate.Count={0}", request.ItemsToCreate.Count);
                    // Distinct removes repeated node ids, so the trace lists each monitored node
                    // once even when several items watch the same node.
                    TraceBase<TraceServerModuleInfo>.InterfaceCall("NodeIds={0}", new Variant(new List<NodeId>(request.ItemsToCreate.Select(i => i.ItemToMonitor.NodeId).Distinct())));
                }

                //validate
                RequestContext context = ValidateRequest(request.RequestHeader, incoming,
                    ServiceType.CreateMonitoredItems);

                // prepare results list and error list.
                MonitoredItemCreateResultCollection results = new MonitoredItemCreateResultCollection(request.ItemsToCreate.Count);
                
                // create the operation lists.
                List<NodeAttributeOperationHandle> dataOperations = new List<NodeAttributeOperationHandle>(request.ItemsToCreate.Count);
                List<NotifierOperationHandle> eventOperations = new List<NotifierOperationHandle>();
                // These maps hold one open transaction per IO manager and per event manager,
                // shared by every item routed to that manager in this call.
                Dictionary<IIOManager,TransactionHandle> dataTransactions = new Dictionary<IIOManager,TransactionHandle>();
                Dictionary<IEventManager,TransactionHandle> eventTransactions = new Dictionary<IEventManager,TransactionHandle>();

                // obtain the subscription.
                Subscription subscription = SubscriptionManager.GetSubscription(context, request.SubscriptionId, true);

                // This object carries the context, request, subscription and results to the
                // completion callbacks. OperationCount starts at the number of items; each failure
                // recorded here and each completion callback calls OperationComplete under a lock
                // on this object.
                var callbackData = new CreateMonitoredItemsAsyncRequestData()
                {
                    Context = context,
                    Incoming = incoming,
                    Request = request,
                    Subscription = subscription,
                    Results = results,
                    OperationCount = request.ItemsToCreate.Count
                };

                // Set only when this thread sees OperationComplete return true, so
                // EndCreateMonitoredItems runs once from here after the transactions are finished,
                // rather than inside the loop.
                bool complete = false;

                for (int ii = 0; ii < request.ItemsToCreate.Count; ii++)
                {
                    // check for event subscription.
                    EventFilter filter = null;

                    // Only a filter whose body is an EventFilter makes the item an event item; a
                    // missing filter or any other filter type takes the data path.
                    if (!ExtensionObject.IsNull(request.ItemsToCreate[ii].RequestedParameters.Filter))
                    {
                        filter = request.ItemsToCreate[ii].RequestedParameters.Filter.Body as EventFilter;
                    }

                    if (filter == null)
                    {
                        NodeAttributeHandle handle = null;

                        // The node and attribute are resolved to a handle that names the IO
                        // manager responsible for them.
                        StatusCode error = RootNodeManager.GetNodeHandle(
                            context,
                            request.ItemsToCreate[ii].ItemToMonitor.NodeId,
                            request.ItemsToCreate[ii].ItemToMonitor.AttributeId,
                            out handle);

                        // A bad lookup is recorded at the slot for this item and counted as
                        // finished. The continue skips the null placeholder, so the slot holds the
                        // error.
                        if (StatusCode.IsBad(error))
                        {
                            lock (callbackData)
                            {
                                results.Add(new MonitoredItemCreateResult() { StatusCode = error });

                                if (callbackData.OperationComplete())
                                {
                                    complete = true;
                                }
                            }

                            continue;
                        }

                        // begin data transaction.
                        TransactionHandle transaction = null;

                        // The first item routed to an IO manager opens its transaction. The whole
                        // request's item count is passed, not only the items for this manager, and
                        // OnCreateDataMonitoredItemComplete is registered with the shared
                        // callbackData.
                        if (!dataTransactions.TryGetValue(handle.IOManager, out transaction))
                        {
                            error = handle.IOManager.BeginDataTransaction(
                                context,
                                (uint)request.ItemsToCreate.Count,
                                0,
                                request.TimestampsToReturn,
                                TransactionType.CreateMonitoredItems,
                                OnCreateDataMonitoredItemComplete,
                                callbackData,
                                out transaction);

                            if (StatusCode.IsBad(error))
                            {
                                lock (callbackData)
                                {
                                    // copy results.
                                    results.Add(new MonitoredItemCreateResult() { StatusCode = error });

                                    if (callbackData.OperationComplete())
                                    {
                                        complete = true;
                                    }
                                    
                                    // Continuing from inside the lock block still releases the
                                    // lock. The item keeps the error entry added above instead of
                                    // a placeholder.
                                    continue;
                                }
                            }

                            // A transaction is stored only when it opened, so a later item for the
                            // same IO manager tries BeginDataTransaction again.
                            dataTransactions.Add(handle.IOManager, transaction);
                        }

                        // Index records the item's position in the request. Callbacks and later
                        // errors write to results at this index, for example Index 2 fills
                        // results[2] even if items 0 and 1 failed earlier.
                        dataOperations.Add(
                            new NodeAttributeOperationHandle(handle)
                            {
                                Index = ii,
                                Transaction = transaction
                            });
                    }

                    // handler notifier subscription.
                    else
                    {
                        NotifierHandle handle = null;

                        // Event items resolve only the node id to a notifier handle; the attribute
                        // id is not used on this path.
                        StatusCode error = RootNodeManager.GetNotifierHandle(
                            context,
                            request.ItemsToCreate[ii].ItemToMonitor.NodeId,
                            out handle);

                        // check for error.
                        if (StatusCode.IsBad(error))
                        {
                            lock (callbackData)
                            {
                                results.Add(new MonitoredItemCreateResult() { StatusCode = error });

                                if (callbackData.OperationComplete())
                                {
                                    complete = true;
                                }
                            }

                            continue;
                        }

                        // begin event transaction.
                        TransactionHandle transaction = null;

                        // Event transactions follow the same scheme as data transactions: one per
                        // event manager, opened by the first item that needs it, with
                        // OnCreateEventMonitoredItemComplete as the callback.
                        if (!eventTransactions.TryGetValue(handle.EventManager, out transaction))
                        {
                            error = handle.EventManager.BeginEventTransaction(
                                context,
                                (uint)request.ItemsToCreate.Count,
                                TransactionType.CreateMonitoredItems,
                                OnCreateEventMonitoredItemComplete,
                                callbackData,
                                out transaction);

                            if (StatusCode.IsBad(error))
                            {
                                lock (callbackData)
                                {
                                    // copy results.
                                    results.Add(new MonitoredItemCreateResult() { StatusCode = error });

                                    if (callbackData.OperationComplete())
                                    {
                                        complete = true;
                                    }
                                    
                                    continue;
                                }
                            }

                            // As with data transactions, only a transaction that opened is stored,
                            // so a failed open is retried by the next item for the same event
                            // manager.
                            eventTransactions.Add(handle.EventManager, transaction);
                        }

                        eventOperations.Add(
                            new NotifierOperationHandle(handle)
                            {
                                Index = ii,
                                Transaction = transaction
                            });
                    }

                    // set a default result.
                    results.Add(null);
                }

                // create the data monitored item.
                if (dataOperations.Count > 0)
                {
                    // Each data item gets a new monitored item id from Utils.IncrementIdentifier
                    // on the m_nextId field, and its own request entry is looked up through Index.
                    for (int ii = 0; ii < dataOperations.Count; ii++)
                    {
                        // create monitored item.
                        StatusCode error = subscription.CreateDataMonitoredItem(
                            context,
                            request.TimestampsToReturn,
                            dataOperations[ii],
                            Utils.IncrementIdentifier(ref m_nextId),
                            request.ItemsToCreate[dataOperations[ii].Index]);

                        // A synchronous failure fills the item's slot and counts the item as
                        // finished. On success the slot is left for
                        // OnCreateDataMonitoredItemComplete to fill.
                        if (StatusCode.IsBad(error))
                        {
                            lock (callbackData)
                            {
                                // copy results.
                                results[dataOperations[ii].Index] = new MonitoredItemCreateResult() { StatusCode = error };

                                if (callbackData.OperationComplete())
                                {
                                    complete = true;
                                }
                            }
                        }
                    }
                }

                // complete the transactions.
                foreach (KeyValuePair<IIOManager,TransactionHandle> entry in dataTransactions)
                {
                    // Every opened data transaction is finished only after all data items have
                    // been added to it, and before any event item is created.
                    entry.Key.FinishDataTransaction(entry.Value);
                }

                // create the event monitored item.
                if (eventOperations.Count > 0)
                {
                    // Event items are created after all data transactions are finished, with ids
                    // drawn from the same m_nextId counter.
                    for (int ii = 0; ii < eventOperations.Count; ii++)
                    {
                        // create the monitored item.
                        StatusCode error = subscription.CreateEventMonitoredItem(
                            context,
                            eventOperations[ii],
                            Utils.IncrementIdentifier(ref m_nextId),
                            request.ItemsToCreate[eventOperations[ii].Index]);

                        // As for data items, a bad status fills the slot and counts the item,
                        // while a good one leaves the slot to OnCreateEventMonitoredItemComplete.
                        if (StatusCode.IsBad(error))
                        {
                            lock (callbackData)
                            {
                                // copy results.
                                results[eventOperations[ii].Index] = new MonitoredItemCreateResult() { StatusCode = error };

                                if (callbackData.OperationComplete())
                                {
                                    complete = true;
                                }
                            }
                        }
                    }
                }

                // complete the transactions.
                foreach (KeyValuePair<IEventManager,TransactionHandle> entry in eventTransactions)
                {
                    // Each opened event transaction is finished once all event items have been
                    // added to it.
                    entry.Key.FinishEventTransaction(entry.Value);
                }

                // If this thread did not see the final completion, the call to
                // EndCreateMonitoredItems is left to the completion callback that sees
                // OperationComplete return true.
                if (complete)
                {
                    EndCreateMonitoredItems(callbackData, false);
                }
            }
            finally
            {
                if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall)
                {
                    TraceBase<TraceServerModuleInfo>.InterfaceCall("<= ServerManager.BeginCreateMonitoredItems");
                }
            }
        }
        /// <summary>
        /// Handles a completion notification for an data monitored item creation.
        /// </summary>
        private void OnCreateDataMonitoredItemComplete(
            NodeAttributeOperationHandle nodeHandle,
            object callbackData,
            MonitoredItemHandle itemHandle,
            DataMonitoringResult result,
            bool doNotBlockThread)
        {
            if (TraceBase<TraceServerModuleInfo>.IncludeProgramFlow)
            {
                TraceBase<TraceServerModuleInfo>.ProgramFlow("=> ServerManager.OnCreateDataMonitoredItemComplete");
            }

            try
            {
                // The callback data is the object passed to BeginDataTransaction. If the as cast
                // gave null, the NullReferenceException that follows would be caught below and
                // only traced.
                CreateMonitoredItemsAsyncRequestData data = callbackData as CreateMonitoredItemsAsyncRequestData;

                bool complete = false;

                // complete the creation.
                MonitoredItemCreateResult createResult = data.Subscription.CreateDataMonitoredItemComplete(
                    data.Context,
                    itemHandle,
                    result);

                lock (data)
                {
                    // The store uses the Index set in BeginCreateMonitoredItems, so the result
                    // lands in the request's slot for this item.
                    data.Results[nodeHandle.Index] = createResult;

                    if (data.OperationComplete())
                    {
                        complete = true;
                    }
                }

                if (complete)
                {
                    // EndCreateMonitoredItems is called after the lock is released and is passed
                    // the caller's doNotBlockThread flag.
                    EndCreateMonitoredItems(data, doNotBlockThread);
                }
            }
            catch (Exception e)
            {
                // Exceptions are traced and not rethrown, and no response is sent from here. If
                // this was the last item, the request only completes if another path calls
                // EndCreateMonitoredItems.
                TraceBase<TraceServerModuleInfo>.Error(e, "Unexpected error processing OnCreateDataMonitoredItemComplete.");
            }
            finally
            {
                if (TraceBase<TraceServerModuleInfo>.IncludeProgramFlow)
                {
                    TraceBase<TraceServerModuleInfo>.ProgramFlow("<= ServerManager.OnCreateDataMonitoredItemComplete");
                }
            }
        }

        /// <summary>
        /// Handles a completion notification for an event monitored item creation.
        /// </summary>
        private void OnCreateEventMonitoredItemComplete(
            NotifierOperationHandle nodeHandle, 
            object callbackData,
            MonitoredItemHandle itemHandle,
            EventMonitoringResult result,
            bool doNotBlockThread)
        {
            if (TraceBase<TraceServerModuleInfo>.IncludeProgramFlow)
            {
                TraceBase<TraceServerModuleInfo>.ProgramFlow("=> ServerManager.OnCreateEventMonitoredItemComplete");
            }

            try
            {
                // Same shared object as in the data callback, so data and event completions count
                // down one OperationCount between them.
                CreateMonitoredItemsAsyncRequestData data = callbackData as CreateMonitoredItemsAsyncRequestData;

                bool complete = false;

                // complete the creation.
                MonitoredItemCreateResult createResult = data.Subscription.CreateEventMonitoredItemComplete(
                    data.Context,
                    itemHandle,
                    result);

                lock (data)
                {
                    // The lock on data serializes this store and count with the data callback and
                    // with the Begin method, which may still be running.
                    data.Results[nodeHandle.Index] = createResult;

                    if (data.OperationComplete())
                    {
                        complete = true;
                    }
                }

                if (complete)
                {
                    // EndCreateMonitoredItems runs outside the lock with the caller's
                    // doNotBlockThread flag.
                    EndCreateMonitoredItems(data, doNotBlockThread);
                }
            }
            catch (Exception e)
            {
                // As in the data callback, a failure here is only traced and no response is sent.
                TraceBase<TraceServerModuleInfo>.Error(e, "Unexpected error processing OnCreateEventMonitoredItemComplete.");
            }
            finally
            {
                if (TraceBase<TraceServerModuleInfo>.IncludeProgramFlow)
                {
                    TraceBase<TraceServerModuleInfo>.ProgramFlow("<= ServerManager.OnCreateEventMonitoredItemComplete");
                }
            }
        }

        /// <summary>
        /// Completes a createmonitoreditems request from an outgoing request.
        /// </summary>
        private void EndCreateMonitoredItems(CreateMonitoredItemsAsyncRequestData data, bool doNotBlockThread)
        {
            if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall)
            {
                TraceBase<TraceServerModuleInfo>.InterfaceCall("=> ServerManager.EndCreateMonitoredItems");
            }

            try
            {
                // output some trace for debugging.
                if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall)
                {
                    TraceBase<TraceServerModuleInfo>.InterfaceCall("CreateMonitoredItemsResults={0}", new Variant(new List<StatusCode>(data.Results.Select(i => i.StatusCode))));
                    TraceBase<TraceServerModuleInfo>.InterfaceCall("MonitoredItemIds={0}", new Variant(new List<UInt32>(data.Results.Select(i => i.MonitoredItemId))));
                }

                // For a request the client has cancelled, the method returns after tracing and
                // sends no response.
                if (data.Context.OperationStatus == StatusCodes.BadRequestCancelledByClient)
                {
                    return;
                }

                // check if an error occurred.
                bool error = false;

                for (int ii = 0; ii < data.Results.Count; ii++)
                {
                    // A slot no path filled is reported as BadTimeout. For example, with three
                    // items where only slots 0 and 1 were filled, results[2] becomes BadTimeout
                    // and error is set.
                    if (data.Results[ii] == null)
                    {
                        data.Results[ii] = new MonitoredItemCreateResult()
                        {
                            StatusCode = StatusCodes.BadTimeout
                        };
                    }

                    // Unlike the scan in TransferSubscriptions, this loop does not stop at the
                    // first error, because it must also replace every null slot.
                    if (data.Results[ii].StatusCode != StatusCodes.Good)
                    {
                        error = true;
                    }
                }

                // check if diagnostic info was requested.
                if (error && (((uint)data.Context.DiagnosticsMasks) & (uint)(DiagnosticsMasks.ServiceAll)) != 0)
                {
                    data.DiagnosticInfos = new DiagnosticInfoCollection();

                    for (int ii = 0; ii < data.Results.Count; ii++)
                    {
                        // A null is added for each result so DiagnosticInfos stays aligned with
                        // Results by index, and Good items keep a null entry.
                        data.DiagnosticInfos.Add(null);

                        if (data.Results[ii].StatusCode != StatusCodes.Good)
                        {
                            data.DiagnosticInfos[ii] = CreateDiagnostics(data.Context, data.Results[ii].StatusCode);
                        }
                    }
                }

                // update the response.
                CreateMonitoredItemsResponse response = new CreateMonitoredItemsResponse()
                {
                    Results = data.Results,
                    DiagnosticInfos = data.DiagnosticInfos
                };

                // The response is attached to the incoming request before OnAsyncRequestComplete
                // is called, which then completes that request.
                data.Incoming.Response = response;

                // done.
                OnAsyncRequestComplete(data.Context, data.Incoming, doNotBlockThread);
            }
            catch (Exception e)
            {
                // Any failure while building or sending the response is passed to
                // OnAsyncRequestError with the same doNotBlockThread flag.
                OnAsyncRequestError(data.Context, data.Incoming, doNotBlockThread, e);
            }
            finally
            {
                if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall)
                {
                    TraceBase<TraceServerModuleInfo>.InterfaceCall("<= ServerManager.EndCreateMonitoredItems");
                }
            }
        }
        #endregion
        
        #endregion
        #endregion
    }
    #endregion
}
