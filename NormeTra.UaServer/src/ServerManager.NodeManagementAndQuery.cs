/*
 * Implements the server's node-management and query services, event reporting, and helpers for
 * validating requests and translating errors. DeleteNodes, AddReferences and DeleteReferences all
 * follow one pattern. Each rejects an empty or oversized batch, gets a RequestContext from
 * ValidateRequest, passes every item to RootNodeManager and collects one status per item.
 * QueryFirst and QueryNext are asynchronous. The Begin method validates the request, then builds
 * or restores a QueryContinuationPoint and starts the query through its QueryManager. The matching
 * private callback later saves any remaining continuation point in the session and sends the
 * response. ValidateRequest must run before any per-item work, because it produces the context
 * that every later call receives.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NormeTra.UaBase;

namespace NormeTra.UaServer
{
    /// <summary>
    /// Manages the server endpoint and services.
    /// </summary>
    public partial class ServerManager : SessionServerBase, IServerMethods, IServerConfigurationMethods, Model.ITraceObjectMethods
    {
        #region IServerMethods Members

        /// <summary>
        /// Deletes nodes from the server address space.
        /// </summary>
        public override ResponseHeader DeleteNodes(
            RequestHeader requestHeader,
            DeleteNodesItemCollection nodesToDelete,
            out StatusCodeCollection results,
            out DiagnosticInfoCollection diagnosticInfos)
        {
            // The out parameters are cleared first, so they hold null whenever an exception leaves
            // the method before the results collection is built.
            results = null;
            diagnosticInfos = null;

            // The entry trace is written only when interface-call tracing is switched on.
            if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall)
            {
                TraceBase<TraceServerModuleInfo>.InterfaceCall("=> ServerManager.DeleteNodes");
            }

            // A null or empty batch is rejected as a whole with BadNothingToDo before any context
            // exists. This throw sits outside the try block below, so it reaches the caller
            // instead of going through OnRequestError.
            if (nodesToDelete == null || nodesToDelete.Count == 0)
            {
                throw new StatusException(StatusCodes.BadNothingToDo);
            }

            // The batch limit comes from the session limits. For example, with
            // MaxNodesPerNodeManagement at 1000, a request of 1001 items fails entirely and no
            // node is deleted.
            if (nodesToDelete.Count > m_sessionLimits.MaxNodesPerNodeManagement)
            {
                throw new StatusException(StatusCodes.BadTooManyOperations);
            }

            // The distinct node ids are gathered only when tracing is on, so the LINQ pass and
            // list copy cost nothing otherwise.
            if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall)
            {
                TraceBase<TraceServerModuleInfo>.InterfaceCall("NodesToDelete.Count={0}", nodesToDelete.Count);
                TraceBase<TraceServerModuleInfo>.InterfaceCall(
                    "NodeIds={0}",
                    new Variant(new List<NodeId>(nodesToDelete.Select(i => i.NodeId).Distinct())));
            }

            // process request.
            RequestContext context = ValidateRequest(requestHeader, null, ServiceType.DeleteNodes);

            // Exceptions from ValidateRequest happen before this try and propagate to the caller.
            // From here on, any error that escapes the loop is turned into the response header by
            // OnRequestError.
            try
            {
                // The collection is sized to the request so that results line up with
                // nodesToDelete index by index.
                results = new StatusCodeCollection(nodesToDelete.Count);

                foreach (DeleteNodesItem item in nodesToDelete)
                {
                    // Each item has its own try, so a failing delete becomes that item's status
                    // and the remaining items are still processed. Either path adds exactly one
                    // entry per item.
                    try
                    {
                        // The item's node id and DeleteTargetReferences flag go to
                        // RootNodeManager.DeleteNode unchanged, together with the validated
                        // context.
                        StatusCode status = RootNodeManager.DeleteNode(context, item.NodeId, item.DeleteTargetReferences);
                        results.Add(status);
                    }
                    catch (Exception e)
                    {
                        // The exception is converted into a StatusCode, so the client sees a
                        // per-item failure instead of a failed request.
                        results.Add(new StatusCode(e));
                    }
                }

                // Diagnostics are derived from the finished results, so this call must come after
                // the loop.
                diagnosticInfos = UpdateDiagnostics(context, results);

                // On success the response header comes from OnRequestComplete, and the per-item
                // outcomes travel in the out parameters.
                return OnRequestComplete(context);
            }
            catch (Exception e)
            {
                // Errors outside the per-item try become the response header, while results may
                // already be partly filled.
                return OnRequestError(context, e);
            }
            finally
            {
                // Because this trace sits in finally, it is written on both the success path and
                // the OnRequestError path.
                if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall)
                {
                    TraceBase<TraceServerModuleInfo>.InterfaceCall("<= ServerManager.DeleteNodes");
                }
            }
        }

        /// <summary>
        /// Adds references to the server address space.
        /// </summary>
        public override ResponseHeader AddReferences(
            RequestHeader requestHeader,
            AddReferencesItemCollection referencesToAdd,
            out StatusCodeCollection results,
            out DiagnosticInfoCollection diagnosticInfos)
        {
            // Both out parameters start as null, so an early throw leaves them unset for the
            // caller.
            results = null;
            diagnosticInfos = null;

            if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall)
            {
                // The entry trace is written only when interface-call tracing is enabled.
                TraceBase<TraceServerModuleInfo>.InterfaceCall("=> ServerManager.AddReferences");
            }

            // An empty or null list fails the whole request with BadNothingToDo before any context
            // is created.
            if (referencesToAdd == null || referencesToAdd.Count == 0)
            {
                throw new StatusException(StatusCodes.BadNothingToDo);
            }

            // AddReferences reuses the MaxNodesPerNodeManagement limit to bound its batch size.
            if (referencesToAdd.Count > m_sessionLimits.MaxNodesPerNodeManagement)
            {
                throw new StatusException(StatusCodes.BadTooManyOperations);
            }

            // Distinct source ids and target ids are traced as separate lists; the target ids are
            // ExpandedNodeId values.
            if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall)
            {
                TraceBase<TraceServerModuleInfo>.InterfaceCall(
                    "ReferencesToAdd.Count={0}",
                    referencesToAdd.Count);

                TraceBase<TraceServerModuleInfo>.InterfaceCall(
                    "SourceNodeIds={0}",
                    new Variant(new List<NodeId>(referencesToAdd.Select(i => i.SourceNodeId).Distinct())));

                TraceBase<TraceServerModuleInfo>.InterfaceCall(
                    "TargetNodeIds={0}",
                    new Variant(new List<ExpandedNodeId>(referencesToAdd.Select(i => i.TargetNodeId).Distinct())));
            }

            // process request.
            RequestContext context = ValidateRequest(requestHeader, null, ServiceType.AddReferences);

            // ValidateRequest has already run outside this try, so only per-item processing and
            // response assembly are covered here.
            try
            {
                // One slot is reserved per requested reference, matching the input order.
                results = new StatusCodeCollection(referencesToAdd.Count);

                foreach (AddReferencesItem item in referencesToAdd)
                {
                    try
                    {
                        // Items are checked in the order source, then reference type, then target.
                        // The first null id decides the status, and the item is skipped without
                        // calling the node manager. For example, an item with both a null source
                        // and a null target reports only BadSourceNodeIdInvalid.
                        if (NodeId.IsNull(item.SourceNodeId))
                        {
                            results.Add(StatusCodes.BadSourceNodeIdInvalid);
                            continue;
                        }

                        // A null ReferenceTypeId is reported with BadTargetNodeIdInvalid, the same
                        // code used for a null target.
                        if (NodeId.IsNull(item.ReferenceTypeId))
                        {
                            results.Add(StatusCodes.BadTargetNodeIdInvalid);
                            continue;
                        }

                        if (NodeId.IsNull(item.TargetNodeId))
                        {
                            results.Add(StatusCodes.BadTargetNodeIdInvalid);
                            continue;
                        }

                        // The item's IsForward flag is passed negated, and the last argument is
                        // always false for this service. DeleteReferences passes the item's
                        // DeleteBidirectional in that position instead.
                        StatusCode status = RootNodeManager.AddReference(
                            context,
                            item.SourceNodeId,
                            item.ReferenceTypeId,
                            !item.IsForward,
                            item.TargetNodeId,
                            false);

                        results.Add(status);
                    }
                    catch (Exception e)
                    {
                        // A thrown exception becomes this item's status, and the loop continues
                        // with the next reference.
                        results.Add(new StatusCode(e));
                    }
                }

                // Diagnostics are computed once, after every item has a status.
                diagnosticInfos = UpdateDiagnostics(context, results);

                // The completed request produces the response header through OnRequestComplete.
                return OnRequestComplete(context);
            }
            catch (Exception e)
            {
                // Failures outside the per-item handling are converted into the response header
                // here.
                return OnRequestError(context, e);
            }
            finally
            {
                // The exit trace runs on every path that gets past the initial checks.
                if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall)
                {
                    TraceBase<TraceServerModuleInfo>.InterfaceCall("<= ServerManager.AddReferences");
                }
            }
        }

        /// <summary>
        /// Deletes references from the server address space.
        /// </summary>
        public override ResponseHeader DeleteReferences(
            RequestHeader requestHeader,
            DeleteReferencesItemCollection referencesToDelete,
            out StatusCodeCollection results,
            out DiagnosticInfoCollection diagnosticInfos)
        {
            // The outputs are nulled first so they are defined even if validation throws.
            results = null;
            diagnosticInfos = null;

            if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall)
            {
                TraceBase<TraceServerModuleInfo>.InterfaceCall("=> ServerManager.DeleteReferences");
            }

            // A missing or empty list is rejected up front with BadNothingToDo.
            if (referencesToDelete == null || referencesToDelete.Count == 0)
            {
                throw new StatusException(StatusCodes.BadNothingToDo);
            }

            // The same per-session MaxNodesPerNodeManagement limit bounds this batch.
            if (referencesToDelete.Count > m_sessionLimits.MaxNodesPerNodeManagement)
            {
                throw new StatusException(StatusCodes.BadTooManyOperations);
            }

            // Source and target id lists are only materialised when tracing is active.
            if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall)
            {
                TraceBase<TraceServerModuleInfo>.InterfaceCall("NodesToDelete.Count={0}", referencesToDelete.Count);

                TraceBase<TraceServerModuleInfo>.InterfaceCall(
                    "SourceNodeIds={0}",
                    new Variant(new List<NodeId>(referencesToDelete.Select(i => i.SourceNodeId).Distinct())));

                TraceBase<TraceServerModuleInfo>.InterfaceCall(
                    "TargetNodeIds={0}",
                    new Variant(
                        new List<ExpandedNodeId>(
                            referencesToDelete.Select(i => i.TargetNodeId).Distinct())));
            }

            // process request.
            RequestContext context = ValidateRequest(requestHeader, null, ServiceType.DeleteReferences);

            // Per-item work and response assembly run inside this try, so their failures go to
            // OnRequestError.
            try
            {
                // The results collection is preallocated to the number of requested deletions.
                results = new StatusCodeCollection(referencesToDelete.Count);

                foreach (DeleteReferencesItem item in referencesToDelete)
                {
                    try
                    {
                        // The same null checks as in AddReferences apply, in the same order, with
                        // the same status codes.
                        if (NodeId.IsNull(item.SourceNodeId))
                        {
                            results.Add(StatusCodes.BadSourceNodeIdInvalid);
                            continue;
                        }

                        if (NodeId.IsNull(item.ReferenceTypeId))
                        {
                            results.Add(StatusCodes.BadTargetNodeIdInvalid);
                            continue;
                        }

                        if (NodeId.IsNull(item.TargetNodeId))
                        {
                            results.Add(StatusCodes.BadTargetNodeIdInvalid);
                            continue;
                        }

                        // The argument layout matches AddReferences, including the negated
                        // IsForward flag. Here the last argument carries the item's
                        // DeleteBidirectional flag.
                        StatusCode status = RootNodeManager.DeleteReference(
                            context,
                            item.SourceNodeId,
                            item.ReferenceTypeId,
                            !item.IsForward,
                            item.TargetNodeId,
                            item.DeleteBidirectional);

                        results.Add(status);
                    }
                    catch (Exception e)
                    {
                        // An exception is recorded as this item's status, and processing moves on
                        // to the next item.
                        results.Add(new StatusCode(e));
                    }
                }

                // Diagnostics are built from the completed results list.
                diagnosticInfos = UpdateDiagnostics(context, results);

                // The response header for the successful request comes from OnRequestComplete.
                return OnRequestComplete(context);
            }
            catch (Exception e)
            {
                // Unexpected failures become the returned response header.
                return OnRequestError(context, e);
            }
            finally
            {
                // The exit trace runs in finally, so it is written whether the method returns
                // normally or through OnRequestError.
                if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall)
                {
                    TraceBase<TraceServerModuleInfo>.InterfaceCall("<= ServerManager.DeleteReferences");
                }
            }
        }

        /// <summary>
        /// The base version always yields a null handle and BadNotImplemented. BeginQueryFirst
        /// therefore throws at this step unless a subclass overrides this method to supply a
        /// QueryHandle for the resolved view.
        /// </summary>
        protected virtual StatusCode GetQueryHandle(RequestContext context, ViewHandle viewHandle, out QueryHandle handle)
        {
            handle = null;
            return StatusCodes.BadNotImplemented;
        }


        /// <summary>
        /// Begins the process to query the first set of nodes.
        /// </summary>
        public virtual void BeginQueryFirst(
            IEndpointIncomingRequest incoming)
        {
            // Unlike the synchronous services, entry and exit are traced here without checking
            // IncludeInterfaceCall.
            TraceBase<TraceServerModuleInfo>.InterfaceCall("=> ServerManager.BeginQueryFirst");

            // There is no catch block, so validation and startup failures propagate to the caller
            // as exceptions, and only the exit trace in finally runs.
            try
            {
                #region Validation and Extracting Into Useful Parameters
                // The cast requires the incoming request to be a QueryFirstRequest; any other type
                // raises InvalidCastException.
                QueryFirstRequest request = (QueryFirstRequest)incoming.Request;

                // At least one node type description is required before any context is created.
                if (request.NodeTypes == null || request.NodeTypes.Count == 0)
                {
                    throw new StatusException(StatusCodes.BadNothingToDo);
                }

                // The distinct type definition ids are gathered only when tracing is enabled.
                if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall)
                {
                    TraceBase<TraceServerModuleInfo>.InterfaceCall("NodeTypes.Count={0}", request.NodeTypes.Count);
                    TraceBase<TraceServerModuleInfo>.InterfaceCall(
                        "NodeIds={0}",
                        new Variant(
                            new List<ExpandedNodeId>(request.NodeTypes.Select(i => i.TypeDefinitionNode).Distinct())));
                }

                // process request.
                RequestContext context = ValidateRequest(request.RequestHeader, incoming, ServiceType.QueryFirst);

                // The view in the request is resolved to a handle first. A bad status stops the
                // query before any query handle is requested.
                ViewHandle viewHandle = null;

                {
                    var result = RootNodeManager.GetViewHandle(context, request.View, out viewHandle);

                    if (StatusCode.IsBad(result))
                    {
                        throw new StatusException(result);
                    }
                }

                // The query handle is obtained for the resolved view, using the virtual
                // GetQueryHandle.
                QueryHandle queryHandle = null;
                {
                    var result = GetQueryHandle(context, viewHandle, out queryHandle);
                    if (StatusCode.IsBad(result))
                    {
                        throw new StatusException(result);
                    }
                }

                // The continuation point carries everything the query needs across calls: the view
                // and query handle, plus the request's node types, filter and result limits.
                // BeginQueryNext later restores this same object from the session.
                QueryContinuationPoint continuationPoint = new QueryContinuationPoint()
                {
                    ViewToQuery = viewHandle,
                    QueryHandle = queryHandle,
                    NodeTypes = request.NodeTypes,
                    Filter = request.Filter,
                    MaxDataSetsToReturn = request.MaxDataSetsToReturn,
                    MaxReferencesToReturn = request.MaxReferencesToReturn,
                };

                // The context and the incoming request reach the callback only through this
                // object, passed as the untyped callbackData. The release flag given to BeginQuery
                // below is false for a first query.
                QueryAsyncRequestData callbackData = new QueryAsyncRequestData
                {
                    Context = context, Incoming = incoming
                };

                // query data asynchronously.
                StatusCode status = continuationPoint.QueryManager.BeginQuery(
                    context,
                    continuationPoint,
                    false,
                    OnQueryFirstComplete,
                    callbackData);

                // A bad status returned directly by BeginQuery is turned into an exception for the
                // caller.
                if (StatusCode.IsBad(status))
                {
                    throw new StatusException(status);
                }
                #endregion
            }
            finally
            {
                TraceBase<TraceServerModuleInfo>.InterfaceCall("<= ServerManager.BeginQueryFirst");
            }
        }

        /// <summary>
        /// Every call creates a new DefaultScopeMapper; no instance is cached.
        /// </summary>
        protected IScopeMapper CreateScopeMapper()
        {
            return new DefaultScopeMapper();
        }
        #region Query introspection callbacks.
        // The FINAL In case of Asyncronous responses I send the message back.
        private void OnQueryFirstComplete(
            QueryHandle operationHandle,
            object callbackData,
            NormeTra.UaBase.QueryDataSetCollection queryDataSets,
            QueryContinuationPoint continuationPoint,
            NormeTra.UaBase.ParsingResultCollection parsingResults,
            NormeTra.UaBase.ContentFilterResult filterResult,
            bool doNotBlockThread)
        {
            // Runs when the query manager finishes a QueryFirst. It builds the response and hands
            // it to OnAsyncRequestComplete, forwarding doNotBlockThread.
            TraceBase<TraceServerModuleInfo>.ProgramFlow("=> ServerManager.OnQueryFirstComplete");

            // callbackData is the QueryAsyncRequestData created in BeginQueryFirst, which holds
            // the context and the incoming request.
            QueryAsyncRequestData requestData = callbackData as QueryAsyncRequestData;

            // check if the operation has been cancelled.
            if (requestData.Context.OperationStatus == StatusCodes.BadRequestCancelledByClient)
            {
                // For a client-cancelled operation the method returns early. Nothing is saved, no
                // response is sent, and the exit trace in finally is not reached.
                return;
            }

            try
            {
                // errorsExist decides below whether a diagnostics list is built at all.
                bool errorsExist = false;
                DiagnosticInfoCollection diagnosticInfos = null;

                #region Build the response and send.
                // Null parsing results are replaced in place with Good entries. This leaves the
                // response with no null elements and lets the later loop read StatusCode without
                // null checks.
                if (parsingResults != null)
                {
                    // check if any errors occurred.
                    for (int ii = 0; ii < parsingResults.Count; ii++)
                    {
                        if (parsingResults[ii] == null)
                        {
                            parsingResults[ii] = new ParsingResult() { StatusCode = StatusCodes.Good };
                        }

                        // Any status other than Good marks the response as having parsing errors.
                        if (parsingResults[ii].StatusCode != StatusCodes.Good)
                        {
                            errorsExist = true;
                        }
                    }

                    // check if diagnostics requested.
                    if (errorsExist && ((requestData.Context.DiagnosticsMasks & DiagnosticsMasks.OperationAll) != 0))
                    {
                        // The list is built only when some parsing result is not Good and the
                        // client asked for operation diagnostics. It then has one entry per
                        // parsing result, null for Good entries. Example: results [Good, Bad,
                        // null] become [Good, Bad, Good], with diagnostics [null, info, null].
                        diagnosticInfos = new DiagnosticInfoCollection();

                        for (int ii = 0; ii < parsingResults.Count; ii++)
                        {
                            // A null placeholder is added first, so index ii exists before it may
                            // be overwritten.
                            diagnosticInfos.Add(null);

                            if (parsingResults[ii].StatusCode != StatusCodes.Good)
                            {
                                // CreateDiagnostics checks the OperationAll bits again and may
                                // translate the status text first.
                                diagnosticInfos[ii] = CreateDiagnostics(requestData.Context, parsingResults[ii].StatusCode);
                            }
                        }
                    }
                }

                // check if continutation point must be saved.
                if (continuationPoint != null)
                {
                    // Saving the continuation point in the session lets BeginQueryNext find it
                    // later from the bytes of its Id, which are what the response gives the
                    // client. A null continuation point leaves the response's ContinuationPoint
                    // null.
                    requestData.Context.Session.SaveQueryContinuationPoint(continuationPoint);
                }


                // assemble response.
                QueryFirstResponse response = new QueryFirstResponse()
                {
                    ContinuationPoint = (continuationPoint != null) ? continuationPoint.Id.ToByteArray() : null,
                    QueryDataSets = queryDataSets,
                    ParsingResults = parsingResults,
                    DiagnosticInfos = diagnosticInfos,
                    FilterResult = filterResult
                };


                // return response.
                requestData.Incoming.Response = response;
                // This sends the response assigned to Incoming just above, so that assignment must
                // come first.
                OnAsyncRequestComplete(requestData.Context, requestData.Incoming, doNotBlockThread);
                #endregion
            }
            catch (Exception e)
            {
                // Any failure while building or sending the response is reported through the
                // asynchronous error path, with the same doNotBlockThread flag.
                OnAsyncRequestError(requestData.Context, requestData.Incoming, doNotBlockThread, e);
            }
            finally
            {
                // This exit trace runs for every path except the early return on cancellation.
                TraceBase<TraceServerModuleInfo>.InterfaceCall("<= ServerManager.OnQueryFirstComplete");
            }
        }
        #endregion

        /// <summary>
        /// Begins the process to query the next set of nodes.
        /// </summary>
        public virtual void BeginQueryNext(
            IEndpointIncomingRequest incoming)
        {
            // Entry and exit are traced unconditionally, as in BeginQueryFirst.
            TraceBase<TraceServerModuleInfo>.InterfaceCall("=> ServerManager.BeginQueryNext");

            try
            {
                #region Validation and Extracting Into Useful Parameters

                
                // Extract and validate Request parameters.
                QueryNextRequest request = (QueryNextRequest)incoming.Request;

                // A missing or empty continuation point is rejected before the request context is
                // validated.
                if (request.ContinuationPoint == null || request.ContinuationPoint.Length == 0)
                {
                    throw new StatusException(StatusCodes.BadNothingToDo);
                }
                // get session and request context.
                RequestContext context = ValidateRequest(request.RequestHeader, incoming, ServiceType.QueryNext);

                // callback data for async operation.
                QueryAsyncRequestData callbackData = new QueryAsyncRequestData
                {
                    Context = context, 
                    Incoming = incoming
                };

                // update the continuation point from the session.
                QueryContinuationPoint continuationPoint = 
                    context.Session.RestoreQueryContinuationPoint(request.ContinuationPoint);
                // When the session returns no continuation point for these bytes, the request
                // fails with BadContinuationPointInvalid.
                if (continuationPoint == null)
                {
                    throw new StatusException(StatusCodes.BadContinuationPointInvalid);
                }

                // start async query operation.
                StatusCode status = continuationPoint.QueryManager.BeginQuery(
                    context,
                    continuationPoint,
                    request.ReleaseContinuationPoint,
                    OnQueryNextComplete,
                    callbackData);


                // The client's ReleaseContinuationPoint flag has been passed to BeginQuery. A bad
                // status returned at once is thrown to the caller, since this method has no catch.
                if (StatusCode.IsBad(status))
                {
                    throw new StatusException(status);
                }
                #endregion
            }
            finally
            {
                // The finally block writes the exit trace even when validation or the query start
                // throws.
                TraceBase<TraceServerModuleInfo>.InterfaceCall("<= ServerManager.BeginQueryNext");
            }
        }

        #region Query introspection callbacks.
        /// <summary>
        /// Completion callback for QueryNext. It mirrors OnQueryFirstComplete but returns only the
        /// revised continuation point and the data sets, with no parsing results, diagnostics or
        /// filter result.
        /// </summary>
        private void OnQueryNextComplete(
            QueryHandle operationHandle,
            object callbackData,
            NormeTra.UaBase.QueryDataSetCollection queryDataSets,
            QueryContinuationPoint continuationPoint,
            NormeTra.UaBase.ParsingResultCollection parsingResults,
            NormeTra.UaBase.ContentFilterResult filterResult,
            bool doNotBlockThread)
        {
            // The entry trace is written through ProgramFlow, while the exit trace uses
            // InterfaceCall.
            TraceBase<TraceServerModuleInfo>.ProgramFlow("=> ServerManager.OnQueryNextComplete");

            // callbackData is the QueryAsyncRequestData built in BeginQueryNext.
            QueryAsyncRequestData requestData = callbackData as QueryAsyncRequestData;

            // check if the operation has been cancelled.
            if (requestData.Context.OperationStatus == StatusCodes.BadRequestCancelledByClient)
            {
                // A cancelled request returns without saving the continuation point or sending a
                // response.
                return;
            }

            try
            {
                // check if continutation point must be saved.
                if (continuationPoint != null)
                {
                    // A non-null continuation point is saved again, so a further QueryNext can
                    // find it from the returned bytes.
                    requestData.Context.Session.SaveQueryContinuationPoint(continuationPoint);
                }

                // assemble response.
                QueryNextResponse response = new QueryNextResponse()
                {
                    RevisedContinuationPoint = (continuationPoint != null) ? continuationPoint.Id.ToByteArray() : null,
                    QueryDataSets = queryDataSets
                };

                // return response.
                requestData.Incoming.Response = response;
                // The response set on Incoming just above is sent through the asynchronous
                // completion path.
                OnAsyncRequestComplete(requestData.Context, requestData.Incoming, doNotBlockThread);
            }
            catch (Exception e)
            {
                // Exceptions while saving or responding are routed to OnAsyncRequestError.
                OnAsyncRequestError(requestData.Context, requestData.Incoming, doNotBlockThread, e);
            }
            finally
            {
                // The exit trace runs for all paths after the cancellation check.
                TraceBase<TraceServerModuleInfo>.InterfaceCall("<= ServerManager.OnQueryNextComplete");
            }
        }
        #endregion

        /// <summary>
        /// Reports the event.
        /// </summary>
        public void ReportEvent(
            GenericEvent e)
        {
            // The event is reported with a null notifier id; RootNodeManager decides how a null
            // notifier is handled.
            RootNodeManager.ReportEvent(null, e);
        }

        /// <summary>
        /// Reports the event.
        /// </summary>
        public void ReportEvent(
            NodeId notifierId,
            GenericEvent e)
        {
            // Both the notifier id and the event are forwarded unchanged to RootNodeManager.
            RootNodeManager.ReportEvent(notifierId, e);
        }
        #endregion

        #region Protected Members
        /// <summary>
        /// Called when the RootNodeManager starts.
        /// </summary>
        protected virtual void OnRootNodeManagerStarted(
            RootNodeManager nodeManager)
        {
            // does nothing.
        }

        /// <summary>
        /// Called when the SessionManager starts.
        /// </summary>
        protected virtual void OnSessionManagerStarted(
            SessionManager sessionManager)
        {
            // does nothing.
        }

        /// <summary>
        /// Called when the subscription manager is created.
        /// </summary>
        /// <param name="subscriptionManager">The subscription manager.</param>
        protected virtual void OnSubscriptionManagerStarted(SubscriptionManager subscriptionManager)
        {
            // does nothing.
        }

        /// <summary>
        /// Called when a request is received.
        /// </summary>
        protected virtual RequestContext ValidateRequest(
            RequestHeader requestHeader,
            IEndpointIncomingRequest incoming,
            ServiceType requestType)
        {
            // Validation is traced only when interface-call tracing is on.
            if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall)
            {
                // The format string prints the request handle ({1}) ahead of the service type
                // ({0}).
                TraceBase<TraceServerModuleInfo>.InterfaceCall("VALIDATE[{1}] {0}", requestType, requestHeader.RequestHandle);
            }

            // Base header validation runs before the running check, so anything it throws is
            // raised even while the server is halted.
            base.ValidateRequest(requestHeader);

            // check if the server is running.                        
            if (!IsRunning)
            {
                // A server that is not running rejects every request with BadServerHalted before
                // the session manager is consulted.
                throw new StatusException(StatusCodes.BadServerHalted);
            }

            // validate the security for the request.
            RequestContext context = this.SessionManager.ValidateRequest(requestHeader, requestType);
            // incoming is null for the synchronous node-management services and set for the
            // asynchronous query services.
            context.Incoming = incoming;
            // The context returned by the session manager is what every later step of the service
            // receives.
            return context;
        }

        /// <summary>
        /// Translates the exception into a status code.
        /// </summary>
        /// <remarks>
        /// This method assumes that the caller will free the diagnostics returned.
        /// </remarks>
        protected virtual StatusCode TranslateException(
            DiagnosticsMasks diagnosticsMasks,
            IList<string> preferredLocales,
            Exception e)
        {
            if (e == null)
            {
                // A null exception maps to the generic Bad status.
                return StatusCodes.Bad;
            }

            // look for a service fault.
            StatusException service = e as StatusException;

            // no match.
            if (service == null)
            {
                // Any exception other than StatusException becomes BadUnexpectedError carrying the
                // exception's message.
                return new StatusCode(e, StatusCodes.BadUnexpectedError, e.Message);
            }

            // check if a localized text has been specified.
            if (LocalizedText.IsNullOrEmpty(service.LocalizedText))
            {
                // check if an symbolic id is available.
                if (String.IsNullOrEmpty(service.SymbolicId))
                {
                    // translate the status code.
                    return ResourceManager.Translate(preferredLocales, service.StatusCode);
                }
            }

            // merge info.
            StatusCode innerStatus = 0;
            // Reaching this point means the StatusException has localized text, a symbolic id, or
            // both; otherwise its plain status code was translated above.
            LocalizedText localizedText = null;

            // The inner status is copied only when the client's mask asks for the inner status
            // code or inner diagnostics; otherwise it stays 0.
            if ((diagnosticsMasks & (DiagnosticsMasks.ServiceInnerStatusCode | DiagnosticsMasks.ServiceInnerDiagnostics)) != 0)
            {
                innerStatus = service.InnerStatus;
            }

            // Localized text is included only when the ServiceLocalizedText bit is set; otherwise
            // it stays null.
            if ((diagnosticsMasks & DiagnosticsMasks.ServiceLocalizedText) != 0)
            {
                localizedText = service.LocalizedText;
            }

            // Code, symbolic id, namespace URI and additional info are always kept, so only the
            // inner status and localized text depend on the mask.
            StatusCode actualStatus = new StatusCode(
                service.StatusCode.Code,
                service.SymbolicId,
                service.NamespaceUri,
                localizedText,
                service.AdditionalInfo,
                innerStatus);

            // translate any text.
            return ResourceManager.Translate(preferredLocales, actualStatus);
        }

        /// <summary>
        /// Creates the diagnostic info for the results.
        /// </summary>
        private DiagnosticInfo CreateDiagnostics(RequestContext context, StatusCode error)
        {
            // check if diagnostics should be provided.
            if ((context.DiagnosticsMasks & DiagnosticsMasks.OperationAll) != 0)
            {
                // translate status if no diagnostics.
                if (error.Diagnostics == null)
                {
                    // Translation is applied only when the error carries no diagnostics of its
                    // own.
                    error = ResourceManager.Translate(context.PreferredLocales, error);
                }

                // The DiagnosticInfo is built from the error, the client's mask, a constant false
                // and the context's diagnostic strings.
                return new DiagnosticInfo(
                    error,
                    context.DiagnosticsMasks,
                    false,
                    context.DiagnosticsStrings);
            }

            // When no operation-level diagnostics bit is set, null is returned, and
            // OnQueryFirstComplete stores that null as the entry.
            return null;
        }
        #endregion
    }
}
