/*
 * Completes Write requests and runs the Call and HistoryRead services. A Call request is checked,
 * then split into one transaction per method manager, and its operations are started one by one
 * before the transactions are finished. Results arrive either from failures reported inside
 * BeginCall or later through the OnCallComplete callback. Whichever path reports the request as
 * complete hands the shared request data to EndCall. EndWrite and EndCall turn a result list into
 * a response, add per-operation diagnostics only when the client asked for them, and send nothing
 * when the client cancelled; HistoryRead is routed to a data read or an event read by the kind of
 * its read details.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using NormeTra.UaBase;
using NormeTra.UaServer;
using NormeTra.UaServer.Model;

namespace NormeTra.UaServer
{
    public partial class ServerManager : SessionServerBase, IServerMethods, IServerConfigurationMethods, ITraceObjectMethods
    {
        #region Service Methods

        /// <summary>
        /// Builds the Write response from data.Results and passes it to OnAsyncRequestComplete. Any
        /// exception while doing so goes to OnAsyncRequestError instead, so the request is answered
        /// either way.
        /// </summary>
        private void EndWrite(ServerManager.WriteAsyncRequestData data, bool doNotBlockThread)
        {
            if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall)
            {
                TraceBase<TraceServerModuleInfo>.InterfaceCall("=> ServerManager.EndWrite");
            }

            try
            {
                if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall)
                {
                    TraceBase<TraceServerModuleInfo>.InterfaceCall("TranslateResults={0}", new Variant(data.Results));
                }

                // A request the client cancelled gets no response here: neither
                // OnAsyncRequestComplete nor OnAsyncRequestError is called.
                if (data.Context.OperationStatus == StatusCodes.BadRequestCancelledByClient)
                {
                    return;
                }

                bool hasErrors = false;

                // Any non-zero status code marks the batch as having errors; the loop does not
                // stop early, but the outcome is the same.
                for (int ii = 0; ii < data.Results.Count; ii++)
                {
                    if (data.Results[ii] != 0)
                    {
                        hasErrors = true;
                    }
                }

                // Diagnostics are built only when at least one operation failed and the request
                // header asked for some operation-level diagnostics; otherwise
                // data.DiagnosticInfos keeps whatever it already held.
                if (hasErrors && (data.Context.DiagnosticsMasks & DiagnosticsMasks.OperationAll) != 0)
                {
                    data.DiagnosticInfos = new DiagnosticInfoCollection();

                    // The list stays parallel to Results, with a null for each good entry and a
                    // diagnostic for each bad one, so results [Good, Bad, Good] give [null, info,
                    // null].
                    for (int ii = 0; ii < data.Results.Count; ii++)
                    {
                        data.DiagnosticInfos.Add(null);

                        if (data.Results[ii] != 0)
                        {
                            data.DiagnosticInfos[ii] = SessionServerBase.CreateDiagnostics(data.Context, (StatusCode)data.Results[ii]);
                        }
                    }
                }

                WriteResponse response = new WriteResponse()
                {
                    Results = data.Results,
                    DiagnosticInfos = data.DiagnosticInfos
                };

                data.Incoming.Response = response;

                // doNotBlockThread is passed through unchanged from whoever called EndWrite.
                OnAsyncRequestComplete(data.Context, data.Incoming, doNotBlockThread);
            }
            catch (Exception e)
            {
                OnAsyncRequestError(data.Context, data.Incoming, doNotBlockThread, e);
            }
            finally
            {
                if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall)
                {
                    TraceBase<TraceServerModuleInfo>.InterfaceCall("<= ServerManager.EndWrite");
                }
            }
        }
        #endregion

        #region IServerMethods Members
        /// <summary>
        /// Handles the Call service.
        /// </summary>
        /// <param name="incoming">The incoming request.</param>
        private void BeginCall(IEndpointIncomingRequest incoming)
        {
            if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall)
            {
                TraceBase<TraceServerModuleInfo>.InterfaceCall("=> ServerManager.BeginCall");
            }

            // There is no catch block here, so a StatusException thrown by the checks below, or by
            // ValidateRequest, leaves this method for the caller; only the trace in finally runs.
            try
            {
                // The request is valid since the incoming object successfully translated it.
                CallRequest request = (CallRequest)incoming.Request;

                // check that there is something to do.
                if (request.MethodsToCall == null || request.MethodsToCall.Count == 0)
                {
                    throw new StatusException(StatusCodes.BadNothingToDo);
                }

                // check limits.
                if (request.MethodsToCall.Count > m_sessionLimits.MaxNodesPerMethodCall)
                {
                    // The limit counts request entries, so with MaxNodesPerMethodCall set to 10, a
                    // request with 11 entries is rejected before any method is looked up.
                    throw new StatusException(StatusCodes.BadTooManyOperations);
                }

                // display trace info
                if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall)
                {
                    TraceBase<TraceServerModuleInfo>.InterfaceCall("MethodsToCall.Count={0}", request.MethodsToCall.Count);
                    // Distinct keeps the trace short when many entries target the same object or
                    // method.
                    TraceBase<TraceServerModuleInfo>.InterfaceCall("ObjectIds={0}", new Variant(new List<NodeId>(request.MethodsToCall.Select((i) => { return i.ObjectId; }).Distinct())));
                    TraceBase<TraceServerModuleInfo>.InterfaceCall("MethodIds={0}", new Variant(new List<NodeId>(request.MethodsToCall.Select((i) => { return i.MethodId; }).Distinct())));
                }

                // Initialize context and request.
                RequestContext context = ValidateRequest(request.RequestHeader, incoming, ServiceType.Call);

                // queue start requests.
                List<MethodOperationHandle> operations = new List<MethodOperationHandle>(request.MethodsToCall.Count);

                // Every pass of the loop below adds exactly one entry, either a failure result or
                // a null placeholder, so results[ii] always belongs to MethodsToCall[ii].
                CallMethodResultCollection results = new CallMethodResultCollection(request.MethodsToCall.Count);

                // Holds one transaction per method manager, so entries handled by the same manager
                // share a single BeginCallTransaction and FinishCallTransaction pair.
                Dictionary<IMethodManager, TransactionHandle> transactions = new Dictionary<IMethodManager, TransactionHandle>();

                // data is the shared state for the whole request: it is handed to each transaction
                // as user data, comes back in OnCallComplete, and is the lock object for every
                // change to Results.
                CallAsyncRequestData data = new CallAsyncRequestData() { Context = context, Incoming = incoming, Request = request, Results = results, OperationCount = request.MethodsToCall.Count };

                // Only failures reported synchronously in this method set this flag; when it ends
                // up true, this method calls EndCall itself.
                bool operationCompleted = false;

                for (int ii = 0; ii < request.MethodsToCall.Count; ii++)
                {
                    // validate method id.
                    MethodHandle methodHandle = null;

                    // A bad status means the object and method pair could not be resolved; that
                    // entry is answered at once with the status and takes no further part.
                    StatusCode error = this.RootNodeManager.GetMethodHandle(context, request.MethodsToCall[ii].ObjectId, request.MethodsToCall[ii].MethodId, out methodHandle);

                    if (StatusCode.IsBad(error))
                    {
                        // operation failed - callback happens not in context of the application timer thread. Use some locking.
                        lock (data)
                        {
                            results.Add(new CallMethodResult() { StatusCode = (StatusCode)error });
                            // The non-short-circuit | evaluates both sides, and once the flag is
                            // true it stays true.
                            operationCompleted = (data.OperationComplete() | operationCompleted);
                        }

                        continue;
                    }

                    // check for existing transaction.
                    TransactionHandle transaction = null;

                    if (!transactions.TryGetValue(methodHandle.MethodManager, out transaction))
                    {
                        // The transaction is given the total entry count of the request, not the
                        // number of entries this manager will get, and registers OnCallComplete as
                        // the completion callback with data as its user data.
                        error = methodHandle.MethodManager.BeginCallTransaction(
                            context,
                            (uint)request.MethodsToCall.Count,
                            new CallCompleteEventHandler(OnCallComplete),
                            data,
                            out transaction);

                        // Only the current entry fails. Because nothing was stored in the
                        // dictionary, a later entry for the same manager calls
                        // BeginCallTransaction again.
                        if (StatusCode.IsBad(error))
                        {
                            lock (data)
                            {
                                results.Add(new CallMethodResult() { StatusCode = (StatusCode)error });
                                operationCompleted = (data.OperationComplete() | operationCompleted);
                            }

                            continue;
                        }

                        transactions.Add(methodHandle.MethodManager, transaction);
                    }

                    // create operation handle.
                    operations.Add(new MethodOperationHandle(methodHandle) { Index = ii, Transaction = transaction });
                    // Placeholder that OnCallComplete or a failure in the call loop replaces; a
                    // slot still null when EndCall runs is reported as BadTimeout.
                    results.Add(null);
                }

                // call methods.
                if (operations.Count > 0)
                {
                    // Operations start only after every entry is resolved, so all transactions
                    // exist before the first BeginCall.
                    for (int ii = 0; ii < operations.Count; ii++)
                    {
                        MethodOperationHandle operation = operations[ii];

                        StatusCode error = operation.MethodManager.BeginCall(operation, request.MethodsToCall[operation.Index].InputArguments);

                        if (StatusCode.IsBad(error))
                        {
                            // operation failed - callback happens not in context of the application timer thread. Use some locking.
                            lock (data)
                            {
                                // Writes at the operation's original request index, not at its
                                // position in operations.
                                results[operation.Index] = new CallMethodResult() { StatusCode = (StatusCode)error };
                                operationCompleted = (data.OperationComplete() | operationCompleted);
                            }
                        }
                    }
                }

                // finish method calls.
                foreach (KeyValuePair<IMethodManager, TransactionHandle> transaction in transactions)
                {
                    // Every opened transaction is finished once all operations have been started,
                    // including transactions whose operations all failed to start.
                    transaction.Key.FinishCallTransaction(transaction.Value);
                }

                // check whether request has already completed.
                if (operationCompleted)
                {
                    // Runs synchronously with doNotBlockThread false; when completion is instead
                    // reported through callbacks, OnCallComplete calls EndCall.
                    EndCall(data, false);
                }
            }
            finally
            {
                if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall)
                {
                    TraceBase<TraceServerModuleInfo>.InterfaceCall("<= ServerManager.BeginCall");
                }
            }
        }

        /// <summary>
        /// Called when a call completes.
        /// </summary>
        /// <param name="handle">The operation handle.</param>
        /// <param name="userData">The request data.</param>
        /// <param name="result">The result of the call.</param>
        /// <param name="doNotBlockThread">if set to <c>true</c> [do not block thread].</param>
        private void OnCallComplete(MethodOperationHandle handle, object userData, CallMethodResult result, bool doNotBlockThread)
        {
            if (TraceBase<TraceServerModuleInfo>.IncludeProgramFlow)
            {
                TraceBase<TraceServerModuleInfo>.ProgramFlow("=> ServerManager.OnCallComplete");
            }

            try
            {
                // userData is the CallAsyncRequestData that BeginCall passed to
                // BeginCallTransaction.
                ServerManager.CallAsyncRequestData data = userData as ServerManager.CallAsyncRequestData;

                bool requestComplete = false;

                // callback happens not in context of the application timer thread. Use some locking.
                lock (data)
                {
                    // handle.Index is the entry's position in the request, so the result lands in
                    // the slot BeginCall reserved for it.
                    data.Results[handle.Index] = result;
                    requestComplete = (data.OperationComplete() | requestComplete);
                }

                // EndCall runs after the lock is released, so building the response does not hold
                // the lock that other callbacks wait on.
                if (requestComplete)
                {
                    EndCall(data, doNotBlockThread);
                }
            }
            catch (Exception exception)
            {
                // Exceptions are logged and swallowed, so a failure here does not propagate into
                // the method manager that invoked the callback.
                TraceBase<TraceServerModuleInfo>.Error(exception, "Unexpected error processing OnCallComplete.");
            }
            finally
            {
                if (TraceBase<TraceServerModuleInfo>.IncludeProgramFlow)
                {
                    TraceBase<TraceServerModuleInfo>.ProgramFlow("<= ServerManager.OnCallComplete");
                }
            }
        }

        /// <summary>
        /// Ends the call.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="doNotBlockThread">if set to <c>true</c> [do not block thread].</param>
        private void EndCall(ServerManager.CallAsyncRequestData data, bool doNotBlockThread)
        {
            if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall)
            {
                TraceBase<TraceServerModuleInfo>.InterfaceCall("=> ServerManager.EndCall");
            }

            try
            {
                if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall)
                {
                    TraceBase<TraceServerModuleInfo>.InterfaceCall("CallResults={0}", new Variant(new List<StatusCode>(data.Results.Select((i) => { return i.StatusCode; }))));
                    TraceBase<TraceServerModuleInfo>.InterfaceCall("OutputArguments.Count={0}", new Variant(new List<int>(data.Results.Select((i) => { return i.OutputArguments.Count; }))));
                }

                // Same cancellation rule as EndWrite: no response is set and neither completion
                // method is called.
                if (data.Context.OperationStatus == StatusCodes.BadRequestCancelledByClient)
                {
                    return;
                }

                bool hasErrors = false;

                for (int ii = 0; ii < data.Results.Count; ii++)
                {
                    // An entry that never received a result becomes BadTimeout, so every slot is
                    // non-null before the status check and the response.
                    if (data.Results[ii] == null)
                    {
                        data.Results[ii] = new CallMethodResult() { StatusCode = StatusCodes.BadTimeout };
                    }

                    if (data.Results[ii].StatusCode != 0)
                    {
                        hasErrors = true;
                    }
                }

                // Parallel diagnostics list as in EndWrite: null for each good result, and built
                // only when the header asks for operation diagnostics.
                if (hasErrors && (data.Context.DiagnosticsMasks & DiagnosticsMasks.OperationAll) != 0)
                {
                    data.DiagnosticInfos = new DiagnosticInfoCollection();

                    for (int ii = 0; ii < data.Results.Count; ii++)
                    {
                        data.DiagnosticInfos.Add(null);

                        if (data.Results[ii].StatusCode != 0)
                        {
                            data.DiagnosticInfos[ii] = SessionServerBase.CreateDiagnostics(data.Context, data.Results[ii].StatusCode);

                            // create argument diagnostics
                            bool hasArgumentErrors = false;

                            // Argument diagnostics are rebuilt from scratch for each failed
                            // result, with one slot per entry of InputArgumentResults.
                            data.Results[ii].InputArgumentDiagnosticInfos.Clear();

                            for (int jj = 0; jj < data.Results[ii].InputArgumentResults.Count; jj++)
                            {
                                StatusCode error = data.Results[ii].InputArgumentResults[jj];

                                data.Results[ii].InputArgumentDiagnosticInfos.Add(null);

                                if (error != 0)
                                {
                                    data.Results[ii].InputArgumentDiagnosticInfos[jj] = SessionServerBase.CreateDiagnostics(data.Context, error);

                                    // hasArgumentErrors depends on whether CreateDiagnostics
                                    // returned something, not merely on a bad argument status.
                                    if (data.Results[ii].InputArgumentDiagnosticInfos[jj] != null)
                                    {
                                        hasArgumentErrors = true;
                                    }
                                }
                            }

                            // When no argument produced a diagnostic, the list is dropped:
                            // InputArgumentResults [Good, Bad] keep [null, info], while [Good,
                            // Good] end as null.
                            if (!hasArgumentErrors)
                            {
                                data.Results[ii].InputArgumentDiagnosticInfos = null;
                            }
                        }
                    }
                }

                // send response.
                CallResponse response = new CallResponse()
                {
                    Results = data.Results,
                    DiagnosticInfos = data.DiagnosticInfos
                };

                data.Incoming.Response = response;

                // The response is attached to the incoming request before completion is signalled,
                // so OnAsyncRequestComplete finds it there.
                OnAsyncRequestComplete(data.Context, data.Incoming, doNotBlockThread);
            }
            catch (Exception e)
            {
                OnAsyncRequestError(data.Context, data.Incoming, doNotBlockThread, e);
            }
            finally
            {
                if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall)
                {
                    TraceBase<TraceServerModuleInfo>.InterfaceCall("<= ServerManager.EndCall");
                }
            }
        }

        /// <summary>
        /// Checks a HistoryRead request, works out which kind of history read its details describe,
        /// and hands it to BeginHistoryReadData or BeginHistoryReadEvent. As in BeginCall, there is
        /// no catch, so each StatusException below reaches the caller.
        /// </summary>
        private void BeginHistoryRead(IEndpointIncomingRequest incoming)
        {
            if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall)
            {
                TraceBase<TraceServerModuleInfo>.InterfaceCall("=> ServerManager.BeginHistoryRead");
            }

            try
            {
                // The request is valid since the incoming object successfully translated it.
                HistoryReadRequest request = (HistoryReadRequest)incoming.Request;

                // check that there is something to do.
                if (request.NodesToRead == null || request.NodesToRead.Count == 0)
                {
                    throw new StatusException(StatusCodes.BadNothingToDo);
                }

                // display trace info
                if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall)
                {
                    TraceBase<TraceServerModuleInfo>.InterfaceCall("NodesToRead.Count={0}", request.NodesToRead.Count);
                    TraceBase<TraceServerModuleInfo>.InterfaceCall("NodeIds={0}", new Variant(new List<NodeId>(request.NodesToRead.Select((i) => { return i.NodeId; }).Distinct())));
                }

                // extract the history read details.
                HistoryReadDetails details = ExtensionObject.GetObject<HistoryReadDetails>(request.HistoryReadDetails);

                // If the details cannot be extracted as HistoryReadDetails, the whole request is
                // rejected before any node is touched.
                if (details == null)
                {
                    throw new StatusException(StatusCodes.BadHistoryOperationInvalid);
                }

                TransactionType type = TransactionType.Unknown;

                // The kind of read comes from the numeric identifier of the details' type id; each
                // case group below maps three identifiers to one transaction type.
                uint? identifier = details.TypeId.Identifier as uint?;

                switch (identifier.Value)
                {
                    // ReadRawModifiedDetails and its encodings.
                    case 647:
                    case 648:
                    case 649:
                        type = TransactionType.HistoryReadRaw;
                        break;
                    // ReadProcessedDetails and its encodings.
                    case 650:
                    case 651:
                    case 652:
                        type = TransactionType.HistoryReadProcessed;
                        break;
                    // ReadAtTimeDetails and its encodings.
                    case 653:
                    case 654:
                    case 655:
                        type = TransactionType.HistoryReadAtTime;
                        break;
                    // ReadEventDetails and its encodings.
                    case 644:
                    case 645:
                    case 646:
                        type = TransactionType.HistoryReadEvents;
                        break;
                    // Any other identifier leaves type as Unknown, which is rejected just below.
                    default:
                        break;
                }

                // This check and the details check both run before ValidateRequest, so malformed
                // details are rejected without creating a request context.
                if (type == TransactionType.Unknown)
                {
                    throw new StatusException(StatusCodes.BadHistoryOperationUnsupported);
                }

                // Initialize context and request.
                RequestContext context = ValidateRequest(request.RequestHeader, incoming, ServiceType.HistoryRead);

                // start read.
                if (type != TransactionType.HistoryReadEvents)
                {
                    // Raw, processed and at-time reads all go to BeginHistoryReadData, with type
                    // telling them apart; only event reads take the other path.
                    BeginHistoryReadData(context, incoming, request, details, type);
                    return;
                }

                BeginHistoryReadEvent(context, incoming, request, details, type);
            }
            finally
            {
                if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall)
                {
                    TraceBase<TraceServerModuleInfo>.InterfaceCall("<= ServerManager.BeginHistoryRead");
                }
            }
        }
        #endregion
    }
}
