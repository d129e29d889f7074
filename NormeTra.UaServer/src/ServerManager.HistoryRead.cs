/*
 * Serves history read and history update requests. For a read, BeginHistoryReadData or
 * BeginHistoryReadEvent checks the request, then resolves each node to the read manager that
 * serves it. Nodes that share a manager share one transaction, and each node's operation is
 * started within it. Every finished operation, whether it fails at once here or arrives later
 * through OnHistoryReadDataComplete or OnHistoryReadEventComplete, writes its slot in the shared
 * HistoryReadAsyncRequestData under a lock and calls OperationComplete. Whoever gets a true result
 * from that call runs EndHistoryRead, which fills gaps, adds diagnostics and sends the response.
 * BeginHistoryUpdate checks an update request, maps its detail type to a transaction type and
 * hands it to the event or data update path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;

using NormeTra.UaBase;
using NormeTra.UaServer.Model;





namespace NormeTra.UaServer
{
    public partial class ServerManager
    {

        #region Private Methods
      
        /// <summary>
        /// Starts a history read of data values for raw, processed or at-time reads, as picked by
        /// transactionType. Request-level checks throw a StatusException before any node is looked
        /// up. After that, each failure is recorded for its own node only. For example, with three
        /// nodes where two are served by manager A and one by manager B, two transactions are
        /// opened and three operations are started.
        /// </summary>
        private void BeginHistoryReadData(
            RequestContext context, 
            IEndpointIncomingRequest incoming, 
            HistoryReadRequest request, 
            HistoryReadDetails details, 
            TransactionType transactionType)
        {

            // check the timestamp parameter.
            if (request.TimestampsToReturn < TimestampsToReturn.Source || request.TimestampsToReturn > TimestampsToReturn.Neither)
            {
                // Any value outside the Source to Neither range fails the whole request, so no
                // per-node results exist.
                throw new StatusException(StatusCodes.BadTimestampsToReturnInvalid);                
            }

            // check the number of items in the request.
            if (request.NodesToRead.Count > m_sessionLimits.MaxNodesPerHistoryDataRead)
            {
                // The limit applies to the whole request. With a limit of 100 and 101 nodes, every
                // node fails together and none is read.
                throw new StatusException(StatusCodes.BadTooManyOperations);
            }

            // special check for the processed data details.
            if (transactionType == TransactionType.HistoryReadProcessed && details is ReadProcessedDetails)
            {
                // A processed read must carry exactly one aggregate entry per node. For example,
                // three nodes with two aggregates fails the whole request.
                ReadProcessedDetails processedDetails = details as ReadProcessedDetails;

                // check the aggregate types.
                if (request.NodesToRead.Count != processedDetails.AggregateType.Count)
                {
                    throw new StatusException(StatusCodes.BadAggregateListMismatch);
                }
            }

            // Each pass of the loop below adds exactly one entry to results: either a final result
            // or a null placeholder. This keeps results[ii] in line with NodesToRead[ii], and the
            // callbacks later overwrite the placeholders by Index.
            HistoryReadResultCollection results = new HistoryReadResultCollection(request.NodesToRead.Count);
            // Holds only the nodes that got a transaction. Index records each one's position in
            // results.
            List<HistoryDataOperationHandle> handles = new List<HistoryDataOperationHandle>(request.NodesToRead.Count);
            // Maps each read manager to its one transaction, so all nodes served by the same
            // manager join the same transaction.
            Dictionary<IHistoryReadDataManager,HistoryDataTransactionHandle> transactions = new Dictionary<IHistoryReadDataManager,HistoryDataTransactionHandle>();

            // Shared between this method and the completion callbacks. OperationCount counts every
            // node, including those resolved without a read, so completion covers all of them.
            HistoryReadAsyncRequestData data = new HistoryReadAsyncRequestData()
            {
                Context = context,
                Incoming = incoming,
                Request = request,
                Results = results,
                OperationCount = request.NodesToRead.Count
            };

            // Set once an OperationComplete call here reports completion. In that case this
            // method, not a callback, sends the response.
            bool operationComplete = false;

            // check for a request to release historical continuation points.
            for (int ii = 0; ii < request.NodesToRead.Count; ii++)
            {
                // ReleaseContinuationPoints is set for the whole request. When it is set, every
                // node takes this branch, no read is started, handles stays empty, and the
                // response is sent at the end of this method.
                if (request.ReleaseContinuationPoints)
                {
                    // The node's continuation point token is looked up in the session. A null
                    // result becomes BadNoContinuationPoints for that node.
                    HistoryContinuationPoint continuationPoint = context.Session.RestoreHistoryContinuationPoint(request.NodesToRead[ii].ContinuationPoint);

                    if (continuationPoint == null)
                    {
                        results.Add(new HistoryReadResult()
                        {
                            StatusCode = StatusCodes.BadNoContinuationPoints
                        });
                    }
                    else
                    {
                        // Only releases the point; no history is read for this node.
                        continuationPoint.Dispose();

                        results.Add(new HistoryReadResult()
                        {
                            StatusCode = StatusCodes.Good
                        });
                    }

                    // Each node settled in this loop counts as one finished operation toward
                    // OperationCount.
                    operationComplete |= data.OperationComplete();
                    continue;
                }

                // lookup the read handler to use.                
                HistoryDataHandle handle = null;

                // A bad status here is recorded for this node alone, and the loop moves on to the
                // next node.
                StatusCode statusCode = RootNodeManager.GetHistoryDataHandle(
                    context,
                    request.NodesToRead[ii].NodeId,
                    out handle);

                if (StatusCode.IsBad(statusCode))
                {
                    results.Add(new HistoryReadResult() { StatusCode = statusCode });
                    operationComplete |= data.OperationComplete();
                    continue;
                }

                // check for an existing transaction.
                HistoryDataTransactionHandle transaction = null;

                // The first node for a manager opens its transaction, and later nodes for that
                // manager reuse it. The transaction is given the full node count of the request,
                // plus the completion callback and data as its callback state.
                if (!transactions.TryGetValue(handle.ReadManager, out transaction))
                {
                    statusCode = handle.ReadManager.BeginHistoryReadDataTransaction(
                        context,
                        (uint)request.NodesToRead.Count,
                        request.TimestampsToReturn,
                        transactionType,
                        details,
                        new HistoryReadDataCompleteEventHandler(OnHistoryReadDataComplete),
                        data,
                        out transaction);

                    // A failed open leaves the manager out of the dictionary, so the next node
                    // served by the same manager tries to open a transaction again.
                    if (StatusCode.IsBad(statusCode))
                    {
                        results.Add(new HistoryReadResult() { StatusCode = statusCode });
                        operationComplete |= data.OperationComplete();
                        continue;
                    }

                    transactions.Add(handle.ReadManager, transaction);
                }

                // save the handle for the operation.
                handles.Add(new HistoryDataOperationHandle(handle) { Index = ii, Transaction = transaction });

                // add a placeholder to the results.
                results.Add(null);            
            }

            // Operations start only after every transaction has been opened, so each handle
            // already carries its transaction.
            if (handles.Count > 0)
            {
                // read the history.
                for (int ii = 0; ii < handles.Count; ii++)
                {
                    HistoryDataOperationHandle handle = handles[ii];

                    // BadNotSupported stays in place for any transaction type the switch does not
                    // handle, which fails that node at once.
                    StatusCode statusCode = StatusCodes.BadNotSupported;

                    switch (transactionType)
                    {
                        case TransactionType.HistoryReadRaw:
                        {
                            // Gets the node's original request item through handle.Index, because
                            // handles skips nodes that failed earlier.
                            statusCode = handle.ReadManager.BeginHistoryReadRaw(
                                handles[ii],
                                request.NodesToRead[handle.Index]);

                            break;
                        }

                        case TransactionType.HistoryReadProcessed:
                        {
                            statusCode = handle.ReadManager.BeginHistoryReadProcessed(
                                handles[ii],
                                request.NodesToRead[handle.Index]);

                            break;
                        }

                        case TransactionType.HistoryReadAtTime:
                        {
                            statusCode = handle.ReadManager.BeginHistoryReadAtTime(
                                handles[ii],
                                request.NodesToRead[handle.Index]);

                            break;
                        }
                    }

                    // update the results.
                    if (StatusCode.IsBad(statusCode))
                    {
                        // Callbacks for operations started earlier may already be writing results
                        // concurrently, so this write and the completion count share their lock on
                        // data.
                        lock (data)
                        {
                            results[handle.Index] = new HistoryReadResult() { StatusCode = statusCode };
                            operationComplete |= data.OperationComplete();
                        }
                    }
                }
            }

            // mark the transactions as 100% populated.
            foreach (KeyValuePair<IHistoryReadDataManager, HistoryDataTransactionHandle> item in transactions)
            {
                // Runs only after every operation has been started, and runs for each opened
                // transaction whether or not its operations failed.
                item.Key.FinishHistoryReadDataTransaction(item.Value);
            }

            // finish off the request if complete.
            if (operationComplete)
            {
                // Reached when the last operation finished on this path, whether by release,
                // lookup failure or start failure, rather than in a callback.
                EndHistoryRead(data, false);
            }
        }

        /// <summary>
        /// Starts an asynchronous HistoryReadEvent operation.
        /// </summary>
        private void BeginHistoryReadEvent(
            RequestContext context,
            IEndpointIncomingRequest incoming,
            HistoryReadRequest request,
            HistoryReadDetails details,
            TransactionType transactionType)
        {

            // check the timestamp parameter.
            if (request.TimestampsToReturn < TimestampsToReturn.Source || request.TimestampsToReturn > TimestampsToReturn.Neither)
            {
                throw new StatusException(StatusCodes.BadTimestampsToReturnInvalid);
            }

            // check the number of items in the request.
            if (request.NodesToRead.Count > m_sessionLimits.MaxNodesPerHistoryEventRead)
            {
                // Event reads use their own per-session node limit. Unlike the data path, they
                // have no aggregate check.
                throw new StatusException(StatusCodes.BadTooManyOperations);
            }

            HistoryReadResultCollection results = new HistoryReadResultCollection(request.NodesToRead.Count);
            List<HistoryEventOperationHandle> handles = new List<HistoryEventOperationHandle>(request.NodesToRead.Count);
            // As in the data path, this keeps one transaction per event read manager.
            Dictionary<IHistoryReadEventManager, HistoryEventTransactionHandle> transactions = new Dictionary<IHistoryReadEventManager, HistoryEventTransactionHandle>();

            // Same shared completion state as the data path, with OperationCount equal to the node
            // count.
            HistoryReadAsyncRequestData data = new HistoryReadAsyncRequestData()
            {
                Context = context,
                Incoming = incoming,
                Request = request,
                Results = results,
                OperationCount = request.NodesToRead.Count
            };

            bool operationComplete = false;

            // check for a request to release historical continuation points.
            for (int ii = 0; ii < request.NodesToRead.Count; ii++)
            {
                // When this is set, every node only releases its continuation point and no event
                // read is started.
                if (request.ReleaseContinuationPoints)
                {
                    HistoryContinuationPoint continuationPoint = context.Session.RestoreHistoryContinuationPoint(request.NodesToRead[ii].ContinuationPoint);

                    if (continuationPoint == null)
                    {
                        results.Add(new HistoryReadResult()
                        {
                            StatusCode = StatusCodes.BadNoContinuationPoints
                        });
                    }
                    else
                    {
                        continuationPoint.Dispose();

                        results.Add(new HistoryReadResult()
                        {
                            StatusCode = StatusCodes.Good
                        });
                    }

                    operationComplete |= data.OperationComplete();
                    continue;
                }

                // lookup the read handler to use.                
                HistoryEventHandle handle = null;

                // Resolves the node to an event handle. A bad status fails only this node.
                StatusCode statusCode = RootNodeManager.GetHistoryEventHandle(
                    context,
                    request.NodesToRead[ii].NodeId,
                    out handle);

                if (StatusCode.IsBad(statusCode))
                {
                    results.Add(new HistoryReadResult() { StatusCode = statusCode });
                    operationComplete |= data.OperationComplete();
                    continue;
                }

                // check for an existing transaction.
                HistoryEventTransactionHandle transaction = null;

                if (!transactions.TryGetValue(handle.ReadManager, out transaction))
                {
                    // The details are cast to ReadEventDetails. Unlike the data path, no
                    // TimestampsToReturn is passed to the transaction.
                    statusCode = handle.ReadManager.BeginHistoryReadEventTransaction(
                        context,
                        (uint)request.NodesToRead.Count,
                        transactionType,
                        (ReadEventDetails)details,
                        new HistoryReadEventCompleteEventHandler(OnHistoryReadEventComplete),
                        data,
                        out transaction);

                    // A manager whose open failed is not stored, so its next node retries the
                    // open.
                    if (StatusCode.IsBad(statusCode))
                    {
                        results.Add(new HistoryReadResult() { StatusCode = statusCode });
                        operationComplete |= data.OperationComplete();
                        continue;
                    }

                    transactions.Add(handle.ReadManager, transaction);
                }

                // save the handle for the operation.
                handles.Add(new HistoryEventOperationHandle(handle) { Index = ii, Transaction = transaction });

                // add a placeholder to the results.
                results.Add(null);
            }

            if (handles.Count > 0)
            {
                // read the history.
                for (int ii = 0; ii < handles.Count; ii++)
                {
                    HistoryEventOperationHandle handle = handles[ii];

                    // Every event operation goes through the same begin call whatever the
                    // transaction type, so there is no switch here.
                    StatusCode statusCode = handle.ReadManager.BeginHistoryReadEvent(
                        handles[ii],
                        request.NodesToRead[handle.Index]);
                    
                    // update the results.
                    if (StatusCode.IsBad(statusCode))
                    {
                        // Locked for the same reason as on the data path: earlier operations may
                        // be completing concurrently.
                        lock (data)
                        {
                            results[handle.Index] = new HistoryReadResult() { StatusCode = statusCode };
                            operationComplete |= data.OperationComplete();
                        }
                    }
                }
            }

            // mark the transactions as 100% populated.
            foreach (KeyValuePair<IHistoryReadEventManager, HistoryEventTransactionHandle> item in transactions)
            {
                // Called for each opened transaction only after all event operations have been
                // started.
                item.Key.FinishHistoryReadEventTransaction(item.Value);
            }

            // finish off the request if complete.
            if (operationComplete)
            {
                EndHistoryRead(data, false);
            }
        }

        /// <summary>
        /// Runs once for each data operation a read manager finishes. It stores the result at the
        /// operation's Index and sends the response if this was the last pending operation.
        /// Exceptions are traced and not rethrown, so they do not reach the manager that made the
        /// call.
        /// </summary>
        private void OnHistoryReadDataComplete(
            HistoryDataOperationHandle operationHandle,
            object callbackData, 
            HistoryReadResult result,
            bool doNotBlockThread)
        {
            if (TraceBase<TraceServerModuleInfo>.IncludeProgramFlow) { TraceBase<TraceServerModuleInfo>.ProgramFlow("=> ServerManager.OnHistoryReadComplete"); };



            try
            {
                // callbackData is the HistoryReadAsyncRequestData passed when the transaction was
                // opened.
                HistoryReadAsyncRequestData data = callbackData as HistoryReadAsyncRequestData;

                bool operationComplete = false;

                // Serializes with other callbacks and with the begin method's own failure updates,
                // so the result write and the completion count act as one step.
                lock (data)
                {
                    data.Results[operationHandle.Index] = result;
                    operationComplete |= data.OperationComplete();
                }

                if (operationComplete)
                {
                    // EndHistoryRead is called outside the lock. doNotBlockThread is passed
                    // through from the manager.
                    EndHistoryRead(data, doNotBlockThread);
                }
                    
            }
            catch (Exception e)
            {
                TraceBase<TraceServerModuleInfo>.Error(e, "Unexpected error processing OnHistoryReadComplete.");
            }
            finally
            {
                if (TraceBase<TraceServerModuleInfo>.IncludeProgramFlow) { TraceBase<TraceServerModuleInfo>.ProgramFlow("<= ServerManager.OnHistoryReadComplete"); };
            }
        }

        /// <summary>
        /// Called when the read operation is complete.
        /// </summary>
        private void OnHistoryReadEventComplete(
            HistoryEventOperationHandle operationHandle,
            object callbackData,
            HistoryReadResult result,
            bool doNotBlockThread)
        {
            if (TraceBase<TraceServerModuleInfo>.IncludeProgramFlow) { TraceBase<TraceServerModuleInfo>.ProgramFlow("=> ServerManager.OnHistoryReadEventComplete"); };

            try
            {
                HistoryReadAsyncRequestData data = callbackData as HistoryReadAsyncRequestData;

                bool operationComplete = false;

                lock (data)
                {
                    // Overwrites the null placeholder left for this node when the operation was
                    // started.
                    data.Results[operationHandle.Index] = result;
                    operationComplete |= data.OperationComplete();
                }

                if (operationComplete)
                {
                    EndHistoryRead(data, doNotBlockThread);
                }
            }
            catch (Exception e)
            {
                TraceBase<TraceServerModuleInfo>.Error(e, "Unexpected error processing OnHistoryReadEventComplete.");
            }
            finally
            {
                if (TraceBase<TraceServerModuleInfo>.IncludeProgramFlow) { TraceBase<TraceServerModuleInfo>.ProgramFlow("<= ServerManager.OnHistoryReadEventComplete"); }
            }
        }

        /// <summary>
        /// Builds and sends the HistoryRead response once every operation has been counted.
        /// Exceptions are passed to OnAsyncRequestError instead of being thrown to the caller.
        /// </summary>
        private void EndHistoryRead(HistoryReadAsyncRequestData data, bool doNotBlockThread)
        {
            if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall) { TraceBase<TraceServerModuleInfo>.InterfaceCall("=> ServerManager.EndHistoryRead"); };

            try
            {
                // Null placeholders are skipped so the trace does not dereference them.
                if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall) { TraceBase<TraceServerModuleInfo>.InterfaceCall("HistoryReadResults={0}", new Variant(new List<StatusCode>(data.Results.Where(i => i != null).Select(i => i.StatusCode)))); }

                // check if the request has already been aborted.
                if (data.Context.OperationStatus == StatusCodes.BadRequestCancelledByClient)
                {
                    // If the client cancelled the request, no response is built or sent here.
                    return;
                }


                // verify partial success and populate default values in null entries.
                bool operationFailed = false;

                for (int ii = 0; ii < data.Results.Count; ii++)
                {
                    if (data.Results[ii] == null)
                    {
                        // Any slot still null gets BadTimeout, so the response never contains a
                        // null result.
                        data.Results[ii] = new HistoryReadResult() { StatusCode = StatusCodes.BadTimeout };
                    }

                    // Any status other than exactly Good marks the request as partly failed, which
                    // is what allows diagnostics below.
                    if (data.Results[ii].StatusCode != StatusCodes.Good)
                    {
                        operationFailed = true;
                    }
                }

                // populate diagnostics info.
                if (operationFailed && (data.Context.DiagnosticsMasks & DiagnosticsMasks.OperationAll) != 0)
                {
                    // Diagnostics are built only when something failed and the client asked for
                    // operation-level diagnostics. The list has one entry per result, null where
                    // the result is Good. For example, results Good, BadTimeout give diagnostics
                    // null, info.
                    data.DiagnosticInfos = new DiagnosticInfoCollection();

                    for (int ii = 0; ii < data.Results.Count; ii++)
                    {
                        data.DiagnosticInfos.Add(null);

                        if (data.Results[ii].StatusCode != StatusCodes.Good)
                        {
                            data.DiagnosticInfos[ii] = CreateDiagnostics(data.Context, data.Results[ii].StatusCode);
                        }
                    }
                }

                // fill in response.
                HistoryReadResponse response = new HistoryReadResponse();
                response.Results = data.Results;
                response.DiagnosticInfos = data.DiagnosticInfos;
                
                // The response is attached to the incoming request before OnAsyncRequestComplete
                // is told the request is complete.
                data.Incoming.Response = response;

                // send response.
                OnAsyncRequestComplete(data.Context, data.Incoming, doNotBlockThread);
            }
            catch (Exception e)
            {
                OnAsyncRequestError(
                    data.Context,
                    data.Incoming,
                    doNotBlockThread,
                    e);
            }
            finally
            {
                if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall) { TraceBase<TraceServerModuleInfo>.InterfaceCall("<= ServerManager.EndHistoryRead"); };
            }
        }

        /// <summary>
        /// Checks a HistoryUpdate request and routes it. The request needs at least one detail, no
        /// more than the session's data update limit, and a single detail type shared by all
        /// entries. That type id must be a numeric id in namespace 0 that names a known update or
        /// delete kind. Checks that fail throw a StatusException, which goes to the caller after
        /// the trace in finally.
        /// </summary>
        private void BeginHistoryUpdate(IEndpointIncomingRequest incoming)
        {
            if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall) { TraceBase<TraceServerModuleInfo>.InterfaceCall("=> ServerManager.BeginHistoryUpdate"); };

            try
            {
                
                // check parameters.
                HistoryUpdateRequest request = (HistoryUpdateRequest)incoming.Request;

                // A null or empty detail list is refused as BadNothingToDo before anything else is
                // checked.
                if (request.HistoryUpdateDetails == null || request.HistoryUpdateDetails.Count == 0)
                {
                    throw new StatusException(StatusCodes.BadNothingToDo);
                }

                // The data update limit is applied to every update kind, events included.
                if (request.HistoryUpdateDetails.Count > m_sessionLimits.MaxNodesPerHistoryDataUpdate)
                {
                    throw new StatusException(StatusCodes.BadTooManyOperations);
                }

                if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall) { TraceBase<TraceServerModuleInfo>.InterfaceCall("HistoryUpdateDetails.Count={0}", request.HistoryUpdateDetails.Count); }
                
                // verify that all of the update details are the same.
                ExpandedNodeId requestTypeId = null;

                // The first detail sets the expected type, and any later detail with a different
                // type fails the whole request. For example, UpdateDataDetails followed by
                // DeleteAtTimeDetails gives BadHistoryOperationInvalid.
                for (int ii = 0; ii < request.HistoryUpdateDetails.Count; ii++)
                {
                    if (requestTypeId == null)
                    {
                        requestTypeId = request.HistoryUpdateDetails[ii].TypeId;
                        continue;
                    }

                    if (requestTypeId != request.HistoryUpdateDetails[ii].TypeId)
                    {
                        throw new StatusException(StatusCodes.BadHistoryOperationInvalid);
                    }
                }

                // extract the request type id.
                uint? requestTypeIdenitifier = requestTypeId.Identifier as uint?;

                // Only a numeric identifier in namespace 0 that is not absolute can match the
                // DataTypes constants below.
                if (requestTypeId.NamespaceIndex != 0 || requestTypeId.IsAbsolute || requestTypeIdenitifier == null)
                {
                    throw new StatusException(StatusCodes.BadHistoryOperationInvalid);
                }

                // check for supported request type.
                TransactionType transactionType = TransactionType.Unknown;

                // Each kind is accepted under three ids: its data type id and its default binary
                // and XML encoding ids.
                switch (requestTypeIdenitifier.Value)
                {
                    case DataTypes.UpdateDataDetails:
                    case DataTypes.UpdateDataDetails_Encoding_DefaultBinary:
                    case DataTypes.UpdateDataDetails_Encoding_DefaultXml:
                    {
                        transactionType = TransactionType.HistoryUpdateData;
                        break;
                    }

                    case DataTypes.UpdateEventDetails:
                    case DataTypes.UpdateEventDetails_Encoding_DefaultBinary:
                    case DataTypes.UpdateEventDetails_Encoding_DefaultXml:
                    {
                        transactionType = TransactionType.HistoryUpdateEvents;
                        break;
                    }

                    case DataTypes.DeleteRawModifiedDetails:
                    case DataTypes.DeleteRawModifiedDetails_Encoding_DefaultBinary:
                    case DataTypes.DeleteRawModifiedDetails_Encoding_DefaultXml:
                    {
                        transactionType = TransactionType.HistoryDeleteRaw;
                        break;
                    }

                    case DataTypes.DeleteAtTimeDetails:
                    case DataTypes.DeleteAtTimeDetails_Encoding_DefaultBinary:
                    case DataTypes.DeleteAtTimeDetails_Encoding_DefaultXml:
                    {
                        transactionType = TransactionType.HistoryDeleteAtTime;
                        break;
                    }

                    case DataTypes.DeleteEventDetails:
                    case DataTypes.DeleteEventDetails_Encoding_DefaultBinary:
                    case DataTypes.DeleteEventDetails_Encoding_DefaultXml:
                    {
                        transactionType = TransactionType.HistoryDeleteEvents;
                        break;
                    }

                    case DataTypes.UpdateStructureDataDetails:
                    case DataTypes.UpdateStructureDataDetails_Encoding_DefaultBinary:
                    case DataTypes.UpdateStructureDataDetails_Encoding_DefaultXml:
                    {
                        transactionType = TransactionType.HistoryUpdateStructured;
                        break;
                    }
                }

                // A valid numeric id that matches no case stays Unknown and is reported as
                // unsupported rather than invalid.
                if (transactionType == TransactionType.Unknown)
                {
                    throw new StatusException(StatusCodes.BadHistoryOperationUnsupported);
                }

                // validate the request header.
                RequestContext context = ValidateRequest(request.RequestHeader, incoming, ServiceType.HistoryUpdate);


                // process the events in separate calls.
                if (transactionType == TransactionType.HistoryUpdateEvents || transactionType == TransactionType.HistoryDeleteEvents)
                {
                    // Event updates and event deletes go to the event path. Every other kind,
                    // meaning data, raw delete, at-time delete and structured updates, falls
                    // through to the data path.
                    BeginHistoryUpdateEvent(context, incoming, request, transactionType);
                    return;
                }
                
                // process the data in separate calls.
                BeginHistoryUpdateData(context, incoming, request, transactionType);
            }
            finally
            {
                if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall) { TraceBase<TraceServerModuleInfo>.InterfaceCall("<= ServerManager.BeginHistoryUpdate"); }
            }
        }
        #endregion
    }
}
