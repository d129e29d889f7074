/*
 * Serves the node registration, unregistration, cancel, read and write services of the server.
 * RegisterNodes, UnregisterNodes and Cancel run synchronously: they validate the request, act on
 * the session taken from the request context, and return a response header built by
 * OnRequestComplete or OnRequestError. Read and Write are split into a start step and completion
 * callbacks. BeginRead and BeginWrite resolve each operation through RootNodeManager, open one
 * data transaction per IO manager, start every operation and then finish each transaction.
 * Callbacks store results under a lock on a shared per-request data object, and whichever caller
 * sees the last operation complete calls EndRead or EndWrite to send the response.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;

using NormeTra.UaBase;

#endregion

namespace NormeTra.UaServer
{
    /// <summary>
    /// Implements a OPC UA server. 
    /// </summary>
    public partial class ServerManager : SessionServerBase, IServerMethods, IServerConfigurationMethods, Model.ITraceObjectMethods
    {
        #region Public Methods

        /// <summary>
        /// The RegisterNodes service is used to register a set of previously discoverd node. Clients
        /// may register nodes that they have discovered to inform the Server that it should expect to see 
        /// references to those nodes in fufure service calls. It may be used to map the external representation
        /// of a node (i.e. a NodeId which is string or a ServerUri) to an internal representation which is 
        /// optimized for the server. If a Server does not require this optimization is may simply return the 
        /// NodeIds that were passed to it.
        /// </summary>
        public override ResponseHeader RegisterNodes(
            RequestHeader requestHeader,
            NodeIdCollection nodesToRegister,
            out NodeIdCollection registeredNodeIds)
        {
            // The checks that throw before the try block below are not turned into a response by
            // OnRequestError; those exceptions propagate to the caller and skip the exit trace.
            TraceBase<TraceServerModuleInfo>.InterfaceCall("=> ServerManager.RegisterNodes");

            // These checks run before ValidateRequest, so an empty or oversized request fails
            // before any request context exists.
            if (nodesToRegister == null || nodesToRegister.Count == 0)
            {
                throw new StatusException(StatusCodes.BadNothingToDo);
            }

            // Example: with MaxNodesPerRegisterNodes set to 100, a request for 101 nodes fails as
            // a whole, while exactly 100 passes.
            if (nodesToRegister.Count > m_sessionLimits.MaxNodesPerRegisterNodes)
            {
                throw new StatusException(StatusCodes.BadTooManyOperations);
            }

            // The guard means the Distinct pass and the Variant allocation only happen when
            // interface tracing is enabled.
            if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall)
            {
                TraceBase<TraceServerModuleInfo>.InterfaceCall("NodesToRegister.Count={0}", nodesToRegister.Count);
                // Duplicates are removed only from the trace output; the loop below still
                // processes every entry, duplicates included.
                TraceBase<TraceServerModuleInfo>.InterfaceCall("NodeIds={0}", new Variant(nodesToRegister.Distinct<NodeId>()));
            }

            // Assigned before the try because the catch path returns without setting it, and an
            // out parameter must be assigned on every return; a failure before the loop gives the
            // client null.
            registeredNodeIds = null;

            // No incoming request is passed here, unlike the Read and Write paths; the returned
            // context supplies the session used below.
            RequestContext context = ValidateRequest(requestHeader, null, ServiceType.RegisterNodes);

            try
            {
                // Receives exactly one entry per input entry in the same order, so output index ii
                // answers input index ii.
                registeredNodeIds = new NodeIdCollection();

                // register the nodes.
                for (int ii = 0; ii < nodesToRegister.Count; ii++)
                {
                    // A null NodeId is echoed unchanged, which keeps the output aligned with the
                    // input.
                    if (NodeId.IsNull(nodesToRegister[ii]))
                    {
                        registeredNodeIds.Add(nodesToRegister[ii]);
                        continue;
                    }
                    BrowseHandle handle = null;
                    // A node that cannot be resolved does not fail the request; its original
                    // NodeId is returned so the client can go on using it.
                    StatusCode status = this.RootNodeManager.GetBrowseHandle(context, null, nodesToRegister[ii], out handle);

                    if (status.IsBad())
                    {
                        registeredNodeIds.Add(nodesToRegister[ii]);
                        continue;
                    }

                    // create register entry.
                    RegisteredNode registeredNode = context.Session.RegisterNode(nodesToRegister[ii]);
                    // The resolved browse handle is cached on the session's register entry, and
                    // the client receives that entry's RegisteredNodeId in place of the original.
                    registeredNode.BrowseHandle = handle;
                    registeredNodeIds.Add(registeredNode.RegisteredNodeId);
                }

                return OnRequestComplete(context);
            }
            catch (Exception e)
            {
                // An exception thrown during the loop becomes an error response header;
                // registeredNodeIds then holds only the entries added before the failure.
                return OnRequestError(context, e);
            }
            finally
            {
                TraceBase<TraceServerModuleInfo>.InterfaceCall("<= ServerManager.RegisterNodes");
            }
        }

        /// <summary>
        /// The UnregisterNodes service is used to unregister a set of previously registered node. 
        /// This service should be called when the client will no longer use references to previously
        /// registered nodes. Servers that do not need to support any optimization for referencing nodes should 
        /// also allow these services to be called without error.
        /// </summary>
        public override ResponseHeader UnregisterNodes(
            RequestHeader requestHeader,
            NodeIdCollection nodesToUnregister)
        {
            TraceBase<TraceServerModuleInfo>.InterfaceCall("=> ServerManager.UnregisterNodes");
            // Unlike RegisterNodes, the request is validated first and the empty-list check sits
            // inside the try, so that error is reported through OnRequestError.
            RequestContext context = ValidateRequest(requestHeader, null, ServiceType.UnregisterNodes);

            try
            {
                if (nodesToUnregister == null || nodesToUnregister.Count == 0)
                {
                    throw new StatusException(StatusCodes.BadNothingToDo);
                }

                if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall)
                {
                    TraceBase<TraceServerModuleInfo>.InterfaceCall("NodesToUnregister.Count={0}", nodesToUnregister.Count);
                    TraceBase<TraceServerModuleInfo>.InterfaceCall("NodeIds={0}", new Variant(nodesToUnregister.Distinct<NodeId>()));
                }

                // unregister the nodes.
                for (int ii = 0; ii < nodesToUnregister.Count; ii++)
                {
                    // Each entry is handed to the session as given, duplicates included, and no
                    // per-node result is reported back.
                    context.Session.UnregisterNode(nodesToUnregister[ii]);
                }

                return OnRequestComplete(context);
            }
            catch (Exception e)
            {
                return OnRequestError(context, e);
            }
            finally
            {
                TraceBase<TraceServerModuleInfo>.InterfaceCall("<= ServerManager.UnregisterNodes");
            }
        }

        /// <summary>
        /// The Cancel service is used to cancel outstanding requests. The request id is assigned by the client
        /// and is returned to the as a parameter in all server calls.
        /// </summary>
        public override ResponseHeader Cancel(RequestHeader requestHeader, uint requestHandle, out uint cancelCount)
        {
            // Set first so the out value is zero whenever validation or the cancel step fails.
            cancelCount = 0;

            TraceBase<TraceServerModuleInfo>.InterfaceCall("=> ServerManager.Cancel");
            TraceBase<TraceServerModuleInfo>.InterfaceCall("RequestHandle={0}", requestHandle);

            RequestContext context = ValidateRequest(requestHeader, null, ServiceType.Cancel);

            try
            {
                // Only requests found through this request's own session are searched, and the
                // number returned becomes cancelCount.
                List<RequestContext> cancelledRequests = context.Session.CancelRequests(requestHandle);
                cancelCount = (uint)cancelledRequests.Count;

                foreach (RequestContext cancelledRequest in cancelledRequests)
                {
                    // Each cancelled request gets a BadRequestCancelledByClient error response
                    // through the asynchronous error path; EndRead later checks the context for
                    // this status and sends nothing.
                    OnAsyncRequestError(cancelledRequest, cancelledRequest.Incoming, false, new StatusException(StatusCodes.BadRequestCancelledByClient));
                }

                return OnRequestComplete(context);
            }
            catch (Exception e)
            {
                return OnRequestError(context, e);
            }
            finally
            {
                TraceBase<TraceServerModuleInfo>.InterfaceCall("<= ServerManager.Cancel");
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Called when a read request message arrives.
        /// </summary>
        private void BeginRead(IEndpointIncomingRequest incoming)
        {
            // There is no catch here: an exception thrown during validation or setup propagates to
            // the caller, and only the exit trace runs.
            TraceBase<TraceServerModuleInfo>.InterfaceCall("=> ServerManager.BeginRead");

            try
            {
                // validate request parameters.
                ReadRequest request = (ReadRequest)incoming.Request;

                // A null or empty list is rejected before any other parameter is examined.
                if (request.NodesToRead == null || request.NodesToRead.Count == 0)
                {
                    throw new StatusException(StatusCodes.BadNothingToDo);
                }

                // MaxAge of zero is allowed; only negative values are rejected.
                if (request.MaxAge < 0)
                {
                    throw new StatusException(StatusCodes.BadMaxAgeInvalid);
                }

                // Any value outside the range from Source to Neither, such as an integer cast to
                // the enum, is rejected.
                if (request.TimestampsToReturn < TimestampsToReturn.Source || request.TimestampsToReturn > TimestampsToReturn.Neither)
                {
                    throw new StatusException(StatusCodes.BadTimestampsToReturnInvalid);
                }

                if (request.NodesToRead.Count > m_sessionLimits.MaxNodesPerRead)
                {
                    throw new StatusException(StatusCodes.BadTooManyOperations);
                }

                if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall)
                {
                    TraceBase<TraceServerModuleInfo>.InterfaceCall("NodesToRead.Count={0}", request.NodesToRead.Count);

                    // Only distinct NodeIds are traced, so several attributes of the same node
                    // appear once in the trace.
                    TraceBase<TraceServerModuleInfo>.InterfaceCall("NodeIds={0}", new Variant(new List<NodeId>(request.NodesToRead.Select(i => i.NodeId).Distinct())));
                }

                // get the context from the request.
                RequestContext context = ValidateRequest(request.RequestHeader, incoming, ServiceType.Read);

                // create a table to map commands to io managers.
                DataValueCollection results = new DataValueCollection(request.NodesToRead.Count);
                // Operations that resolve are collected here and started only after the loop, so
                // every transaction is already open before the first BeginRead call.
                List<NodeAttributeOperationHandle> delayedReads = new List<NodeAttributeOperationHandle>(request.NodesToRead.Count);
                // Maps each IO manager to its single open transaction for this request.
                var transactions = new Dictionary<IIOManager, TransactionHandle>();

                // used to detect when all operations have completed.
                var data = new ReadAsyncRequestData()
                {
                    Context = context,
                    Incoming = incoming,
                    Request = request,
                    Results = results,
                    OperationCount = request.NodesToRead.Count
                };

                // Becomes true only if one of the OperationComplete calls made on this thread
                // reports the last outstanding operation; the "|| operationComplete" pattern keeps
                // a true once seen.
                bool operationComplete = false;

                // validate the read parameters.
                for (int ii = 0; ii < request.NodesToRead.Count; ii++)
                {
                    // get default node manager.
                    NodeAttributeHandle operation;

                    // Resolves the node and attribute to a handle that names the IO manager
                    // responsible for the read.
                    StatusCode result = RootNodeManager.GetNodeHandle(
                        context,
                        request.NodesToRead[ii].NodeId,
                        request.NodesToRead[ii].AttributeId,
                        out operation);

                    if (StatusCode.IsBad(result))
                    {
                        // Each iteration adds exactly one entry, so results[ii] always belongs to
                        // NodesToRead[ii]; a failed operation also counts down the outstanding
                        // total.
                        results.Add(new DataValue(result));
                        operationComplete = data.OperationComplete() || operationComplete;
                        continue;
                    }

                    // xtensible data transactions allow multiple calls to a IO manager to be grouped together.
                    TransactionHandle transaction = null;

                    // Example: if nodes 0 and 2 belong to manager A and node 1 to manager B, two
                    // transactions are opened, and A's transaction from node 0 is reused for node
                    // 2.
                    if (!transactions.TryGetValue(operation.IOManager, out transaction))
                    {
                        // The full request count is passed, not the number of operations that end
                        // up in this transaction; OnReadComplete is registered as the callback
                        // with data as its user state.
                        result = operation.IOManager.BeginDataTransaction(
                            context,
                            (uint)request.NodesToRead.Count,
                            request.MaxAge,
                            request.TimestampsToReturn,
                            TransactionType.Read,
                            new ReadCompleteEventHandler(OnReadComplete),
                            data,
                            out transaction);

                        if (StatusCode.IsBad(result))
                        {
                            // Nothing is added to the map on failure, so the next operation for
                            // the same IO manager tries to open a transaction again.
                            results.Add(new DataValue(result));
                            operationComplete = data.OperationComplete() || operationComplete;
                            continue;
                        }

                        transactions.Add(operation.IOManager, transaction);
                    }

                    // Index records the operation's position so the completion callback can write
                    // into the matching results slot.
                    delayedReads.Add(
                        new NodeAttributeOperationHandle(operation)
                        {
                            Index = ii,
                            Transaction = transaction
                        }
                    );

                    // A null placeholder marks a pending read; EndRead turns any slot still null
                    // into BadTimeout.
                    results.Add(null);
                }

                if (delayedReads.Count > 0)
                {
                    // initiate all requests.
                    for (int ii = 0; ii < delayedReads.Count; ii++)
                    {
                        NodeAttributeOperationHandle handle = delayedReads[ii];

                        // Each delayed operation is started with its handle and its original
                        // ReadValueId, found through the recorded index.
                        StatusCode result = handle.IOManager.BeginRead(
                            delayedReads[ii],
                            request.NodesToRead[handle.Index]);

                        if (StatusCode.IsBad(result))
                        {
                            // Locked because OnReadComplete locks the same object when it stores a
                            // result and counts down the outstanding total.
                            lock (data)
                            {
                                results[handle.Index] = new DataValue(result);
                                operationComplete = data.OperationComplete() || operationComplete;
                            }
                        }
                    }
                }

                foreach (KeyValuePair<IIOManager, TransactionHandle> transaction in transactions)
                {
                    // Every opened transaction is finished after all operations have been issued,
                    // including a transaction whose reads all failed to start.
                    transaction.Key.FinishDataTransaction(transaction.Value);
                }

                // True only when this thread saw the last operation finish, for example when all
                // three nodes of a three-node request fail to resolve; otherwise the callback that
                // completes the last operation calls EndRead.
                if (operationComplete)
                {
                    EndRead(data, false);
                }
            }
            finally
            {
                TraceBase<TraceServerModuleInfo>.InterfaceCall("<= ServerManager.BeginRead");
            }
        }

        /// <summary>
        /// Called when a read operation completes.
        /// </summary>
        private void OnReadComplete(
            NodeAttributeOperationHandle operationHandle,
            object userData,
            DataValue dataValue,
            bool doNotBlockThread)
        {
            try
            {
                // The user state is the data object given to BeginDataTransaction; any other type
                // yields null, the lock then throws, and the catch below traces the exception.
                ReadAsyncRequestData data = userData as ReadAsyncRequestData;
                bool operationComplete = false;

                lock (data)
                {
                    // The filter below changes the same object already stored, so applying it
                    // after the assignment still affects the stored result.
                    data.Results[operationHandle.Index] = dataValue;

                    // apply timestamp filter.
                    if (data.Request.TimestampsToReturn != TimestampsToReturn.Both)
                    {
                        dataValue.ApplyTimestampFilter(data.Request.TimestampsToReturn);
                    }

                    operationComplete = data.OperationComplete() || operationComplete;
                }

                // EndRead is called outside the lock, and only by the caller that completed the
                // last operation.
                if (operationComplete)
                {
                    EndRead(data, doNotBlockThread);
                }
            }
            catch (Exception e)
            {
                // Exceptions are traced here and not rethrown to the IO manager that invoked the
                // callback.
                TraceBase<TraceServerModuleInfo>.Error(e, "Unexpected error processing OnReadComplete.");
            }
        }


        /// <summary>
        /// Responds to an read request.
        /// </summary>
        private void EndRead(ServerManager.ReadAsyncRequestData data, bool doNotBlockThread)
        {
            TraceBase<TraceServerModuleInfo>.InterfaceCall("=> ServerManager.EndRead");

            try
            {
                // trace results.
                if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall)
                {
                    // Results are traced before the loop below replaces any null slots.
                    TraceBase<TraceServerModuleInfo>.InterfaceCall("ReadResults={0}", new Variant(new List<StatusCode>(data.Results.Select(i => i.StatusCode))));
                }

                // A cancelled request was already answered by the Cancel service, so no second
                // response is sent.
                if (data.Context.OperationStatus == StatusCodes.BadRequestCancelledByClient)
                {
                    return;
                }

                bool hasErrors = false;

                for (int ii = 0; ii < data.Results.Count; ii++)
                {
                    // A slot still null means that read never reported a result, and it becomes
                    // BadTimeout.
                    if (data.Results[ii] == null)
                    {
                        data.Results[ii] = new DataValue(StatusCodes.BadTimeout);
                    }

                    // Example: with Source, the server timestamp is cleared and the source
                    // timestamp kept; with Neither, both are cleared.
                    if (data.Request.TimestampsToReturn != TimestampsToReturn.Server && data.Request.TimestampsToReturn != TimestampsToReturn.Both)
                    {
                        data.Results[ii].ServerTimestamp = DateTime.MinValue;
                        data.Results[ii].ServerPicoseconds = 0;
                    }

                    if (data.Request.TimestampsToReturn != TimestampsToReturn.Source && data.Request.TimestampsToReturn != TimestampsToReturn.Both)
                    {
                        data.Results[ii].SourceTimestamp = DateTime.MinValue;
                        data.Results[ii].SourcePicoseconds = 0;
                    }

                    // Any code other than exactly Good, an uncertain code included, counts as an
                    // error for diagnostics.
                    if (data.Results[ii].StatusCode != StatusCodes.Good)
                    {
                        hasErrors = true;
                    }
                }

                // create diagnostics for failed reads.
                if (hasErrors && (data.Context.DiagnosticsMasks & (DiagnosticsMasks.OperationSymbolicId | DiagnosticsMasks.OperationLocalizedText | DiagnosticsMasks.OperationAdditionalInfo | DiagnosticsMasks.OperationInnerStatusCode | DiagnosticsMasks.OperationInnerDiagnostics)) != 0)
                {
                    // Diagnostics are built only when some result is not Good and the client asked
                    // for at least one operation-level diagnostic mask; the list holds one entry
                    // per result, with null for Good results, so indices stay aligned.
                    data.DiagnosticInfos = new DiagnosticInfoCollection();

                    for (int ii = 0; ii < data.Results.Count; ii++)
                    {
                        data.DiagnosticInfos.Add(null);

                        if (data.Results[ii].StatusCode != StatusCodes.Good)
                        {
                            // Diagnostics are built from the request context and the operation's
                            // status code.
                            data.DiagnosticInfos[ii] = CreateDiagnostics(data.Context, data.Results[ii].StatusCode);
                        }
                    }
                }

                // send the response.
                ReadResponse response = new ReadResponse()
                {
                     Results = data.Results,
                     DiagnosticInfos = data.DiagnosticInfos
                };

                // The response is attached to the incoming request before OnAsyncRequestComplete
                // is called with it.
                data.Incoming.Response = response;
                OnAsyncRequestComplete(data.Context, data.Incoming, doNotBlockThread);
            }
            catch (Exception e)
            {
                // A failure while building the response is reported through the asynchronous error
                // path, keeping the caller's doNotBlockThread flag.
                OnAsyncRequestError(data.Context, data.Incoming, doNotBlockThread, e);
            }
            finally
            {
                TraceBase<TraceServerModuleInfo>.InterfaceCall("<= ServerManager.EndRead");
            }
        }

        /// <summary>
        /// Called when a write request message arrives.
        /// </summary>
        private void BeginWrite(IEndpointIncomingRequest incoming)
        {
            // As in BeginRead, there is no catch: validation exceptions propagate to the caller.
            TraceBase<TraceServerModuleInfo>.InterfaceCall("=> ServerManager.BeginWrite");

            try
            {
                // validate request parameters.
                WriteRequest request = (WriteRequest)incoming.Request;

                // A null or empty list is rejected before the size limit is checked.
                if (request.NodesToWrite == null || request.NodesToWrite.Count == 0)
                {
                    throw new StatusException(StatusCodes.BadNothingToDo);
                }

                // The limit comes from MaxNodesPerWrite, separate from the read limit.
                if (request.NodesToWrite.Count > m_sessionLimits.MaxNodesPerWrite)
                {
                    throw new StatusException(StatusCodes.BadTooManyOperations);
                }

                if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall)
                {
                    TraceBase<TraceServerModuleInfo>.InterfaceCall("NodesToWrite.Count={0}", request.NodesToWrite.Count);

                    TraceBase<TraceServerModuleInfo>.InterfaceCall("NodeIds={0}", new Variant(new List<NodeId>(request.NodesToWrite.Select(i => i.NodeId).Distinct())));
                }

                // Parameters are checked before the request context is created, in the same order
                // as Read.
                RequestContext context = ValidateRequest(request.RequestHeader, incoming, ServiceType.Write);

                // create a table to map commands to io managers.
                StatusCodeCollection results = new StatusCodeCollection(request.NodesToWrite.Count);
                // Mirrors the read path: resolved operations wait here until every transaction
                // they need is open.
                List<NodeAttributeOperationHandle> delayedWrites = new List<NodeAttributeOperationHandle>(request.NodesToWrite.Count);
                var transactions = new Dictionary<IIOManager, TransactionHandle>();

                // used to detect when all operations have completed.
                var data = new WriteAsyncRequestData()
                {
                    Context = context,
                    Incoming = incoming,
                    Request = request,
                    Results = results,
                    OperationCount = request.NodesToWrite.Count
                };

                bool operationComplete = false;

                // validate the write parameters.
                for (int ii = 0; ii < request.NodesToWrite.Count; ii++)
                {
                    NodeAttributeHandle operation;
                    StatusCode result = RootNodeManager.GetNodeHandle(
                        context,
                        request.NodesToWrite[ii].NodeId,
                        request.NodesToWrite[ii].AttributeId,
                        out operation);

                    if (StatusCode.IsBad(result))
                    {
                        // Each iteration adds exactly one status, so results[ii] always answers
                        // NodesToWrite[ii].
                        results.Add(result);
                        operationComplete = data.OperationComplete() || operationComplete;
                        continue;
                    }

                    // xtensible data transactions allow multiple calls to a IO manager to be grouped together.
                    TransactionHandle transaction = null;

                    if (!transactions.TryGetValue(operation.IOManager, out transaction))
                    {
                        // Writes return no values, so MaxAge 0 and TimestampsToReturn.Neither are
                        // passed; OnWriteComplete is registered as the callback with data as its
                        // user state.
                        result = operation.IOManager.BeginDataTransaction(
                            context,
                            (uint)request.NodesToWrite.Count,
                            0,
                            TimestampsToReturn.Neither,
                            TransactionType.Write,
                            new WriteCompleteEventHandler(OnWriteComplete),
                            data,
                            out transaction);

                        if (StatusCode.IsBad(result))
                        {
                            // On failure nothing is added to the map, so the next operation for
                            // this IO manager tries to open a transaction again.
                            results.Add(result);
                            operationComplete = data.OperationComplete() || operationComplete;
                            continue;
                        }

                        transactions.Add(operation.IOManager, transaction);
                    }

                    delayedWrites.Add(
                        new NodeAttributeOperationHandle(operation)
                        {
                            Index = ii,
                            Transaction = transaction
                        }
                    );

                    // The placeholder is BadTimeout rather than null, so a write that never
                    // reports keeps that status when the response is built.
                    results.Add(StatusCodes.BadTimeout);
                }

                if (delayedWrites.Count > 0)
                {
                    // initiate all requests.
                    for (int ii = 0; ii < delayedWrites.Count; ii++)
                    {
                        NodeAttributeOperationHandle handle = delayedWrites[ii];

                        // Each delayed write is started with its handle and its original
                        // WriteValue, found through the recorded index.
                        StatusCode result = handle.IOManager.BeginWrite(
                            delayedWrites[ii],
                            request.NodesToWrite[handle.Index]);

                        if (StatusCode.IsBad(result))
                        {
                            // Locked because OnWriteComplete stores results and counts down the
                            // outstanding total under the same lock.
                            lock (data)
                            {
                                results[handle.Index] = result;
                                operationComplete = data.OperationComplete() || operationComplete;
                            }
                        }
                    }
                }

                foreach (KeyValuePair<IIOManager, TransactionHandle> transaction in transactions)
                {
                    // Each opened transaction is finished only after all writes have been issued.
                    transaction.Key.FinishDataTransaction(transaction.Value);
                }

                if (operationComplete)
                {
                    // Reached only when the last operation finished on this thread, for example
                    // when every write failed to start.
                    EndWrite(data, false);
                }
            }
            finally
            {
                TraceBase<TraceServerModuleInfo>.InterfaceCall("<= ServerManager.BeginWrite");
            }
        }

        /// <summary>
        /// Called when a writeNode operation completes.
        /// </summary>
        private void OnWriteComplete(
            NodeAttributeOperationHandle operationHandle,
            object userData,
            StatusCode result,
            bool doNotBlockThread)
        {
            TraceBase<TraceServerModuleInfo>.ProgramFlow("=> ServerManager.OnWriteComplete");

            try
            {
                // The user state is the data object passed to BeginDataTransaction; any other type
                // leads to a null lock, which the catch below traces.
                WriteAsyncRequestData data = userData as WriteAsyncRequestData;
                bool operationComplete = false;

                lock (data)
                {
                    // The status is stored under the lock so that storing it and counting down the
                    // outstanding total happen together with respect to other callbacks.
                    data.Results[operationHandle.Index] = result;
                    operationComplete = data.OperationComplete() || operationComplete;
                }

                if (operationComplete)
                {
                    // EndWrite runs outside the lock, only on the callback that completed the last
                    // operation.
                    EndWrite(data, doNotBlockThread);
                }
            }
            catch (Exception e)
            {
                // Exceptions are traced here and not rethrown to the IO manager that invoked the
                // callback.
                TraceBase<TraceServerModuleInfo>.Error(e, "Unexpected error processing OnWriteComplete.");
            }
            finally
            {
                TraceBase<TraceServerModuleInfo>.ProgramFlow("<= ServerManager.OnWriteComplete");
            }
        }
        #endregion
    }
}
