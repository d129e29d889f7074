/*
 * Implements the server side of the ModifyMonitoredItems and SetMonitoringMode services as
 * asynchronous operations, plus a hook that raises EventMonitoringStarted. Each Begin method
 * validates the request, resolves the subscription and groups the items by their I/O manager or
 * event manager so that each manager gets one transaction. It then applies the change to each item
 * and finishes every transaction. A per-request data object holds the context, a results list
 * indexed like the request items and an operation count. The Begin loop and the completion
 * callbacks record each item's outcome under a lock on that object and call OperationComplete, and
 * whichever caller sees it report true sends the response.
 */
using NormeTra.UaBase;
using System;
using System.Linq;
using System.Collections.Generic;

using NormeTra.UaServer.Model;

namespace NormeTra.UaServer
{
    /// <summary>
    /// An UaServer class which handles multiple IServerMethods implementations 
    /// </summary>
    public partial class ServerManager : SessionServerBase, IServerMethods, IServerConfigurationMethods, ITraceObjectMethods
    {
        #region Public methods

        /// <summary>
        /// Starts the event monitoring.
        /// Called by the ServerManager to start a new event monitoring.
        /// </summary>
        /// <param name="settings">The settings.</param>
        /// <param name="result">The monitoring result of the EventManager.</param>
        public virtual void StartEventMonitoring(MonitoredItemCreateRequest settings, EventMonitoringResult result)
        { 
            // The event is raised only when at least one handler is attached. The request settings
            // and the event manager's result are passed through unchanged in
            // NewMonitoredItemEventArgs.
            if(EventMonitoringStarted != null)
            {
                EventMonitoringStarted(this, new NewMonitoredItemEventArgs { Request = settings, Result = result });
            }
        }
        #endregion

        #region IServerMethods Members
        #region ModifyMonitoredItems Methods

        /// <summary>
        /// Asynchronously calls the ModifyMonitoredItems service.
        /// </summary>
        /// <param name="incoming">The incoming request.</param>
        private void BeginModifyMonitoredItems(IEndpointIncomingRequest incoming)
        {
            #region Validate the inputs

            // Entry and exit trace lines are written only when interface-call tracing is enabled.
            // The exit trace sits in the finally block, so it is written even when validation
            // throws.
            if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall)
            {
                TraceBase<TraceServerModuleInfo>.InterfaceCall("=> ServerManager.BeginModifyMonitoredItems");
            }

            try
            {
                // A request of another type makes this cast throw InvalidCastException. The try
                // has only a finally, so this and every StatusException thrown below propagate to
                // the caller of this method.
                ModifyMonitoredItemsRequest request = (ModifyMonitoredItemsRequest)incoming.Request;

                // verify the request.
                if (request.ItemsToModify == null || request.ItemsToModify.Count == 0)
                {
                    // An empty or missing item list fails the whole call with BadNothingToDo
                    // before any subscription lookup is done.
                    throw new StatusException(StatusCodes.BadNothingToDo);
                }

                // Any value outside the enum's range from Source to Neither, such as an undefined
                // integer taken from the wire, fails the whole call rather than a single item.
                if (request.TimestampsToReturn < TimestampsToReturn.Source || request.TimestampsToReturn > TimestampsToReturn.Neither)
                {
                    throw new StatusException(StatusCodes.BadTimestampsToReturnInvalid);
                }

                // The per-call limit comes from the session limits. A count equal to
                // MaxMonitoredItemsPerCall is accepted, and one more fails the whole call with
                // BadTooManyOperations.
                if (request.ItemsToModify.Count > m_sessionLimits.MaxMonitoredItemsPerCall)
                {
                    throw new StatusException(StatusCodes.BadTooManyOperations);
                }

                // trace arguments (sensitive data of this call).
                if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall)
                {
                    TraceBase<TraceServerModuleInfo>.InterfaceCall("SubscriptionId={0}", request.SubscriptionId);
                    TraceBase<TraceServerModuleInfo>.InterfaceCall("ItemsToModify.Count={0}", request.ItemsToModify.Count);
                    // Distinct removes repeated ids only from the trace output. The request itself
                    // may hold the same id more than once, and each occurrence is processed as its
                    // own operation with its own result slot.
                    TraceBase<TraceServerModuleInfo>.InterfaceCall("MonitoredItemIds={0}", new Variant(new List<uint>((from i in request.ItemsToModify select i.MonitoredItemId).Distinct())));
                }
                #endregion

