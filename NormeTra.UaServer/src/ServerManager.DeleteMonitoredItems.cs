/*
 * Handles several session service requests on the server. DeleteMonitoredItems runs as a
 * begin/callback/end sequence. BeginDeleteMonitoredItems validates the request, groups the items
 * into one transaction per IO manager or event manager, asks the subscription to delete each item
 * and then finishes the transactions. A shared request state holds the results and counts
 * completed operations under a lock. Whichever path gets a true result from OperationComplete (the
 * begin method or OnDeleteMonitoredItemsComplete) calls EndDeleteMonitoredItems, which builds
 * diagnostics and sends the response. SetTriggering and AddNodes run synchronously and return a
 * response header through OnRequestComplete or OnRequestError.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Diagnostics;

using NormeTra.UaBase;
using NormeTra.UaServer.Model;

namespace NormeTra.UaServer
{
    #region ServerManager Class

    /// <summary>
    /// Implements a proxy to a Session Services for a UA Server.
    /// </summary>
    public partial class ServerManager : SessionServerBase, IServerMethods, IServerConfigurationMethods, ITraceObjectMethods
    {
        #region Private Methods

        /// <summary>
        /// Completes the SetMonitoringMode request.
        /// </summary>
        private void EndSetMonitoringMode(SetMonitoringModeAsyncRequestData data, bool doNotBlockThread)
        {
            #region Protocol Trace
            // The entry trace is written only when interface-call tracing is on. The matching exit
            // trace sits in the finally block, so it is written on every return path, including
            // the early return for cancelled requests.
            if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall)
            {
                TraceBase<TraceServerModuleInfo>.InterfaceCall("=> ServerManager.EndSetMonitoringMode");
            }
            #endregion
            try
            {
                #region Protocol Trace
                if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall)
                {
                    // The results collection is wrapped in a Variant so the trace can format it as
                    // a value.
                    TraceBase<TraceServerModuleInfo>.InterfaceCall("SetMonitoringModeResults={0}", new Variant(data.Results));
                }
                #endregion
                #region Validate Operation Status
                // If the client cancelled the request, no response is built and
                // OnAsyncRequestComplete is never called. Control goes straight to the finally
                // trace.
                if (data.Context.OperationStatus == StatusCodes.BadRequestCancelledByClient)
                {
                    return;
                }
                #endregion
                #region Update Diagnostics
                // This first pass only checks whether any result is not Good. The per-operation
                // diagnostics below are built only in that case.
                bool hasError = false;

                for (int ii = 0; ii < data.Results.Count; ii++)
                {
                    if (data.Results[ii] == StatusCodes.Good)
                    {
                        continue;
                    }

                    hasError = true;
                    break;
                }

                // Diagnostics are built only when some result is bad and the client asked for at
                // least one operation-level diagnostics bit. For example, results [Good,
                // BadMonitoredItemIdInvalid] with those bits set give DiagnosticInfos [null, info
                // for the second entry].
                if (hasError && (data.Context.DiagnosticsMasks & DiagnosticsMasks.OperationAll) != 0)
                {
                    data.DiagnosticInfos = new DiagnosticInfoCollection();

                    for (int ii = 0; ii < data.Results.Count; ii++)
                    {
                        // A null is added for every result first, so DiagnosticInfos stays
                        // index-aligned with Results and Good entries keep null.
                        data.DiagnosticInfos.Add(null);

                        if (data.Results[ii] == StatusCodes.Good)
                        {
                            continue;
                        }

                        data.DiagnosticInfos[ii] = CreateDiagnostics(data.Context, data.Results[ii]);
                    }
                }
                #endregion
                // When no diagnostics were built above, the response carries whatever
                // DiagnosticInfos the state already held.
                var response = new SetMonitoringModeResponse { Results = data.Results, DiagnosticInfos = data.DiagnosticInfos };
                #region Send Response and/or Notifications
                // The response is attached to the incoming request object, and
                // OnAsyncRequestComplete then completes that same request. The caller's
                // doNotBlockThread flag is passed through unchanged.
                data.Incoming.Response = response;
                OnAsyncRequestComplete(data.Context, data.Incoming, doNotBlockThread);
                #endregion
            }
            catch (Exception ex)
            {
                #region Send Error Response
                // Any exception while building or sending the response becomes an error response
                // for the same incoming request.
                OnAsyncRequestError(data.Context, data.Incoming, doNotBlockThread, ex);
                #endregion
            }
            finally
            {
                #region Protocol Trace
                if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall)
                {
                    TraceBase<TraceServerModuleInfo>.InterfaceCall("<= ServerManager.EndSetMonitoringMode");
                }
                #endregion
            }
        }

        /// <summary>
        /// Begins the processing for the DeleteMonitoredItems request.
        /// </summary>
        private void BeginDeleteMonitoredItems(IEndpointIncomingRequest incoming)
        {
            #region Protocol Trace
            if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall)
            {
                TraceBase<TraceServerModuleInfo>.InterfaceCall("=> ServerManager.BeginDeleteMonitoredItems");
            }
            #endregion
            // This try has only a finally and no catch. Validation StatusExceptions, a failed cast
            // or failures from ValidateRequest propagate to the caller after the exit trace.
            try
            {
                #region Validate Request
                // The incoming request must be a DeleteMonitoredItemsRequest, or the cast throws.
                var request = (DeleteMonitoredItemsRequest)incoming.Request;

                // A null or empty id list is rejected with BadNothingToDo before the session is
                // validated.
                if (request.MonitoredItemIds == null || request.MonitoredItemIds.Count == 0)
                {
                    throw new StatusException(StatusCodes.BadNothingToDo);
                }

                // The call limit is checked before any work. For example, with
                // MaxMonitoredItemsPerCall at 1000, a request with 1001 ids throws
                // BadTooManyOperations and deletes nothing.
                if (request.MonitoredItemIds.Count > m_sessionLimits.MaxMonitoredItemsPerCall)
                {
                    throw new StatusException(StatusCodes.BadTooManyOperations);
                }
                #endregion
                #region Protocol Trace
                if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall)
                {
                    TraceBase<TraceServerModuleInfo>.InterfaceCall("SubscriptionId={0}", request.SubscriptionId);
                    TraceBase<TraceServerModuleInfo>.InterfaceCall("MonitoredItemIds={0}", new Variant(request.MonitoredItemIds));
                }
                #endregion
                #region Validate Session and Request
                var context = ValidateRequest(request.RequestHeader, incoming, ServiceType.DeleteMonitoredItems);
                // Results ends up holding exactly one entry per requested id, in request order.
                // Each loop iteration below adds exactly one entry, so results[ii] always belongs
                // to MonitoredItemIds[ii].
                var results = new StatusCodeCollection(request.MonitoredItemIds.Count);
                var operations = new List<MonitoredItemOperationHandle>(request.MonitoredItemIds.Count);
                // These dictionaries are keyed by manager instance. All data items sharing an IO
                // manager share one transaction, and all event items sharing an event manager
                // share another.
                var transactions = new Dictionary<IIOManager, TransactionHandle>();
                var eventTransactions = new Dictionary<IEventManager, TransactionHandle>();
                var subscription = this.SubscriptionManager.GetSubscription(context, request.SubscriptionId, true);
                #endregion
                #region Process Operations
                // This state object is the callback data for every transaction. OperationCount
                // starts at the number of ids. Each id is counted through OperationComplete here
                // on a failure, or later in OnDeleteMonitoredItemsComplete.
                var state = new DeleteMonitoredItemsAsyncRequestData
                {
                    Context = context,
                    Incoming = incoming,
                    Request = request,
                    Subscription = subscription,
                    Results = results,
                    OperationCount = request.MonitoredItemIds.Count
                };

                // OperationComplete is called before the OR, so short-circuiting never skips it.
                // The flag only records whether any of these calls reported the request as
                // complete.
                bool callback = false;

                for (int ii = 0; ii < request.MonitoredItemIds.Count; ii++)
                {
                    // An id that the subscription does not know gets BadMonitoredItemIdInvalid,
                    // and no manager is involved for it.
                    var monitoredItem = subscription.GetMonitoredItem(request.MonitoredItemIds[ii]);

                    if (monitoredItem == null)
                    {
                        // Results and the completion count are touched only while holding the lock
                        // on state. OnDeleteMonitoredItemsComplete takes the same lock.
                        lock (state)
                        {
                            results.Add(StatusCodes.BadMonitoredItemIdInvalid);
                            callback = state.OperationComplete() || callback;
                        }

                        continue;
                    }

                    // Items of type Data are handled by their IO manager. Every other item type
                    // takes the event-manager branch.
                    if (monitoredItem.ItemType == MonitoredItemType.Data)
                    {
                        TransactionHandle transaction = null;

                        if (!transactions.TryGetValue(monitoredItem.IOManager, out transaction))
                        {
                            // The transaction is sized with the total id count of the request, not
                            // the number of items for this manager. It registers
                            // OnDeleteMonitoredItemsComplete with the shared state as its
                            // callback.
                            var error = monitoredItem.IOManager.BeginDataTransaction(
                                context,
                                (uint)request.MonitoredItemIds.Count,
                                0,
                                TimestampsToReturn.Neither,
                                TransactionType.DeleteMonitoredItems,
                                OnDeleteMonitoredItemsComplete,
                                state,
                                out transaction);

                            // If the transaction cannot begin, only this item gets the error.
                            // Nothing is cached for the manager, so the next item with the same
                            // manager tries to begin a transaction again.
                            if (StatusCode.IsBad(error))
                            {
                                lock (state)
                                {
                                    results.Add(error);
                                    callback = state.OperationComplete() || callback;
                                }

                                continue;
                            }
                            transactions.Add(monitoredItem.IOManager, transaction);
                        }

                        // The handle stores ii so a later result, synchronous or from the
                        // callback, is written to the matching slot in results.
                        operations.Add(new MonitoredItemOperationHandle(monitoredItem)
                        {
                            Index = ii,
                            Transaction = transaction
                        });
                    }
                    else
                    {
                        #region For Events
                        TransactionHandle eventTransaction = null;

                        if (!eventTransactions.TryGetValue(monitoredItem.EventManager, out eventTransaction))
                        {
                            // Event items follow the same per-manager transaction pattern as data
                            // items, with the same callback and state.
                            var error = monitoredItem.EventManager.BeginEventTransaction(
                                context,
                                (uint)request.MonitoredItemIds.Count,
                                TransactionType.DeleteMonitoredItems,
                                OnDeleteMonitoredItemsComplete,
                                state,
                                out eventTransaction);

                            // As in the data branch, a failed begin marks only this item and
                            // leaves no cached transaction for its event manager.
                            if (StatusCode.IsBad(error))
                            {
                                lock (state)
                                {
                                    results.Add(error);
                                    callback = state.OperationComplete() || callback;
                                }

                                continue;
                            }

                            eventTransactions.Add(monitoredItem.EventManager, eventTransaction);
                        }

                        operations.Add(new MonitoredItemOperationHandle(monitoredItem)
                        {
                            Index = ii,
                            Transaction = eventTransaction
                        });
                        #endregion
                    }

                    // Items handed to a transaction get BadTimeout as a placeholder. It is
                    // overwritten by a failed DeleteMonitoredItem below or by
                    // OnDeleteMonitoredItemsComplete; if neither happens, the response reports
                    // BadTimeout.
                    results.Add(StatusCodes.BadTimeout);
                }
                #endregion
                #region Apply Operations
                if (operations.Count > 0)
                {
                    for (int ii = 0; ii < operations.Count; ii++)
                    {
                        var operation = operations[ii];

                        // apply the change to the monitored item.
                        StatusCode error = subscription.DeleteMonitoredItem(context, operation);

                        // A bad synchronous result replaces the placeholder, and the operation is
                        // counted as complete right here. A Good result leaves the count to
                        // OnDeleteMonitoredItemsComplete.
                        if (StatusCode.IsBad(error))
                        {
                            lock (state)
                            {
                                results[operation.Index] = error;
                                callback = state.OperationComplete() || callback;
                            }
                        }
                    }
                }
                #endregion

                #region Complete Transactions
                // Transactions are finished only after every operation has been passed to the
                // subscription. Data transactions are finished before event transactions.
                foreach (var transactionId in transactions)
                {
                    transactionId.Key.FinishDataTransaction(transactionId.Value);
                }

                foreach (var transactionId in eventTransactions)
                {
                    transactionId.Key.FinishEventTransaction(transactionId.Value);
                }
                #endregion

                #region Process Pending Operations
                // The request is ended here only if one of this method's own OperationComplete
                // calls reported completion, and then with doNotBlockThread false. Otherwise
                // ending is left to OnDeleteMonitoredItemsComplete.
                if (callback)
                {
                    EndDeleteMonitoredItems(state, false);
                }
                #endregion
            }
            finally
            {
                #region Protocol Trace
                if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall)
                {
                    TraceBase<TraceServerModuleInfo>.InterfaceCall("<= ServerManager.BeginDeleteMonitoredItems");
                }
                #endregion
            }
        }

        /// <summary>
        /// Handles a DeleteMonitoredItem operation  complete event for a monitored item.
        /// </summary>
        private void OnDeleteMonitoredItemsComplete(
            MonitoredItemOperationHandle operationHandle,
            Object callbackData,
            StatusCode result,
            bool doNotBlockThread)
        {
            #region Protocol Trace
            if (TraceBase<TraceServerModuleInfo>.IncludeProgramFlow)
            {
                TraceBase<TraceServerModuleInfo>.ProgramFlow("=> ServerManager.OnDeleteMonitoredItemsComplete");
            }
            #endregion

            try
            {
                // The callback data is the DeleteMonitoredItemsAsyncRequestData created in
                // BeginDeleteMonitoredItems. An exception here or below is only traced, and no
                // error response is sent.
                var state = callbackData as DeleteMonitoredItemsAsyncRequestData;

                bool callback = false;

                // The subscription receives the manager's result for this item, and its returned
                // status is what goes into the response.
                StatusCode error = state.Subscription.DeleteMonitoredItemComplete(
                    state.Context,
                    operationHandle,
                    result);

                lock (state)
                {
                    // This overwrites the BadTimeout placeholder at the index the handle recorded
                    // in BeginDeleteMonitoredItems.
                    state.Results[operationHandle.Index] = error;
                    callback = state.OperationComplete() || callback;
                }

                // Only the call whose OperationComplete reports completion ends the request, using
                // the doNotBlockThread value given to this callback.
                if (callback)
                {
                    EndDeleteMonitoredItems(state, doNotBlockThread);
                }
            }
            catch (Exception e)
            {
                // Exceptions are logged and swallowed so they do not return into the manager that
                // invoked the callback.
                TraceBase<TraceServerModuleInfo>.Error(e, "Unexpected error processing OnDeleteMonitoredItemsComplete.");
            }
            finally
            {
                #region Protocol Trace
                if (TraceBase<TraceServerModuleInfo>.IncludeProgramFlow)
                {
                    TraceBase<TraceServerModuleInfo>.ProgramFlow("<= ServerManager.OnDeleteMonitoredItemsComplete");
                }
                #endregion
            }
        }

        /// <summary>
        /// Completes the DeleteMonitoredItems request.
        /// </summary>
        private void EndDeleteMonitoredItems(DeleteMonitoredItemsAsyncRequestData data, bool doNotBlockThread)
        {
            #region Protocol Trace
            if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall)
            {
                TraceBase<TraceServerModuleInfo>.InterfaceCall("=> ServerManager.EndDeleteMonitoredItems");
            }
            #endregion
            try
            {
                #region Protocol Trace
                if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall)
                {
                    // Results are traced after every slot has been written, whether with a final
                    // status or a remaining BadTimeout placeholder.
                    TraceBase<TraceServerModuleInfo>.InterfaceCall("DeleteMonitoredItemsResults={0}", new Variant(data.Results));
                }
                #endregion

                #region Validate Operation Status
                // A request the client cancelled gets no response from here, and
                // OnAsyncRequestComplete is not called.
                if (data.Context.OperationStatus == StatusCodes.BadRequestCancelledByClient)
                {
                    return;
                }
                #endregion

                #region Update Diagnostics
                bool hasError = false;

                for (int ii = 0; ii < data.Results.Count; ii++)
                {
                    if (data.Results[ii] == StatusCodes.Good)
                    {
                        continue;
                    }

                    hasError = true;
                    break;
                }

                // For example, results [BadMonitoredItemIdInvalid, Good] with operation
                // diagnostics requested give DiagnosticInfos [info, null]. With no bad result, or
                // no requested bits, no diagnostics are built.
                if (hasError && (data.Context.DiagnosticsMasks & DiagnosticsMasks.OperationAll) != 0)
                {
                    data.DiagnosticInfos = new DiagnosticInfoCollection();

                    for (int ii = 0; ii < data.Results.Count; ii++)
                    {
                        // The null placeholder keeps each diagnostic at the same index as its
                        // result.
                        data.DiagnosticInfos.Add(null);

                        if (data.Results[ii] == StatusCodes.Good)
                        {
                            continue;
                        }

                        data.DiagnosticInfos[ii] = CreateDiagnostics(data.Context, data.Results[ii]);
                    }
                }

                #endregion

                // The response reuses the state's Results collection directly, so it carries every
                // per-id status gathered by the begin method and callbacks.
                var response = new DeleteMonitoredItemsResponse { Results = data.Results, DiagnosticInfos = data.DiagnosticInfos };

                #region Send Response and/or Notifications
                data.Incoming.Response = response;
                OnAsyncRequestComplete(data.Context, data.Incoming, doNotBlockThread);
                #endregion

            }
            catch (Exception ex)
            {
                #region Send Error Response
                // A failure while building or sending the response is reported as an error
                // response on the same incoming request.
                OnAsyncRequestError(data.Context, data.Incoming, doNotBlockThread, ex);
                #endregion
            }
            finally
            {
                #region Protocol Trace
                if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall)
                {
                    TraceBase<TraceServerModuleInfo>.InterfaceCall("<= ServerManager.EndDeleteMonitoredItems");
                }
                #endregion
            }
        }

        #endregion

        #region SessionServices Members

        /// <summary>
        /// Sets the monitoring triggering for a subscription.
        /// </summary>
        public override ResponseHeader SetTriggering(
            RequestHeader requestHeader,
            uint subscriptionId,
            uint triggeringItemId,
            UInt32Collection linksToAdd,
            UInt32Collection linksToRemove,
            out StatusCodeCollection addResults,
            out DiagnosticInfoCollection addDiagnosticInfos,
            out StatusCodeCollection removeResults,
            out DiagnosticInfoCollection removeDiagnosticInfos)
        {
            // All out parameters are set to null first so they are assigned even when
            // ValidateRequest throws or an exception is caught below.
            addResults = null;
            addDiagnosticInfos = null;
            removeResults = null;
            removeDiagnosticInfos = null;

            #region Protocol Trace
            if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall)
            {
                TraceBase<TraceServerModuleInfo>.InterfaceCall("=> ServerManager.SetTriggering");
                TraceBase<TraceServerModuleInfo>.InterfaceCall("LinksToAdd={0}", new Variant(linksToAdd));
                TraceBase<TraceServerModuleInfo>.InterfaceCall("LinksToRemove={0}", new Variant(linksToRemove));
            }
            #endregion

            #region Validate Session and Request
            // ValidateRequest sits outside the try, so its exceptions reach the caller directly
            // instead of going through OnRequestError.
            var context = ValidateRequest(requestHeader, null, ServiceType.SetTriggering);

            try
            {
                // BadNothingToDo is raised only when both lists are null or empty, so one
                // non-empty list is enough. It is thrown inside the try, so OnRequestError turns
                // it into the returned header.
                if (linksToAdd == null || linksToAdd.Count == 0)
                {
                    if (linksToRemove == null || linksToRemove.Count == 0)
                    {
                        throw new StatusException(StatusCodes.BadNothingToDo);
                    }
                }
                #endregion

                #region Set Triggering for Subscription
                // The subscription manager fills both result collections, and the diagnostics
                // below are derived from them.
                SubscriptionManager.SetTriggering(context, subscriptionId, triggeringItemId, linksToAdd, linksToRemove, out addResults, out removeResults);
                #endregion

                #region Update Diagnostics
                // Diagnostics are computed separately for the add results and the remove results,
                // each aligned with its own collection.
                addDiagnosticInfos = UpdateDiagnostics(context, addResults);
                removeDiagnosticInfos = UpdateDiagnostics(context, removeResults);
                #endregion

                return OnRequestComplete(context);
            }
            catch (Exception ex)
            {
                return OnRequestError(context, ex);
            }
            finally
            {
                #region Protocol Trace
                if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall)
                {
                    TraceBase<TraceServerModuleInfo>.InterfaceCall("<= ServerManager.SetTriggering");
                }
                #endregion
            }
        }

        /// <summary>
        /// Adds one or more nodes to the server address space.
        /// </summary>
        /// <param name="requestHeader">The request header.</param>
        /// <param name="nodesToAdd">The nodes to add.</param>
        /// <param name="results">The results.</param>
        /// <param name="diagnosticInfos">The diagnostic infos.</param>
        public override ResponseHeader AddNodes(
            RequestHeader requestHeader,
            AddNodesItemCollection nodesToAdd,
            out AddNodesResultCollection results,
            out DiagnosticInfoCollection diagnosticInfos)
        {
            // The out parameters are cleared before validation so they stay assigned when the
            // validation below throws.
            results = null;
            diagnosticInfos = null;

            #region Protocol Trace
            if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall)
            {
                TraceBase<TraceServerModuleInfo>.InterfaceCall("=> ServerManager.AddNodes");
            }
            #endregion

            #region Validate Request
            // Unlike in SetTriggering, these checks sit outside any try, so BadNothingToDo and
            // BadTooManyOperations propagate to the caller as exceptions.
            if (nodesToAdd == null || nodesToAdd.Count == 0)
            {
                throw new StatusException(StatusCodes.BadNothingToDo);
            }

            // For example, with MaxNodesPerNodeManagement at 100, a request with 101 nodes is
            // rejected as a whole before any node is created.
            if (nodesToAdd.Count > m_sessionLimits.MaxNodesPerNodeManagement)
            {
                throw new StatusException(StatusCodes.BadTooManyOperations);
            }
            #endregion

            #region Protocol Trace
            if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall)
            {
                TraceBase<TraceServerModuleInfo>.InterfaceCall("NodesToAdd.Count={0}", nodesToAdd.Count);
                // Parent and requested node ids are de-duplicated only for the trace output.
                TraceBase<TraceServerModuleInfo>.InterfaceCall("ParentNodeIds={0}", new Variant(new List<ExpandedNodeId>((from i in nodesToAdd select i.ParentNodeId).Distinct())));
                TraceBase<TraceServerModuleInfo>.InterfaceCall("RequestedNewNodeIds={0}", new Variant(new List<ExpandedNodeId>((from i in nodesToAdd select i.RequestedNewNodeId).Distinct())));
            }
            #endregion

            #region Validate Session and Request
            // ValidateRequest is outside the try, so a session validation failure is thrown to the
            // caller.
            var context = ValidateRequest(requestHeader, null, ServiceType.AddNodes);

            try
            {
                // Each node adds exactly one result, through a rejection, the AddNode status or
                // the inner catch. Results therefore stay in the same order as nodesToAdd.
                results = new AddNodesResultCollection(nodesToAdd.Count);
                #endregion

                #region Add Nodes to AddressSpace
                foreach (var nodeToAdd in nodesToAdd)
                {
                    try
                    {
                        #region Check ParentNodeId
                        // A missing or null-valued parent id rejects only this node, and the loop
                        // moves on to the next one.
                        if (nodeToAdd.ParentNodeId == null || NodeId.IsNull(nodeToAdd.ParentNodeId))
                        {
                            results.Add(new AddNodesResult { StatusCode = StatusCodes.BadParentNodeIdInvalid });
                            continue;
                        }

                        // An absolute expanded parent id whose namespace URI is not in the
                        // server's NamespaceUris table cannot be resolved, so the node is
                        // rejected.
                        if ((nodeToAdd.ParentNodeId.IsAbsolute) && (NamespaceUris.IndexOf(nodeToAdd.ParentNodeId.NamespaceUri) < 0))
                        {
                            results.Add(new AddNodesResult { StatusCode = StatusCodes.BadParentNodeIdInvalid });
                            continue;
                        }
                        #endregion

                        #region TypeDefinitionId
                        // The type definition is checked only when one is given. An absent type
                        // definition is not rejected at this step.
                        if (!(nodeToAdd.TypeDefinition == null || NodeId.IsNull(nodeToAdd.TypeDefinition)))
                        {
                            if ((nodeToAdd.TypeDefinition.IsAbsolute) && (NamespaceUris.IndexOf(nodeToAdd.TypeDefinition.NamespaceUri) < 0))
                            {
                                results.Add(new AddNodesResult { StatusCode = StatusCodes.BadTypeDefinitionInvalid });
                                continue;
                            }
                        }
                        #endregion

                        #region NodeId
                        // A requested id with an unknown namespace URI is turned into a null
                        // request rather than an error, so the node is still created without a
                        // requested id.
                        NodeId nodeId = null;

                        if (nodeToAdd.RequestedNewNodeId != null && !NodeId.IsNull(nodeToAdd.RequestedNewNodeId))
                        {
                            if ((nodeToAdd.RequestedNewNodeId.IsAbsolute) && (NamespaceUris.IndexOf(nodeToAdd.RequestedNewNodeId.NamespaceUri) < 0))
                            {
                                nodeId = null;
                            }
                            else
                            {
                                nodeId = nodeToAdd.RequestedNewNodeId.ToNodeId(NamespaceUris);
                            }
                        }
                        #endregion

                        #region Create New Node
                        // Parent and type definition ids are resolved against the server's
                        // namespace table. The node attributes are taken from the request's
                        // extension object, and every node added here is marked persistent.
                        var settings = new AddNodeSettings
                        {
                            ParentNodeId = nodeToAdd.ParentNodeId.ToNodeId(NamespaceUris),
                            ReferenceTypeId = nodeToAdd.ReferenceTypeId,
                            RequestedNodeId = nodeId,
                            BrowseName = nodeToAdd.BrowseName,
                            TypeDefinitionId = nodeToAdd.TypeDefinition.ToNodeId(NamespaceUris),
                            Attributes = ExtensionObject.GetObject<NodeAttributes>(nodeToAdd.NodeAttributes),
                            Persistent = true,
                        };

                        NodeId assignedNodeId;
                        // The node manager returns the status and the id it actually assigned.
                        // Both are reported for this node whether the status is good or bad.
                        var asyncOperation = RootNodeManager.AddNode(context, settings, out assignedNodeId);

                        results.Add(new AddNodesResult
                        {
                            StatusCode = asyncOperation,
                            AddedNodeId = assignedNodeId,
                        });
                    }
                    catch (Exception ex)
                    {
                        // An exception for one node becomes that node's status code only, and the
                        // remaining nodes are still processed.
                        results.Add(new AddNodesResult { StatusCode = new StatusCode(ex) });
                    }
                    #endregion
                }
                #endregion

                #region Update Diagnostics
                // Diagnostics follow the same rule as the other services: they are built only when
                // some node's status is not Good.
                bool hasError = false;

                for (int ii = 0; ii < results.Count; ii++)
                {
                    if (results[ii].StatusCode == StatusCodes.Good)
                    {
                        continue;
                    }

                    hasError = true;
                    break;
                }

                if (hasError && (context.DiagnosticsMasks & DiagnosticsMasks.OperationAll) != 0)
                {
                    diagnosticInfos = new DiagnosticInfoCollection();

                    for (int ii = 0; ii < results.Count; ii++)
                    {
                        // The null placeholder keeps diagnosticInfos index-aligned with results,
                        // so Good nodes carry no diagnostics.
                        diagnosticInfos.Add(null);

                        if (results[ii].StatusCode == StatusCodes.Good)
                        {
                            continue;
                        }

                        diagnosticInfos[ii] = CreateDiagnostics(context, results[ii].StatusCode);
                    }
                }
                #endregion

                // Per-node failures are reported only through results. The header from
                // OnRequestComplete reflects the request as a whole.
                return OnRequestComplete(context);
            }
            catch (Exception ex)
            {
                // An unexpected exception after validation, such as one from the diagnostics step,
                // becomes the returned error header.
                return OnRequestError(context, ex);
            }
            finally
            {
                #region Protocol Trace
                if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall)
                {
                    TraceBase<TraceServerModuleInfo>.InterfaceCall("<= ServerManager.AddNodes");
                }
                #endregion
            }
        }
        #endregion
    }
    #endregion
}