                #region Validate the request
                // ValidateRequest produces the RequestContext used for every later call, including
                // the subscription lookup, the manager transactions and the subscription's modify
                // calls.
                RequestContext context = ValidateRequest(request.RequestHeader, incoming, ServiceType.ModifyMonitoredItems);
                // Results are appended in request order, exactly one entry per item in every
                // branch of the first loop. This keeps results[ii] matched to ItemsToModify[ii],
                // so operation handles can store ii as their Index.
                MonitoredItemModifyResultCollection results = new MonitoredItemModifyResultCollection(request.ItemsToModify.Count);
                List<MonitoredItemOperationHandle> monitoredDataItems = new List<MonitoredItemOperationHandle>(request.ItemsToModify.Count);
                List<MonitoredItemOperationHandle> monitoredEventItems = new List<MonitoredItemOperationHandle>();
                // These dictionaries give one transaction per distinct manager. Items served by
                // the same IIOManager or IEventManager all share the transaction stored here.
                Dictionary<IIOManager, TransactionHandle> dataTransactions = new Dictionary<IIOManager, TransactionHandle>();
                Dictionary<IEventManager, TransactionHandle> eventTransactions = new Dictionary<IEventManager, TransactionHandle>();

                // Any exception from the subscription lookup propagates unchanged here, unlike
                // SetMonitoringMode, which remaps an access-denied status.
                Subscription subscription = SubscriptionManager.GetSubscription(context, request.SubscriptionId, true);

                // The data object is handed to the managers as callback data and also serves as
                // the lock. OperationCount starts at the full item count, including items that
                // fail synchronously, because failures here call OperationComplete themselves and
                // accepted items call it from the completion callbacks.
                ModifyMonitoredItemsAsyncRequestData data = new ModifyMonitoredItemsAsyncRequestData()
                {
                    Context = context,
                    Incoming = incoming,
                    Request = request,
                    Subscription = subscription,
                    Results = results,
                    OperationCount = request.ItemsToModify.Count
                };
                #endregion

                // complete is OR-accumulated, so once any OperationComplete call reports true it
                // stays true, and the response is sent at the end of this method.
                bool complete = false;

                // Example with three items. An unknown id in slot 0 gives
                // results[0]=BadMonitoredItemIdInvalid and one OperationComplete call. Slot 1 with
                // a data change filter joins its I/O manager's transaction and gets a null
                // placeholder, and slot 2 with an EventFilter joins its event manager's
                // transaction and gets a null placeholder.
                for (int ii = 0; ii < request.ItemsToModify.Count; ii++)
                {
                    EventFilter eventFilter = null;

                    // Data and event items are told apart only by the filter. An EventFilter body
                    // sends the item down the event path. No filter, or any other filter type,
                    // leaves eventFilter null through the as cast, so the item is treated as a
                    // data item.
                    if (!ExtensionObject.IsNull(request.ItemsToModify[ii].RequestedParameters.Filter))
                    {
                        eventFilter = request.ItemsToModify[ii].RequestedParameters.Filter.Body as EventFilter;
                    }

                    // get the target of the monitored item.
                    MonitoredItemHandle item = subscription.GetMonitoredItem(request.ItemsToModify[ii].MonitoredItemId);

                    // check if item exists.
                    if (item == null)
                    {
                        // The lock is taken on this synchronous path too, because the same data
                        // object is updated by the completion callbacks and every write to results
                        // and the operation count goes through this lock.
                        lock (data)
                        {
                            results.Add(new MonitoredItemModifyResult()
                            {
                                StatusCode = StatusCodes.BadMonitoredItemIdInvalid
                            });

                            complete |= data.OperationComplete();
                        }

                        // continue skips the null placeholder below, since this item's entry has
                        // already been added.
                        continue;
                    }

                    // add an entry to the results.  NULL => operation pending.
                    if (eventFilter == null)
                    {
                        TransactionHandle transaction = null;

                        // begin the transaction with the I/O manager.
                        if (!dataTransactions.TryGetValue(item.IOManager, out transaction))
                        {
                            // The transaction is begun for the first item seen on this I/O
                            // manager. Its size argument is the whole request's item count, not
                            // the number of items on this manager, and
                            // OnModifyDataMonitoredItemComplete with data is registered to receive
                            // the per-item results.
                            StatusCode error = item.IOManager.BeginDataTransaction(context, (uint)request.ItemsToModify.Count, 0, request.TimestampsToReturn, TransactionType.ModifyMonitoredItems, OnModifyDataMonitoredItemComplete, data, out transaction);

                            // A refused transaction fails only this item. Nothing is stored in
                            // dataTransactions, so the next item on the same manager calls
                            // BeginDataTransaction again.
                            if (StatusCode.IsBad(error))
                            {
                                lock (data)
                                {
                                    results.Add(new MonitoredItemModifyResult()
                                    {
                                        StatusCode = error
                                    });

                                    complete |= data.OperationComplete();
                                }

                                continue;
                            }

                            dataTransactions.Add(item.IOManager, transaction);
                        }

                        // add the operation to the list of items to process.
                        monitoredDataItems.Add(new MonitoredItemOperationHandle(item) { Index = ii, Transaction = transaction });
                    }
                    else
                    {
                        TransactionHandle transaction = null;

                        // begin the transaction with the event manager.
                        if (!eventTransactions.TryGetValue(item.EventManager, out transaction))
                        {

                            // Event transactions are begun the same way, once per event manager,
                            // with OnModifyEventMonitoredItemComplete as the callback. Unlike data
                            // transactions, no timestamps setting is passed.
                            StatusCode error = item.EventManager.BeginEventTransaction(context, (uint)request.ItemsToModify.Count, TransactionType.ModifyMonitoredItems, OnModifyEventMonitoredItemComplete, data, out transaction);

                            if (StatusCode.IsBad(error))
                            {
                                lock (data)
                                {
                                    results.Add(new MonitoredItemModifyResult()
                                    {
                                        StatusCode = error
                                    });

                                    complete |= data.OperationComplete();
                                }

                                continue;
                            }

                            eventTransactions.Add(item.EventManager, transaction);
                        }

                        // Index records the request position, so the callback can write its result
                        // into the matching slot.
                        monitoredEventItems.Add(new MonitoredItemOperationHandle(item) { Index = ii, Transaction = transaction });
                    }

                    // A null entry marks an operation accepted by a manager and still pending. A
                    // synchronous failure or the callback later overwrites it, and
                    // EndModifyMonitoredItems turns any null left over into BadTimeout.
                    results.Add((MonitoredItemModifyResult)null);
                }

                // modify the data monitored items.
                if (monitoredDataItems.Count > 0)
                {
                    // Data items are modified only after the first loop ends, so every transaction
                    // is already open and every placeholder exists before any result is written by
                    // index.
                    for (int ii = 0; ii < monitoredDataItems.Count; ii++)
                    {
                        MonitoredItemOperationHandle item = monitoredDataItems[ii];

                        // A bad status means the subscription rejected the change synchronously,
                        // so the placeholder is replaced and the item is counted complete. A good
                        // status leaves the null for OnModifyDataMonitoredItemComplete to fill.
                        StatusCode error = subscription.ModifyDataMonitoredItem(context, request.TimestampsToReturn, item, request.ItemsToModify[item.Index]);

                        if (StatusCode.IsBad(error))
                        {
                            lock (data)
                            {
                                results[item.Index] = new MonitoredItemModifyResult()
                                {
                                    StatusCode = error
                                };

                                complete |= data.OperationComplete();
                            }
                        }
                    }
                }

                // indicate that all operations have complete.
                foreach (KeyValuePair<IIOManager, TransactionHandle> transaction in dataTransactions)
                {
                    // Each I/O manager's transaction is finished only after all data items have
                    // been submitted, and before any event item is processed.
                    transaction.Key.FinishDataTransaction(transaction.Value);
                }

                // modify the event monitored items.
                if (monitoredEventItems.Count > 0)
                {
                    for (int ii = 0; ii < monitoredEventItems.Count; ii++)
                    {
                        MonitoredItemOperationHandle item = monitoredEventItems[ii];

                        // Event items take no timestamps argument. Otherwise a failure is handled
                        // exactly as for data items: the slot is overwritten and the item is
                        // counted complete.
                        StatusCode error = subscription.ModifyEventMonitoredItem(context, item, request.ItemsToModify[item.Index]);

                        if (StatusCode.IsBad(error))
                        {
                            lock (data)
                            {
                                results[item.Index] = new MonitoredItemModifyResult()
                                {
                                    StatusCode = error
                                };

                                complete |= data.OperationComplete();
                            }
                        }
                    }
                }

                // indicate that all operations have complete.
                foreach (KeyValuePair<IEventManager, TransactionHandle> transaction in eventTransactions)
                {
                    // Event transactions are finished last, after every event item has been
                    // submitted.
                    transaction.Key.FinishEventTransaction(transaction.Value);
                }

                // end the request immediately if it completed synchronously.
                if (complete)
                {
                    // If the synchronous failures alone completed the count, the response is sent
                    // from here with doNotBlockThread false. Otherwise the callback whose
                    // OperationComplete returns true sends it.
                    EndModifyMonitoredItems(data, false);
                }
            }
            finally
            {
                if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall)
                {
                    // The exit trace is written whether the method returns normally or throws.
                    TraceBase<TraceServerModuleInfo>.InterfaceCall("<= ServerManager.BeginModifyMonitoredItems");
                }
            }
        }
        
        /// <summary>
        /// Called when a a data monitored item is modified.
        /// </summary>
        /// <param name="operationHandle">The operation handle.</param>
        /// <param name="callbackData">The callback data.</param>
        /// <param name="result">The result.</param>
        /// <param name="doNotBlockThread">if set to <c>true</c> do not block the thread.</param>
        private void OnModifyDataMonitoredItemComplete(MonitoredItemOperationHandle operationHandle, object callbackData, DataMonitoringResult result, bool doNotBlockThread)
        {
            if (TraceBase<TraceServerModuleInfo>.IncludeProgramFlow)
            {
                TraceBase<TraceServerModuleInfo>.ProgramFlow("=> ServerManager.OnModifyDataMonitoredItemComplete");
            }

            try
            {
                // The data object is the one passed to BeginDataTransaction. The subscription
                // converts the manager's DataMonitoringResult into the client-facing result
                // outside the lock, using the request's TimestampsToReturn.
                ModifyMonitoredItemsAsyncRequestData data = callbackData as ModifyMonitoredItemsAsyncRequestData;
                bool complete = false;

                // let the subscription convert the result.
                MonitoredItemModifyResult modifyResult = data.Subscription.ModifyDataMonitoredItemComplete(
                    data.Context,
                    operationHandle,
                    data.Request.TimestampsToReturn,
                    result);

                // Writing by Index fills this item's null placeholder. The lock keeps the write
                // and the count update consistent with other callbacks and with the Begin loop.
                lock (data)
                {
                    data.Results[operationHandle.Index] = modifyResult;
                    complete |= data.OperationComplete();
                }

                if (complete)
                {
                    // Only the callback that completes the count ends the request, and it forwards
                    // the manager's doNotBlockThread flag.
                    EndModifyMonitoredItems(data, doNotBlockThread);
                }
            }
            catch (Exception e)
            {
                // Exceptions are traced and not rethrown, so they never propagate back into the
                // manager that invoked this callback.
                TraceBase<TraceServerModuleInfo>.Error(e, "Unexpected error processing OnModifyDataMonitoredItemComplete.");
            }
            finally
            {
                if (TraceBase<TraceServerModuleInfo>.IncludeProgramFlow)
                {
                    TraceBase<TraceServerModuleInfo>.ProgramFlow("<= ServerManager.OnModifyDataMonitoredItemComplete");
                }
            }
        }

        /// <summary>
        /// Called when an event monitored item is modified.
        /// </summary>
        /// <param name="operationHandle">The operation handle.</param>
        /// <param name="callbackData">The callback data.</param>
        /// <param name="result">The result.</param>
        /// <param name="doNotBlockThread">if set to <c>true</c> do not block the thread.</param>
        private void OnModifyEventMonitoredItemComplete(MonitoredItemOperationHandle operationHandle, object callbackData, EventMonitoringResult result, bool doNotBlockThread)
        {
            if (TraceBase<TraceServerModuleInfo>.IncludeProgramFlow)
            {
                TraceBase<TraceServerModuleInfo>.ProgramFlow("=> ServerManager.OnModifyEventMonitoredItemComplete");
            }

            try
            {
                ModifyMonitoredItemsAsyncRequestData data = callbackData as ModifyMonitoredItemsAsyncRequestData;
                bool complete = false;

                // let the subscription convert the result.
                MonitoredItemModifyResult modifyResult = data.Subscription.ModifyEventMonitoredItemComplete(
                    data.Context,
                    operationHandle,
                    result);

                lock (data)
                {
                    data.Results[operationHandle.Index] = modifyResult;
                    complete |= data.OperationComplete();
                }

                if (complete)
                {
                    // As in the data callback, only the caller that completes the count sends the
                    // response.
                    EndModifyMonitoredItems(data, doNotBlockThread);
                }
            }
            catch (Exception e)
            {
                // Exceptions are traced and not rethrown, so they stay inside this callback.
                TraceBase<TraceServerModuleInfo>.Error(e, "Unexpected error processing OnModifyEventMonitoredItemComplete.");
            }
            finally
            {
                if (TraceBase<TraceServerModuleInfo>.IncludeProgramFlow)
                {
                    TraceBase<TraceServerModuleInfo>.ProgramFlow("<= ServerManager.OnModifyEventMonitoredItemComplete");
                }
            }
        }

        /// <summary>
        /// Sends the response for a ModifyMonitoredItems request.
        /// </summary>
        /// <param name="data">The request data.</param>
        /// <param name="doNotBlockThread">if set to <c>true</c> do not block the thread.</param>
        private void EndModifyMonitoredItems(ModifyMonitoredItemsAsyncRequestData data, bool doNotBlockThread)
        {
            if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall)
            {
                TraceBase<TraceServerModuleInfo>.InterfaceCall("=> ServerManager.EndModifyMonitoredItems");
            }

            try
            {
                #region Trace returned values(sensitive data of ModifyMonitoredItems response)

                if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall)
                {
                    TraceBase<TraceServerModuleInfo>.InterfaceCall("ModifyMonitoredItemsResults={0}", new Variant(new List<StatusCode>(from i in data.Results select i.StatusCode)));
                }

                #endregion

                // check if the request has been cancelled by the client.
                if (data.Context.OperationStatus == StatusCodes.BadRequestCancelledByClient)
                {
                    // A cancelled request returns without setting a response or calling
                    // OnAsyncRequestComplete, so nothing is sent from here.
                    return;
                }

                #region Create diagnostics info if with BadStatusCode

                // diagnosticsExists becomes true if any result, after timeout filling, is anything
                // other than Good, which covers uncertain codes as well as bad ones.
                bool diagnosticsExists = false;

                // sets missing results to timed out.
                for (int ii = 0; ii < data.Results.Count; ii++)
                {
                    // check for error.
                    if (data.Results[ii] == null)
                    {
                        // Any entry still null when the response is built has received no result
                        // from a manager, so it is reported as BadTimeout.
                        data.Results[ii] = new MonitoredItemModifyResult()
                        {
                            StatusCode = StatusCodes.BadTimeout
                        };
                    }

                    if (data.Results[ii].StatusCode != StatusCodes.Good)
                    {
                        diagnosticsExists = true;
                    }
                }

                // add diagnostics Info
                if (diagnosticsExists && (data.Context.DiagnosticsMasks & DiagnosticsMasks.OperationAll) != DiagnosticsMasks.None)
                {
                    // Diagnostics are built only when some result is not Good and the client's
                    // mask asks for at least one operation-level diagnostic bit. Otherwise no
                    // DiagnosticInfoCollection is created here.
                    data.DiagnosticInfos = new DiagnosticInfoCollection();

                    for (int ii = 0; ii < data.Results.Count; ii++)
                    {
                        // A null is added for every result so that DiagnosticInfos has the same
                        // length and order as Results, and only non-Good positions are replaced.
                        // For example, results Good, BadTimeout, Good give diagnostics null, info,
                        // null.
                        data.DiagnosticInfos.Add(null);

                        if (data.Results[ii].StatusCode != StatusCodes.Good)
                        {
                            data.DiagnosticInfos[ii] = CreateDiagnostics(data.Context, data.Results[ii].StatusCode);
                        }
                    }
                }
                #endregion

                // complete the request.
                ModifyMonitoredItemsResponse response = new ModifyMonitoredItemsResponse()
                {
                    Results = data.Results,
                    DiagnosticInfos = data.DiagnosticInfos
                };

                // The response is attached to the incoming request before OnAsyncRequestComplete
                // hands it back. doNotBlockThread is forwarded unchanged from the caller.
                data.Incoming.Response = response;

                OnAsyncRequestComplete(data.Context, data.Incoming, doNotBlockThread);
            }
            catch (Exception e)
            {
                // Any failure while building or sending the response is reported through
                // OnAsyncRequestError for the same request instead of being rethrown.
                OnAsyncRequestError(data.Context, data.Incoming, doNotBlockThread, e);
            }
            finally
            {
                if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall)
                {
                    TraceBase<TraceServerModuleInfo>.InterfaceCall("<= ServerManager.EndModifyMonitoredItems");
                }
            }
        }
        #endregion

        #region SetMonitoringMode Methods

        /// <summary>
        /// Asynchronously calls the SetMonitoringMode service.
        /// </summary>
        /// <param name="incoming">The incoming request.</param>
        private void BeginSetMonitoringMode(IEndpointIncomingRequest incoming)
        {
            #region Validate the inputs

            // The entry and exit traces follow the same pattern as BeginModifyMonitoredItems, and
            // the exit trace sits in the finally block.
            if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall)
            {
                TraceBase<TraceServerModuleInfo>.InterfaceCall("=> ServerManager.BeginSetMonitoringMode");
            }

            try
            {
                SetMonitoringModeRequest request = (SetMonitoringModeRequest)incoming.Request;

                // verify the request.
                if (request.MonitoredItemIds == null || request.MonitoredItemIds.Count == 0)
                {
                    // As for ModifyMonitoredItems, an empty id list fails the whole call with
                    // BadNothingToDo, and too many ids fail it with BadTooManyOperations.
                    throw new StatusException(StatusCodes.BadNothingToDo);
                }

                if (request.MonitoredItemIds.Count > m_sessionLimits.MaxMonitoredItemsPerCall)
                {
                    throw new StatusException(StatusCodes.BadTooManyOperations);
                }

                // trace arguments (sensitive data of this call).
                if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall)
                {
                    TraceBase<TraceServerModuleInfo>.InterfaceCall("SubscriptionId={0}", request.SubscriptionId);
                    TraceBase<TraceServerModuleInfo>.InterfaceCall("SubscriptionId={0}", request.MonitoringMode);
                    TraceBase<TraceServerModuleInfo>.InterfaceCall("MonitoredItemIds={0}", new Variant(request.MonitoredItemIds));
                }
                #endregion

                #region Validate the request

                RequestContext context = ValidateRequest(request.RequestHeader, incoming, ServiceType.SetMonitoringMode);

                // Unlike ModifyMonitoredItems, results hold plain status codes, and accepted items
                // get BadTimeout as their placeholder instead of null. An item that never reports
                // back therefore already carries that code.
                StatusCodeCollection results = new StatusCodeCollection(request.MonitoredItemIds.Count);
                // eventItems collects items of both kinds, data and event. Each handle records its
                // transaction and its request index.
                List<MonitoredItemOperationHandle> eventItems = new List<MonitoredItemOperationHandle>(request.MonitoredItemIds.Count);
                Dictionary<IIOManager, TransactionHandle> dataTransactions = new Dictionary<IIOManager, TransactionHandle>();
                Dictionary<IEventManager, TransactionHandle> eventTransactions = new Dictionary<IEventManager, TransactionHandle>();

                Subscription subscription;
                try
                {
                    subscription = SubscriptionManager.GetSubscription(context, request.SubscriptionId, true);
                }
                catch (StatusException e)
                {
                    // An access-denied status is reported as an invalid subscription id. The
                    // symbolic id, namespace, localized text, additional info and inner status are
                    // carried over from the original exception, and any other status is rethrown
                    // unchanged.
                    StatusCode invalidSubscriptionIdError = e.StatusCode;

                    if (invalidSubscriptionIdError.Code == StatusCodes.BadUserAccessDenied)
                    {
                        throw new StatusException(new StatusCode(StatusCodes.BadSubscriptionIdInvalid, new Diagnostics(e.SymbolicId, e.NamespaceUri, e.LocalizedText, e.AdditionalInfo, e.InnerStatus)));
                    }

                    throw;
                }

                // The data object plays the same role as in ModifyMonitoredItems: it is the
                // callback data and the lock, and its OperationCount is the full id count.
                SetMonitoringModeAsyncRequestData data = new SetMonitoringModeAsyncRequestData()
                {
                    Context = context,
                    Incoming = incoming,
                    Request = request,
                    Subscription = subscription,
                    Results = results,
                    OperationCount = request.MonitoredItemIds.Count
                };
                #endregion

                bool complete = false;

                for (int ii = 0; ii < request.MonitoredItemIds.Count; ii++)
                {
                    // Duplicate ids are looked up separately, and each occurrence gets its own
                    // result slot and operation.
                    MonitoredItemHandle item = subscription.GetMonitoredItem(request.MonitoredItemIds[ii]);

                    // check if item exists.
                    if (item == null)
                    {
                        lock (data)
                        {
                            results.Add(StatusCodes.BadMonitoredItemIdInvalid);
                            complete |= data.OperationComplete();
                        }

                        continue;
                    }

                    // Unlike ModifyMonitoredItems, the path is chosen by the item's own ItemType.
                    // Data goes to its I/O manager, and every other type goes to its event
                    // manager.
                    if (item.ItemType == MonitoredItemType.Data)
                    {
                        TransactionHandle transaction = null;

                        // begin the transaction with the I/O manager.
                        if (!dataTransactions.TryGetValue(item.IOManager, out transaction))
                        {
                            // The data transaction is opened with TimestampsToReturn.Neither and
                            // the SetMonitoringMode transaction type. Both kinds of transaction
                            // report to the same OnSetMonitoringModeComplete callback.
                            StatusCode error = item.IOManager.BeginDataTransaction(context, (uint)request.MonitoredItemIds.Count, 0, TimestampsToReturn.Neither, TransactionType.SetMonitoringMode, OnSetMonitoringModeComplete, data, out transaction);

                            if (StatusCode.IsBad(error))
                            {
                                lock (data)
                                {
                                    // As in ModifyMonitoredItems, a refused transaction fails only
                                    // this item, and the transaction is attempted again for the
                                    // next item on that manager.
                                    results.Add(error);
                                    complete |= data.OperationComplete();
                                }

                                continue;
                            }

                            dataTransactions.Add(item.IOManager, transaction);
                        }

                        eventItems.Add(new MonitoredItemOperationHandle(item) { Index = ii, Transaction = transaction });
                    }
                    else
                    {
                        TransactionHandle transaction = null;

                        // begin the transaction with the event manager.
                        if (!eventTransactions.TryGetValue(item.EventManager, out transaction))
                        {
                            StatusCode error = item.EventManager.BeginEventTransaction(context, (uint)request.MonitoredItemIds.Count, TransactionType.SetMonitoringMode, OnSetMonitoringModeComplete, data, out transaction);

                            if (StatusCode.IsBad(error))
                            {
                                lock (data)
                                {
                                    results.Add(error);
                                    complete |= data.OperationComplete();
                                }

                                continue;
                            }

                            eventTransactions.Add(item.EventManager, transaction);
                        }

                        eventItems.Add(new MonitoredItemOperationHandle(item) { Index = ii, Transaction = transaction });
                    }

                    // Every branch appends exactly one entry per id, which keeps results[ii]
                    // matched to MonitoredItemIds[ii] for the index-based writes that follow.
                    results.Add(StatusCodes.BadTimeout);
                }

                // modify the items.
                if (eventItems.Count > 0)
                {
                    // All items, data and event alike, are switched in one pass after every
                    // transaction is open. A bad status fails the item at once, while a good one
                    // leaves its BadTimeout placeholder for the callback.
                    for (int ii = 0; ii < eventItems.Count; ii++)
                    {
                        MonitoredItemOperationHandle item = eventItems[ii];

                        StatusCode error = subscription.SetMonitoringMode(context, item, request.MonitoringMode);

                        if (StatusCode.IsBad(error))
                        {
                            lock (data)
                            {
                                results[item.Index] = error;
                                complete |= data.OperationComplete();
                            }
                        }
                    }
                }

                // indicate that all operations have complete.
                foreach (KeyValuePair<IIOManager, TransactionHandle> transaction in dataTransactions)
                {
                    // Data transactions are finished before event transactions, and both only
                    // after every item has been submitted.
                    transaction.Key.FinishDataTransaction(transaction.Value);
                }


                // indicate that all operations have complete.
                foreach (KeyValuePair<IEventManager, TransactionHandle> transaction in eventTransactions)
                {
                    transaction.Key.FinishEventTransaction(transaction.Value);
                }

                // end the request immediately if it completed synchronously.
                if (complete)
                {
                    // The synchronous failures completed the count, so the request is ended here
                    // with doNotBlockThread false.
                    EndSetMonitoringMode(data, false);
                }
            }
            finally
            {
                if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall)
                {
                    TraceBase<TraceServerModuleInfo>.InterfaceCall("<= ServerManager.BeginSetMonitoringMode");
                }
            }
        }

        /// <summary>
        /// Called when a monitored item has been set to the new monitoring mode.
        /// </summary>
        /// <param name="operationHandle">The operation handle.</param>
        /// <param name="callbackData">The callback data.</param>
        /// <param name="result">The result.</param>
        /// <param name="doNotBlockThread">if set to <c>true</c> do not block the thread.</param>
        private void OnSetMonitoringModeComplete(MonitoredItemOperationHandle operationHandle, object callbackData, StatusCode result, bool doNotBlockThread)
        {
            if (TraceBase<TraceServerModuleInfo>.IncludeProgramFlow)
            {
                TraceBase<TraceServerModuleInfo>.ProgramFlow("=> ServerManager.OnSetMonitoringModeComplete");
            }

            try
            {
                SetMonitoringModeAsyncRequestData data = callbackData as SetMonitoringModeAsyncRequestData;
                bool complete = false;

                // let the subscription convert the result.
                StatusCode setResult = data.Subscription.SetMonitoringModeComplete(data.Context, operationHandle, result);

                lock (data)
                {
                    data.Results[operationHandle.Index] = setResult;
                    complete |= data.OperationComplete();
                }

                if (complete)
                {
                    // Only the callback that completes the count ends the request, and it forwards
                    // doNotBlockThread.
                    EndSetMonitoringMode(data, doNotBlockThread);
                }
            }
            catch (Exception e)
            {
                // Exceptions are traced and not rethrown, so they do not propagate into the
                // manager that invoked the callback.
                TraceBase<TraceServerModuleInfo>.Error(e, "Unexpected error processing OnSetMonitoringModeComplete.");
            }
            finally
            {
                if (TraceBase<TraceServerModuleInfo>.IncludeProgramFlow)
                {
                    TraceBase<TraceServerModuleInfo>.ProgramFlow("<= ServerManager.OnSetMonitoringModeComplete");
                }
            }
        }
        #endregion
        #endregion
    }
}
